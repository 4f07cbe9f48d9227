namespace Cyvatra.Libraries.CSharp.Db.Redis.Abstractions.DistributedLocks.Exceptions;

/// <summary>
/// Thrown when a lock could not be acquired within the wait time.
/// </summary>
public class DistributedLockException : Exception
{
    public DistributedLockException(string message) : base(message)
    {
    }
}
