/*
 * Adds typed get and set helpers to IDatabase that store class instances as Base64-encoded JSON
 * text through Converter. The setters return whether Redis reported the write. The getters return
 * null when the key has no value and otherwise convert the stored text back to T.
 */
using System;
using System.Threading.Tasks;
using StackExchange.Redis;
using Cyvatra.Libraries.CSharp.Db.Redis.Implementations.Tools;

namespace StackExchange.Redis;

public static class IDatabaseExtensions
{
        public static bool SetComplex<T>(this IDatabase database,
            RedisKey key,
            T? entity,
            TimeSpan? expiry = default) where T : class
        {

            var value = Converter.ObjectToString(entity);
            // A null expiry stores the key with no time to live and replaces any previous value.
            return database.StringSet(key, value, expiry);
        }

        public static async Task<bool> SetComplextAsync<T>(this IDatabase database,
            RedisKey key,
            T? entity,
            TimeSpan? expiry = default) where T : class
        {

            var value = Converter.ObjectToString(entity);
            return await database.StringSetAsync(key, value, expiry);
        }

        public static T? GetComplex<T>(this IDatabase database, RedisKey key) where T : class
        {
            RedisValue value = database.StringGet(key);
            if (!value.HasValue)
            {
                return default;
            }
            else
            {
                // The as cast yields null rather than throwing if the converted object isn't a T.
                return Converter.StringToObject(value, typeof(T)) as T;
            }
        }

        public static async Task<T?> GetComplexAsync<T>(this IDatabase database, RedisKey key) where T : class
        {
            RedisValue value = await database.StringGetAsync(key);
            if (!value.HasValue)
            {
                return default;
            }
            else
            {
                return Converter.StringToObject(value, typeof(T)) as T;
            }
        }
}
