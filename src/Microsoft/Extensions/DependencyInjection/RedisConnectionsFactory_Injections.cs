/*
 * Registers the connections factory from a connection string, a configuration callback or
 * ready-made options. Every path ends by adding the options object and the factory as singletons.
 * The container therefore builds one factory, which receives that same options instance and so
 * keeps one shared multiplexer.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using Cyvatra.Libraries.CSharp.Db.Redis.Abstractions.Repositories;
using Cyvatra.Libraries.CSharp.Db.Redis.Implementations.Repositories;
using Microsoft.Extensions.DependencyInjection;
using StackExchange.Redis;

namespace Microsoft.Extensions.DependencyInjection;

public static class RedisConnectionsFactory_Injections
{
    public static IServiceCollection AddCyvatraRedisConnectionsFactory([NotNull]this IServiceCollection services, string redisConnectionString)
    {
        var configurationOptions = ConfigurationOptions.Parse(redisConnectionString);
        return AddCyvatraRedisConnectionsFactory(services, configurationOptions);
    }
    
    public static IServiceCollection AddCyvatraRedisConnectionsFactory([NotNull]this IServiceCollection services, Action<ConfigurationOptions> action)
    {
        var settings = new ConfigurationOptions();
        // The callback runs immediately, during registration, on a newly created options object.
        action(settings);
        return AddCyvatraRedisConnectionsFactory(services, settings);
    }

    public static IServiceCollection AddCyvatraRedisConnectionsFactory([NotNull]this IServiceCollection services, ConfigurationOptions configurationOptions)
    {
        services.AddSingleton(configurationOptions);
        services.AddSingleton<IRedisConnectionsFactory, RedisConnectionsFactory>();
        return services;
    }
}
