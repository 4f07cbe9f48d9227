/*
 * Wraps the caller's key string; the storage puts its prefix in front.
 */
namespace Cyvatra.Libraries.CSharp.Db.Redis.Abstractions.KeyValueStorages.Models;

public sealed record KeyValueStorageKey
{
    public KeyValueStorageKey(string value)
    {
        Value = value;
    }

    public string Value { get; }
}
