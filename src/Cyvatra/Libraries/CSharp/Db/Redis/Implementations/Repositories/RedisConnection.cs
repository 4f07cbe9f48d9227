/*
 * Wraps one StackExchange.Redis multiplexer, connected in the constructor, together with a
 * database number. It reads and writes class instances at Redis keys through the GetComplexAsync
 * and SetComplextAsync extensions, which store each object as Base64-encoded JSON.
 */
using System;
using StackExchange.Redis;
using System.Threading.Tasks;

namespace Cyvatra.Libraries.CSharp.Db.Redis.Implementations.Repositories;

public class RedisConnection
{
    /// <summary>
    /// Reads and writes use database db; -1 means the multiplexer's default database.
    /// </summary>
    public RedisConnection(string configuration, int db = -1) : this(ConfigurationOptions.Parse(configuration), db)
    {
    }
    public RedisConnection(ConfigurationOptions configuration, int db = -1)
    {
        Connection = ConnectionMultiplexer.Connect(configuration);
        DbNumber = db;
    }
    public ConnectionMultiplexer Connection { get; }
    public int DbNumber { get; }
    
    public async Task<T?> GetAsync<T>(RedisKey key) where T : class
    {
        IDatabase cache = Connection?.GetDatabase(DbNumber);
        if (cache == null)
        {
            return default;
        }
        // A key with no value gives null here instead of an exception.
        return await cache.GetComplexAsync<T>(key);
    }

    public async Task SetAsync<T>(RedisKey key, T entity, TimeSpan? expiry=default) where T : class
    {
        IDatabase cache = Connection?.GetDatabase(DbNumber);
        if (cache == null)
        {
            return;
        }
        await cache.SetComplextAsync<T>(key, entity, expiry);
    }
}
