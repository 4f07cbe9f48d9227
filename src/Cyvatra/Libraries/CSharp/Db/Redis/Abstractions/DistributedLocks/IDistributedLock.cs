/*
 * Lock handle reporting acquired or failed state, disposable synchronously or asynchronously.
 */
namespace Cyvatra.Libraries.CSharp.Db.Redis.Abstractions.DistributedLocks;

public interface IDistributedLock : IDisposable, IAsyncDisposable
{
    bool IsAcquired { get; }

    bool IsFailed { get; }
}
