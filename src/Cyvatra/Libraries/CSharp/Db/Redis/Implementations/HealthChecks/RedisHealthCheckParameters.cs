/*
 * Carries the Redis connection options and health check policy for one check. Both are read-only
 * and visible only inside the library, and the policy defaults to OnlyIfPreviouslyAvailable.
 */
using Cyvatra.Libraries.CSharp.Server.Health.Tools;
using StackExchange.Redis;

namespace Cyvatra.Libraries.CSharp.Db.Redis.Implementations.HealthChecks;

public sealed record RedisHealthCheckParameters
{
    internal ConfigurationOptions ConfigurationOptions { get; }
    internal CyvatraHealthCheckPolicy Policy { get; }
    
    public RedisHealthCheckParameters(ConfigurationOptions configurationOptions,
        CyvatraHealthCheckPolicy policy = CyvatraHealthCheckPolicy.OnlyIfPreviouslyAvailable)
    {
        this.ConfigurationOptions = configurationOptions;
        this.Policy = policy;
    }
}
