/*
 * Registers the distributed locker with dependency injection. The connection-string overloads fill
 * new DistributedLockerParameters, using an empty key prefix when none is given. The action
 * overload applies its callback to fresh parameters immediately. Every path ends in the overload
 * that adds those parameters as a singleton and the locker as transient. Each resolution therefore
 * builds a new locker and lock factory from the same shared parameters.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using Cyvatra.Libraries.CSharp.Db.Redis.Abstractions.DistributedLocks;
using Cyvatra.Libraries.CSharp.Db.Redis.Abstractions.DistributedLocks.Models;
using Cyvatra.Libraries.CSharp.Db.Redis.Implementations.DistributedLocks;

namespace Microsoft.Extensions.DependencyInjection;

public static class DistributedLocker_Injections
{
    public static IServiceCollection AddCyvatraDistributedLock([NotNull]this IServiceCollection services, string redisConnectionString)
    {
        return AddCyvatraDistributedLock(services, redisConnectionString, string.Empty);
    }

    public static IServiceCollection AddCyvatraDistributedLock([NotNull]this IServiceCollection services, string redisConnectionString, string keyPrefix)
    {
        return AddCyvatraDistributedLock(services, s =>
        {
            s.ConnectionString = redisConnectionString;
            s.KeyPrefix = keyPrefix;
        });
    }
        
    public static IServiceCollection AddCyvatraDistributedLock([NotNull]this IServiceCollection services, Action<DistributedLockerParameters> action)
    {
        var settings = new DistributedLockerParameters();
            
        action(settings);

        return AddCyvatraDistributedLock(services, settings);
    }

    public static IServiceCollection AddCyvatraDistributedLock([NotNull]this IServiceCollection services, DistributedLockerParameters parameters)
    {
        services.AddSingleton(parameters);
        services.AddTransient<IDistributedLocker, DistributedLocker>();

        return services;
    }
}
