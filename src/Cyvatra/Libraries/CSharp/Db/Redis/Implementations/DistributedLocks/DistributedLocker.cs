/*
 * Acquires named Redis locks through RedLock.NET and returns them as IDistributedLock adapters, or
 * throws when a lock can't be taken. The part-array overloads join their parts with the configured
 * delimiter into a DistributedLockKey. They then forward through the interface to the key
 * overloads. Those overloads prefix the key and ask the lock factory, built once from the
 * parameters' multiplexers, for a lock using the default wait and retry times. AcquiredOrThrow
 * then turns the result into an adapter or an exception.
 */
using System;
using System.Threading.Tasks;
using Cyvatra.Libraries.CSharp.Db.Redis.Abstractions.DistributedLocks;
using Cyvatra.Libraries.CSharp.Db.Redis.Abstractions.DistributedLocks.Exceptions;
using Cyvatra.Libraries.CSharp.Db.Redis.Abstractions.DistributedLocks.Models;
using RedLockNet;
using RedLockNet.SERedis;
using RedLockNet.SERedis.Configuration;

namespace Cyvatra.Libraries.CSharp.Db.Redis.Implementations.DistributedLocks;

internal class DistributedLocker : IDistributedLocker
{
    private readonly DistributedLockerParameters _parameters;
    private readonly IDistributedLockFactory _factory;
    /// <summary>
    /// Holds this instance typed as the interface, so the explicitly implemented overloads can call
    /// one another.
    /// </summary>
    private readonly IDistributedLocker self;

    public DistributedLocker(DistributedLockerParameters parameters)
    {
        _parameters = parameters;
        _factory = RedLockFactory.Create(parameters.ConnectionMultiplexers);
        self = this;
    }

    IDistributedLock IDistributedLocker.CreateLock(TimeSpan expiry, params string[] parts)
    {
        return self.CreateLock(JoinParts(parts), expiry);
    }

    IDistributedLock IDistributedLocker.CreateLock(DistributedLockKey distributedLockKey, TimeSpan expiry)
    {
        var redLock = _factory.CreateLock(
            resource: BuildKey(distributedLockKey),
            expiryTime: expiry,
            waitTime: _parameters.DefaultWaitTime,
            retryTime: _parameters.DefaultRetryTime);

        return AcquiredOrThrow(redLock);
    }

    Task<IDistributedLock> IDistributedLocker.CreateLockAsync(TimeSpan expiry, params string[] parts)
    {
        return self.CreateLockAsync(JoinParts(parts), expiry);
    }

    async Task<IDistributedLock> IDistributedLocker.CreateLockAsync(DistributedLockKey distributedLockKey, TimeSpan expiry)
    {
        //create the RedLock.NET lock based on the key
            
        var redLock = await _factory.CreateLockAsync(
            resource: BuildKey(distributedLockKey), 
            expiryTime: expiry, 
            waitTime: _parameters.DefaultWaitTime,
            retryTime: _parameters.DefaultRetryTime
        ).ConfigureAwait(false);

        return AcquiredOrThrow(redLock);
    }

    /// <summary>
    /// On success the caller owns the returned proxy and must release it. On failure the unacquired
    /// RedLock is disposed here before throwing, so the caller has nothing to clean up.
    /// </summary>
    private static IDistributedLock AcquiredOrThrow(IRedLock redLock)
    {
        //return out adapter if it was successful
        if (redLock.IsAcquired)
        {
            return new DistributedLockProxy(redLock);
        }

        //dispose the direct RedLock.NET lock if we failed
        redLock.Dispose();

        throw new DistributedLockException("Failed to acquire lock.");
    }

    private DistributedLockKey JoinParts(string[] parts)
    {
        return new DistributedLockKey(string.Join(_parameters.Delimiter, parts));
    }

    private string BuildKey(DistributedLockKey key)
    {
        if (string.IsNullOrWhiteSpace(_parameters.KeyPrefix))
        {
            return key.Value;
        }
        
        // Example: prefix "app" and delimiter ":" with parts "orders" and "42" give the key
        // "app:orders:42". A blank or whitespace prefix leaves the key as "orders:42".
        return string.Join(_parameters.Delimiter, _parameters.KeyPrefix, key.Value);
    }
}
