/*
 * Checks a Redis configuration and returns a health result; the policy defaults to Single and the
 * token to none.
 */
using Cyvatra.Libraries.CSharp.Server.Health.Tools;
using StackExchange.Redis;

namespace Cyvatra.Libraries.CSharp.Db.Redis.Abstractions.HealthChecks;

public interface IRedisHealthCheckService
{
    Task<CyvatraHealthCheckResult> CheckAsync(ConfigurationOptions configuration,
        CyvatraHealthCheckPolicy policy = CyvatraHealthCheckPolicy.Single, CancellationToken cancellationToken = default);
}
