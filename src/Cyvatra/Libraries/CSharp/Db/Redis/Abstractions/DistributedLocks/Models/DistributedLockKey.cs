/*
 * Immutable key wrapper; as a record, two keys compare equal when their Value strings match.
 */
namespace Cyvatra.Libraries.CSharp.Db.Redis.Abstractions.DistributedLocks.Models;

public sealed record DistributedLockKey
{
    public DistributedLockKey(string value)
    {
        Value = value;
    }

    public string Value { get; }
}
