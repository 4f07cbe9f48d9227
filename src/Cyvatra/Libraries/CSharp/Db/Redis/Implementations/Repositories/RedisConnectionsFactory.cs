/*
 * Registers a factory that hands out Redis databases over one lazily opened multiplexer. Its
 * constructor lets every registered options handler configure the options before any connection
 * exists. The handlers' changes therefore apply when the first GetConnection call connects.
 */
using Cyvatra.Libraries.CSharp.Db.Redis.Abstractions.Repositories;
using Microsoft.Extensions.DependencyInjection;
using StackExchange.Redis;
using System;

namespace Cyvatra.Libraries.CSharp.Db.Redis.Implementations.Repositories;

internal class RedisConnectionsFactory : IRedisConnectionsFactory
{
    private readonly ConfigurationOptions _configurationOptions;
    private readonly Lazy<ConnectionMultiplexer> _connectionMultiplexer;

    public RedisConnectionsFactory(IServiceProvider services, ConfigurationOptions configurationOptions)
    {
        _configurationOptions = configurationOptions;
        // The lambda reads the field, so the connection uses the same options object that the
        // handlers change below.
        _connectionMultiplexer = new Lazy<ConnectionMultiplexer>(() => ConnectionMultiplexer.Connect(_configurationOptions));
        
        var handlers = services.GetServices<IRedisConfigurationOptionsHandler>();
        
        foreach (var handler in handlers)
        {
            handler.Configure(configurationOptions);
        }
    }
    
    /// <inheritdoc cref="IRedisConnectionsFactory.GetConnection(int)" />
    IDatabase IRedisConnectionsFactory.GetConnection(int database)
    {
        // All calls share the factory's one multiplexer, opened on the first call; the caller
        // receives only the database, not the connection.
        return _connectionMultiplexer.Value.GetDatabase(database);
    }
}
