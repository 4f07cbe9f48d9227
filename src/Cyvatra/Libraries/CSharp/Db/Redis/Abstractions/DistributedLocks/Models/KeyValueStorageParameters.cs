using System.Runtime.CompilerServices;
using System.Text;

namespace Cyvatra.Libraries.CSharp.Db.Redis.Abstractions.DistributedLocks.Models;

public sealed record KeyValueStorageParameters
{
    private Type EqualityContract => typeof(KeyValueStorageParameters);

    /// <summary>
    /// Defaults to database 0 and an underscore delimiter; the connection string and key prefix
    /// stay null until they are set.
    /// </summary>
    public KeyValueStorageParameters()
    {
        Database = 0;
        Delimiter = "_";
    }

    public string ConnectionString { get; set; }

    public string KeyPrefix { get; set; }

    public int Database { get; set; }

    public string Delimiter { get; set; }

    public override string ToString()
    {
        var stringBuilder = new StringBuilder();
        stringBuilder.Append("KeyValueStorageParameters");
        stringBuilder.Append(" { ");
        if (PrintMembers(stringBuilder))
            stringBuilder.Append(' ');
        stringBuilder.Append('}');
        return stringBuilder.ToString();
    }

    /// <summary>
    /// The connection string is printed as it is, so ToString output carries whatever credentials
    /// it contains.
    /// </summary>
    private bool PrintMembers(StringBuilder builder)
    {
        RuntimeHelpers.EnsureSufficientExecutionStack();
        builder.Append("ConnectionString = ");
        builder.Append(ConnectionString);
        builder.Append(", KeyPrefix = ");
        builder.Append(KeyPrefix);
        builder.Append(", Database = ");
        builder.Append(Database.ToString());
        builder.Append(", Delimiter = ");
        builder.Append(Delimiter);
        return true;
    }

    /// <summary>
    /// The properties are settable, so changing one after the object is stored in a hashed
    /// collection changes its hash and the entry can no longer be found.
    /// </summary>
    public override int GetHashCode()
    {
        return
            (((EqualityComparer<Type>.Default.GetHashCode(EqualityContract) * -1521134295 +
                EqualityComparer<string>.Default.GetHashCode(ConnectionString)) * -1521134295 +
                EqualityComparer<string>.Default.GetHashCode(KeyPrefix)) * -1521134295 +
                EqualityComparer<int>.Default.GetHashCode(Database)) * -1521134295 +
                EqualityComparer<string>.Default.GetHashCode(Delimiter);
    }

    /// <summary>
    /// All four properties take part; two instances that differ only in Delimiter or Database are
    /// not equal.
    /// </summary>
    public bool Equals(KeyValueStorageParameters? other)
    {
        return
            ReferenceEquals(this, other) || other is not null && EqualityContract == other.EqualityContract &&
            EqualityComparer<string>.Default.Equals(ConnectionString, other.ConnectionString) &&
            EqualityComparer<string>.Default.Equals(KeyPrefix, other.KeyPrefix) &&
            EqualityComparer<int>.Default.Equals(Database, other.Database) &&
            EqualityComparer<string>.Default.Equals(Delimiter, other.Delimiter);
    }
}
