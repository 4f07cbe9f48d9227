using Cyvatra.Libraries.CSharp.Db.Redis.Abstractions.Repositories;
using Microsoft.Extensions.DependencyInjection;
using StackExchange.Redis;
using System;

namespace Cyvatra.Libraries.CSharp.Db.Redis.Implementations.Repositories;

internal class RedisConnectionsFactory : IRedisConnectionsFactory
{
    private readonly ConfigurationOptions _configurationOptions;

    /// <summary>
    /// Handlers change the shared singleton options in place, once for every factory instance
    /// built.
    /// </summary>
    public RedisConnectionsFactory(IServiceProvider services, ConfigurationOptions configurationOptions)
    {
        _configurationOptions = configurationOptions;
        
        var handlers = services.GetServices<IRedisConfigurationOptionsHandler>();
        
        foreach (var handler in handlers)
        {
            handler.Configure(configurationOptions);
        }
    }
    
    /// <inheritdoc cref="IRedisConnectionsFactory.GetConnection(int)" />
    IDatabase IRedisConnectionsFactory.GetConnection(int database)
    {
        // Each call opens a new multiplexer; the caller receives only the database, not the
        // connection.
        ConnectionMultiplexer connectionMultiplexer = ConnectionMultiplexer.Connect(_configurationOptions);

        return connectionMultiplexer.GetDatabase(database);
    }
}
