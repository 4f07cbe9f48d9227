using Cyvatra.Libraries.CSharp.Db.Redis.Abstractions.KeyValueStorages.Models;

namespace Cyvatra.Libraries.CSharp.Db.Redis.Abstractions.KeyValueStorages;

public interface IKeyValueStorage
{
    /// <summary>
    /// Returns default(TValue) when the key is missing.
    /// </summary>
    Task<TValue> GetAsync<TValue>(KeyValueStorageKey key, CancellationToken cancellationToken);

    Task<TValue> GetAsync<TValue>(KeyValueStorageKey key, TValue @default, CancellationToken cancellationToken);

    /// <summary>
    /// Stores the value as JSON; a null expiration keeps it without expiry.
    /// </summary>
    Task SetAsync<TValue>(KeyValueStorageKey key, TValue value, TimeSpan? expiration, CancellationToken cancellationToken);
}
