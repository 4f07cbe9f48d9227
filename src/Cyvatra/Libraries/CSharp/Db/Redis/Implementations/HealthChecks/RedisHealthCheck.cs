/*
 * Runs a Redis health check. On each check, every registered options handler configures the
 * parameters' ConfigurationOptions. The health check service then checks Redis with those options
 * and the parameters' policy. Its CyvatraHealthCheckResult is converted to the framework's
 * HealthCheckResult.
 */
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using Microsoft.Extensions.Diagnostics.HealthChecks;
using Cyvatra.Libraries.CSharp.Db.Redis.Abstractions.HealthChecks;
using Cyvatra.Libraries.CSharp.Db.Redis.Abstractions.Repositories;
using Cyvatra.Libraries.CSharp.Server.Health.Tools;
using StackExchange.Redis;

namespace Cyvatra.Libraries.CSharp.Db.Redis.Implementations.HealthChecks;

internal class RedisHealthCheck : IHealthCheck
{
    private readonly IRedisHealthCheckService _service;
    private readonly IEnumerable<IRedisConfigurationOptionsHandler> _handlers;
    private readonly RedisHealthCheckParameters _parameters;

    internal RedisHealthCheck(IRedisHealthCheckService service, IEnumerable<IRedisConfigurationOptionsHandler> handlers, RedisHealthCheckParameters parameters)
    {
        _service = service;
        _handlers = handlers;
        _parameters = parameters;
    }

    async Task<HealthCheckResult> IHealthCheck.CheckHealthAsync(HealthCheckContext context, CancellationToken cancellationToken)
    {
        // settings refers to the options object held by the parameters, so the handlers run
        // against that same instance on every check.
        ConfigurationOptions settings = _parameters.ConfigurationOptions;
            
        foreach (IRedisConfigurationOptionsHandler handler in _handlers)
        {
            handler.Configure(settings);
        }
            
        CyvatraHealthCheckResult result = await _service.CheckAsync(settings, _parameters.Policy, cancellationToken);

        // HealthCheckResult is a struct, so this explicit cast uses a conversion operator defined
        // for CyvatraHealthCheckResult.
        return (HealthCheckResult)result;
    }
}
