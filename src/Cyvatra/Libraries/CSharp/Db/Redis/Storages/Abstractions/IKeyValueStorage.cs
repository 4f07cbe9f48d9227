/*
 * Declares the key-value store contract: generic reads with an optional fallback, a paired
 * DateTimeOffset read and write, and a write for any object.
 */
using System;
using System.Threading;
using System.Threading.Tasks;

namespace Cyvatra.Libraries.CSharp.Db.Redis.Storages.Abstractions
{
    public interface IKeyValueStorage
    {
        Task<T> GetAsync<T>(KeyValueStorageKey key, CancellationToken cancellationToken);

        /// <summary>
        /// In KeyValueStorage the fallback is returned only when the key is absent.
        /// </summary>
        Task<T> GetAsync<T>(KeyValueStorageKey key, T @default, CancellationToken cancellationToken);

        Task<DateTimeOffset> GetDateTimeOffsetAsync(KeyValueStorageKey key, CancellationToken cancellationToken);

        Task SetAsync(KeyValueStorageKey key, DateTimeOffset value, CancellationToken cancellationToken);

        Task SetAsync(KeyValueStorageKey key, object value, CancellationToken cancellationToken);
    }
}
