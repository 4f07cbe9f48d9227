/*
 * Stores values in Redis as JSON strings under prefixed keys. The constructor connects once and
 * keeps the chosen database, which every get and set then uses. BuildKey joins the configured
 * prefix and the caller's key with the delimiter. Reads return the supplied default when Redis
 * holds no value for the key.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using Cyvatra.Libraries.CSharp.Db.Redis.Abstractions.DistributedLocks.Models;
using Cyvatra.Libraries.CSharp.Db.Redis.Abstractions.KeyValueStorages;
using Cyvatra.Libraries.CSharp.Db.Redis.Abstractions.KeyValueStorages.Models;
using Newtonsoft.Json;
using StackExchange.Redis;

namespace Cyvatra.Libraries.CSharp.Db.Redis.Implementations.KeyValueStorages;

internal sealed class KeyValueStorage : IKeyValueStorage
{
    private readonly KeyValueStorageParameters _parameters;
    private readonly IDatabase _database;
    /// <summary>
    /// Interface-typed reference to this object, used by the shorter GetAsync to reach the explicit
    /// overload that takes a default.
    /// </summary>
    private readonly IKeyValueStorage self;

    public KeyValueStorage(KeyValueStorageParameters parameters)
    {
        _parameters = parameters;
        _database = BuildDatabase(parameters);
        self = this;
    }

    Task<TValue> IKeyValueStorage.GetAsync<TValue>(KeyValueStorageKey key, CancellationToken cancellationToken)
    {
        // With no default given, a missing key yields default(TValue): null for reference types,
        // zero or false for value types.
        return self.GetAsync<TValue>(key, default, cancellationToken);
    }

    async Task<TValue> IKeyValueStorage.GetAsync<TValue>(KeyValueStorageKey key, TValue @default, CancellationToken cancellationToken)
    {
        var preparedKey = BuildKey(key);

        RedisValue result = await _database.StringGetAsync(preparedKey).ConfigureAwait(false);
            
        if (result.IsNull)
        {
            return @default;
        }

        // A stored string that isn't valid JSON for TValue makes Json.NET throw here rather than
        // return the default.
        var value = JsonConvert.DeserializeObject<TValue>(result);

        return value;
    }

    async Task IKeyValueStorage.SetAsync<TValue>(KeyValueStorageKey key, TValue value, TimeSpan? expiration, CancellationToken cancellationToken)
    {
        var preparedKey = BuildKey(key);
        var preparedValue = JsonConvert.SerializeObject(value);

        // A null expiration stores the value with no time to live, and the set replaces any value
        // already at the key.
        await _database.StringSetAsync(preparedKey, preparedValue, expiration).ConfigureAwait(false);
    }

    private static IDatabase BuildDatabase(KeyValueStorageParameters parameters)
    {
        // Connect blocks until the connection is made, so constructing a storage waits on Redis.
        ConnectionMultiplexer connection = ConnectionMultiplexer.Connect(parameters.ConnectionString);
        return connection.GetDatabase(parameters.Database);
    }

    private string BuildKey(KeyValueStorageKey key)
    {
        if (string.IsNullOrWhiteSpace(_parameters.KeyPrefix))
        {
            return key.Value;
        }
        
        return string.Join(_parameters.Delimiter, _parameters.KeyPrefix, key.Value);
    }
}
