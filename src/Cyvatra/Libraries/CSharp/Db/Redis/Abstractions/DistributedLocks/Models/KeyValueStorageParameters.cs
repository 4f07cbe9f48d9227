/*
 * Settable connection, database and key-formatting settings for a key-value store.
 */
namespace Cyvatra.Libraries.CSharp.Db.Redis.Abstractions.DistributedLocks.Models;

public sealed record KeyValueStorageParameters
{
    public KeyValueStorageParameters()
    {
        Database = 0;
        Delimiter = "_";
    }

    /// <summary>
    /// No default is set here, so this stays null unless assigned.
    /// </summary>
    public string ConnectionString { get; set; }

    public string KeyPrefix { get; set; }

    public int Database { get; set; }

    public string Delimiter { get; set; }
}
