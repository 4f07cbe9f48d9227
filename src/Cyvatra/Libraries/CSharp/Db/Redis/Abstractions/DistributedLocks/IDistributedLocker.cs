/*
 * Declares how callers obtain lock handles: each overload takes an expiry and names the lock
 * either by a prebuilt key or by string parts, in synchronous and asynchronous forms.
 */
using Cyvatra.Libraries.CSharp.Db.Redis.Abstractions.DistributedLocks.Models;

namespace Cyvatra.Libraries.CSharp.Db.Redis.Abstractions.DistributedLocks;

public interface IDistributedLocker
{
    IDistributedLock CreateLock(TimeSpan expiry, params string[] parts);
    IDistributedLock CreateLock(DistributedLockKey key, TimeSpan expiry);
    Task<IDistributedLock> CreateLockAsync(TimeSpan expiry, params string[] parts);
    Task<IDistributedLock> CreateLockAsync(DistributedLockKey key, TimeSpan expiry);
}
