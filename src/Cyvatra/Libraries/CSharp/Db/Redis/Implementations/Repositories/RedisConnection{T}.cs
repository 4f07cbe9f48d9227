/*
 * Fixes the entity type of RedisConnection. Each instance owns its own untyped RedisConnection,
 * connected at construction. It forwards its connection, database number, reads and writes to that
 * object, with T as the type argument.
 */
using System;
using System.Threading.Tasks;
using StackExchange.Redis;

namespace Cyvatra.Libraries.CSharp.Db.Redis.Implementations.Repositories;

public class RedisConnection<T> where T : class
{
    private readonly RedisConnection source;

    public RedisConnection(ConfigurationOptions configuration, int db = -1)
    {
        source = new RedisConnection(configuration, db);
    }
    public RedisConnection(string configuration, int db = -1) : this(ConfigurationOptions.Parse(configuration),db)
    {
        
    }
    public ConnectionMultiplexer Connection => source.Connection;

    public int DbNumber => source.DbNumber;

    /// <summary>
    /// Gives null when the key holds no value.
    /// </summary>
    public Task<T> GetAsync(RedisKey key) => source.GetAsync<T>(key);

    public Task SetAsync(RedisKey key, T entity,TimeSpan? expiry=default) => source.SetAsync<T>(key, entity,expiry);
}
