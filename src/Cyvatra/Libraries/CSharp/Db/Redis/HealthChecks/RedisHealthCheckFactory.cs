/*
 * Builds a new RedisHealthCheck on each Get call from the service and handler collection passed to
 * the constructor, plus the caller's parameters; the factory holds no per-call state.
 */
using System.Collections.Generic;
using Cyvatra.Libraries.CSharp.Db.Redis.Abstractions;
using Cyvatra.Libraries.CSharp.Db.Redis.HealthChecks;
using Cyvatra.Libraries.CSharp.Db.Redis.Abstractions.Repositories;
using Cyvatra.Libraries.CSharp.Db.Redis.Implementations.HealthChecks;
using IRedisHealthCheckService = Cyvatra.Libraries.CSharp.Db.Redis.Abstractions.HealthChecks.IRedisHealthCheckService;
using Microsoft.Extensions.Diagnostics.HealthChecks;


namespace Cyvatra.Libraries.CSharp.Db.Redis.HealthChecks;

internal class RedisHealthCheckFactory : IRedisHealthCheckFactory
{
    private readonly IRedisHealthCheckService _service;
    /// <summary>
    /// Stored as given, without enumerating it, so every health check created gets this same
    /// reference.
    /// </summary>
    private readonly IEnumerable<IRedisConfigurationOptionsHandler> _handlers;

    public RedisHealthCheckFactory(IRedisHealthCheckService service, IEnumerable<IRedisConfigurationOptionsHandler> handlers)
    {
        _service = service;
        _handlers = handlers;
    }
    
    /// <summary>
    /// Explicit implementation: callable only through an IRedisHealthCheckFactory reference, not
    /// through the class type.
    /// </summary>
    IHealthCheck IRedisHealthCheckFactory.Get(RedisHealthCheckParameters parameters)
    {
        return new RedisHealthCheck(_service, _handlers, parameters);
    }
}
