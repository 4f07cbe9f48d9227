using Cyvatra.Libraries.CSharp.Db.Redis.Abstractions.DistributedLocks;
using RedLockNet;

namespace Cyvatra.Libraries.CSharp.Db.Redis.Implementations.DistributedLocks;

/// <summary>
/// Owns a RedLock.NET lock; disposing the proxy releases it.
/// </summary>
internal sealed class DistributedLockProxy : IDistributedLock
{
    private readonly IRedLock _redLock;

    public DistributedLockProxy(IRedLock redLock)
    {
        _redLock = redLock;
    }

    public bool IsAcquired => _redLock.IsAcquired;

    // Lost, conflicted or without quorum.
    public bool IsFailed => _redLock.Status is not (RedLockStatus.Acquired or RedLockStatus.Unlocked);

    public void Dispose() => _redLock.Dispose();

    public ValueTask DisposeAsync() => _redLock.DisposeAsync();
}
