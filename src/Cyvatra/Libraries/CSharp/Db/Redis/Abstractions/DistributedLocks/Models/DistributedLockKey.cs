using System.Runtime.CompilerServices;
using System.Text;

namespace Cyvatra.Libraries.CSharp.Db.Redis.Abstractions.DistributedLocks.Models;

public sealed record DistributedLockKey
{
    /// <summary>
    /// Equality and hashing both include this type, so keys compare equal only when their values
    /// match exactly.
    /// </summary>
    private Type EqualityContract => typeof(DistributedLockKey);

    public DistributedLockKey(string value)
    {
        Value = value;
    }

    public string Value { get; }

    public override string ToString()
    {
        var stringBuilder = new StringBuilder();
        stringBuilder.Append("DistributedLockKey");
        stringBuilder.Append(" { ");
        if (PrintMembers(stringBuilder))
            stringBuilder.Append(' ');
        stringBuilder.Append('}');
        return stringBuilder.ToString();
    }

    private bool PrintMembers(StringBuilder builder)
    {
        RuntimeHelpers.EnsureSufficientExecutionStack();
        builder.Append("Value = ");
        builder.Append(Value);
        return true;
    }

    /// <summary>
    /// The hash is the type hash times -1521134295 plus the Value hash, matching what Equals
    /// compares.
    /// </summary>
    public override int GetHashCode()
    {
        return
            EqualityComparer<Type>.Default.GetHashCode(EqualityContract) * -1521134295 +
            EqualityComparer<string>.Default.GetHashCode(Value);
    }

    /// <summary>
    /// Comparison is ordinal and case-sensitive through the default string comparer, so "Lock" and
    /// "lock" are different keys.
    /// </summary>
    public bool Equals(DistributedLockKey? other)
    {
        return
            ReferenceEquals(this, other) || other is not null && EqualityContract == other.EqualityContract &&
            EqualityComparer<string>.Default.Equals(Value, other.Value);
    }
}
