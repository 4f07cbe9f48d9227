/*
 * Stores values in an IDistributedCache under the string in a KeyValueStorageKey, as JSON text or,
 * for DateTimeOffset, as a UTC sortable string. Each getter returns a fallback when the cached
 * string is absent. The extension method registers the store for dependency injection.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using Microsoft.Extensions.Caching.Distributed;
using Cyvatra.Libraries.CSharp.Db.Redis.Storages.Abstractions;
using Microsoft.Extensions.DependencyInjection;
using Newtonsoft.Json;

namespace Cyvatra.Libraries.CSharp.Db.Redis.Storages
{
    public static class KeyValueStorageExtensions
    {
        public static void AddCyvatraKeyValueStorage(this IServiceCollection serviceCollection)
        {
            // Each resolution builds a new store; it holds no state beyond the injected cache.
            serviceCollection.AddTransient<IKeyValueStorage, KeyValueStorage>();
        }
    }

    internal class KeyValueStorage : IKeyValueStorage
    {
        private readonly IDistributedCache _cache;
        /// <summary>
        /// The interface members are implemented explicitly, so one overload can call another only
        /// through an interface-typed reference, which this field supplies.
        /// </summary>
        private readonly IKeyValueStorage self;

        public KeyValueStorage(IDistributedCache cache)
        {
            _cache = cache;
            self = this;
        }

        Task<T> IKeyValueStorage.GetAsync<T>(KeyValueStorageKey key, CancellationToken cancellationToken)
        {
            // A missing key yields default(T): null for reference types, zero for numeric types.
            return self.GetAsync<T>(key, default(T), cancellationToken);
        }

        async Task<T> IKeyValueStorage.GetAsync<T>(KeyValueStorageKey rawKey, T @default,
            CancellationToken cancellationToken)
        {
            var cachedValue = await _cache.GetStringAsync(rawKey.Value, cancellationToken).ConfigureAwait(false);
            if (cachedValue == null)
            {
                return @default;
            }

            return JsonConvert.DeserializeObject<T>(cachedValue);
        }

        async Task<DateTimeOffset> IKeyValueStorage.GetDateTimeOffsetAsync(KeyValueStorageKey rawKey,
            CancellationToken cancellationToken)
        {
            var cachedValue = await _cache.GetStringAsync(rawKey.Value, cancellationToken).ConfigureAwait(false);
            if (cachedValue == null)
            {
                // MinValue marks a missing key, so a stored MinValue reads back the same as an
                // absent one.
                return DateTimeOffset.MinValue;
            }

            return DateTimeOffset.Parse(cachedValue);
        }

        async Task IKeyValueStorage.SetAsync(KeyValueStorageKey rawKey, DateTimeOffset value, CancellationToken cancellationToken)
        {
            // The "u" format converts to UTC and drops fractional seconds, so
            // GetDateTimeOffsetAsync reads back offset zero at whole-second precision.
            await _cache.SetStringAsync(rawKey.Value, value.ToString("u"), cancellationToken).ConfigureAwait(false);
        }

        async Task IKeyValueStorage.SetAsync(KeyValueStorageKey rawKey, object value,
            CancellationToken cancellationToken)
        {
            var cacheString = JsonConvert.SerializeObject(value);
            // No entry options are passed, so this code sets no expiration.
            await _cache.SetStringAsync(rawKey.Value, cacheString, cancellationToken).ConfigureAwait(false);
        }
    }

    public class KeyValueStorageKey
    {
        public KeyValueStorageKey(string value)
        {
            Value = value;
        }

        public string Value { get; }
    }
}
