/*
 * Adds a Redis health check to the health checks builder. The string and options overloads wrap
 * their input in RedisHealthCheckParameters and forward to the parameters overload. That overload
 * requires options, registers the factory as a singleton and adds a registration named "redis"
 * unless another name is given. The registration's delegate builds a check from the factory
 * whenever the health system asks for one, so the services registration must also have run.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Diagnostics.HealthChecks;
using Cyvatra.Libraries.CSharp.Db.Redis.Abstractions.HealthChecks;
using Cyvatra.Libraries.CSharp.Db.Redis.Abstractions.Repositories;
using Cyvatra.Libraries.CSharp.Db.Redis.Implementations.HealthChecks;
using Cyvatra.Libraries.CSharp.Server.Health.Tools;
using StackExchange.Redis;

namespace Microsoft.Extensions.DependencyInjection;

public static class RedisHealthCheck_Injections
{
    private const string Name = "redis";
    
    public static IHealthChecksBuilder AddCyvatraRedisHealthCheck([NotNull]
        this IHealthChecksBuilder builder,
        string redisConnectionString,
        CyvatraHealthCheckPolicy policy = CyvatraHealthCheckPolicy.OnlyIfPreviouslyAvailable,
        string name = default,
        HealthStatus? failureStatus = default, 
        IEnumerable<string> tags = default, 
        TimeSpan? timeout = default)
    {
        var configurationOptions = ConfigurationOptions.Parse(redisConnectionString);
        return AddCyvatraRedisHealthCheck(builder, configurationOptions, policy, name, failureStatus, tags, timeout);
    }
    
    public static IHealthChecksBuilder AddCyvatraRedisHealthCheck([NotNull]
        this IHealthChecksBuilder builder, 
        ConfigurationOptions configurationOptions,
        CyvatraHealthCheckPolicy policy = CyvatraHealthCheckPolicy.OnlyIfPreviouslyAvailable,
        string name = default,
        HealthStatus? failureStatus = default, 
        IEnumerable<string> tags = default, 
        TimeSpan? timeout = default)
    {
        return AddCyvatraRedisHealthCheck(builder, new RedisHealthCheckParameters(configurationOptions, policy), name, failureStatus, tags, timeout);
    }

    public static IHealthChecksBuilder AddCyvatraRedisHealthCheck([NotNull]
        this IHealthChecksBuilder builder, 
        RedisHealthCheckParameters parameters = null,
        string name = default,
        HealthStatus? failureStatus = default, 
        IEnumerable<string> tags = default, 
        TimeSpan? timeout = default)
    {
        // Null parameters and parameters with null options both stop here, before anything is
        // registered.
        if (parameters?.ConfigurationOptions == null)
        {
            throw new ArgumentNullException(nameof(ConfigurationOptions));
        }

        // Calling this more than once adds more factory descriptors; resolving the service returns
        // the last one added.
        builder.Services.AddSingleton<IRedisHealthCheckFactory, RedisHealthCheckFactory>();

        builder.Add(new HealthCheckRegistration(
            name ?? Name,
            sp => BuildHealthCheck(sp, parameters),
            failureStatus,
            tags ?? Enumerable.Empty<string>(),
            timeout));

        return builder;
    }

    private static IHealthCheck BuildHealthCheck(IServiceProvider serviceProvider, RedisHealthCheckParameters parameters)
    {
        // Resolving the factory requires IRedisHealthCheckService in the container, and resolution
        // fails without it.
        IRedisHealthCheckFactory factory = serviceProvider.GetRequiredService<IRedisHealthCheckFactory>();
            
        return factory.Get(parameters);
    }
}
