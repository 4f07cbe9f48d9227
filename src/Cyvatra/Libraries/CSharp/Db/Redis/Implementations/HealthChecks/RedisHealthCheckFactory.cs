/*
 * Creates RedisHealthCheck instances that share the factory's health check service and option
 * handlers, while each carries its own parameters. One registered factory can therefore serve
 * several Redis checks with different connection options.
 */
using System.Collections.Generic;
using Microsoft.Extensions.Diagnostics.HealthChecks;
using Cyvatra.Libraries.CSharp.Db.Redis.Abstractions.HealthChecks;
using Cyvatra.Libraries.CSharp.Db.Redis.Abstractions.Repositories;

namespace Cyvatra.Libraries.CSharp.Db.Redis.Implementations.HealthChecks;

internal class RedisHealthCheckFactory : IRedisHealthCheckFactory
{
    private readonly IRedisHealthCheckService _service;
    private readonly IEnumerable<IRedisConfigurationOptionsHandler> _handlers;

    public RedisHealthCheckFactory(IRedisHealthCheckService service, IEnumerable<IRedisConfigurationOptionsHandler> handlers)
    {
        _service = service;
        _handlers = handlers;
    }

    IHealthCheck IRedisHealthCheckFactory.Get(RedisHealthCheckParameters parameters)
    {
        return new RedisHealthCheck(_service, _handlers, parameters);
    }
}
