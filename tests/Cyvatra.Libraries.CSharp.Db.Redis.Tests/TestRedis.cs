using StackExchange.Redis;

namespace Cyvatra.Libraries.CSharp.Db.Redis.Tests;

/// <summary>
/// The Redis server the tests run against: REDIS_CONNECTION, else localhost:6379.
/// </summary>
internal static class TestRedis
{
    public static string ConnectionString { get; } =
        Environment.GetEnvironmentVariable("REDIS_CONNECTION") ?? "localhost:6379";

    private static readonly Lazy<ConnectionMultiplexer> Multiplexer =
        new(() => ConnectionMultiplexer.Connect(ConnectionString));

    public static IDatabase Database(int db = -1) => Multiplexer.Value.GetDatabase(db);

    public static string NewKey(string name) => $"{name}-{Guid.NewGuid():N}";
}

/// <summary>
/// A value the storages write and read back as JSON.
/// </summary>
public record Item(string Name, int Count);
