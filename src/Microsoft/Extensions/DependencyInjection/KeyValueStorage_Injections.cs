/*
 * Registers the Redis key-value storage with dependency injection. The string overloads set the
 * connection string and key prefix, empty when omitted, on new KeyValueStorageParameters. The
 * action overload runs its callback once, during registration. Every path ends in the overload
 * that adds the parameters as a singleton and KeyValueStorage as transient.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using Cyvatra.Libraries.CSharp.Db.Redis.Abstractions.DistributedLocks.Models;
using Cyvatra.Libraries.CSharp.Db.Redis.Abstractions.KeyValueStorages;
using Cyvatra.Libraries.CSharp.Db.Redis.Implementations.KeyValueStorages;


namespace Microsoft.Extensions.DependencyInjection;

public static class KeyValueStorage_Injections
{
    public static IServiceCollection AddCyvatraKeyValueStorage([NotNull]this IServiceCollection services, string redisConnectionString)
    {
        return AddCyvatraKeyValueStorage(services, redisConnectionString, string.Empty);
    }
    
    public static IServiceCollection AddCyvatraKeyValueStorage([NotNull]this IServiceCollection services, string redisConnectionString, string keyPrefix)
    {
        return AddCyvatraKeyValueStorage(services, parameters =>
        {
            parameters.ConnectionString = redisConnectionString;
            parameters.KeyPrefix = keyPrefix;
        });
    }

    public static IServiceCollection AddCyvatraKeyValueStorage([NotNull]this IServiceCollection services, Action<KeyValueStorageParameters> setupAction)
    {
        var settings = new KeyValueStorageParameters();
        setupAction(settings);

        return AddCyvatraKeyValueStorage(services, settings);
    }

    public static IServiceCollection AddCyvatraKeyValueStorage([NotNull]this IServiceCollection services, KeyValueStorageParameters parameters)
    {
        services.AddSingleton(parameters);
        // Transient lifetime means each resolution runs the storage constructor, which opens a
        // connection to Redis using the shared parameters.
        services.AddTransient<IKeyValueStorage, KeyValueStorage>();

        return services;
    }
}
