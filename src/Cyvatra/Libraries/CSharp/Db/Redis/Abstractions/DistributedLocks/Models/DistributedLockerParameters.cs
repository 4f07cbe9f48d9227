using RedLockNet.SERedis.Configuration;
using StackExchange.Redis;

namespace Cyvatra.Libraries.CSharp.Db.Redis.Abstractions.DistributedLocks.Models;

public sealed record DistributedLockerParameters
{
    private IList<RedLockMultiplexer> _connectionMultiplexers;

    /// <summary>
    /// Defaults to an underscore delimiter, a 10 s wait and a 200 ms retry; the connection string
    /// and key prefix stay null until they are set.
    /// </summary>
    public DistributedLockerParameters()
    {
        Delimiter = "_";
        DefaultWaitTime = TimeSpan.FromSeconds(10);
        DefaultRetryTime = TimeSpan.FromMilliseconds(200);
    }

    public string ConnectionString { get; set; }

    public string KeyPrefix { get; set; }

    public string Delimiter { get; set; }

    public TimeSpan DefaultWaitTime { get; set; }

    public TimeSpan DefaultRetryTime { get; set; }

    /// <summary>
    /// Connects to ConnectionString on first use; later reads share that connection.
    /// </summary>
    public IList<RedLockMultiplexer> ConnectionMultiplexers =>
        _connectionMultiplexers ??= new List<RedLockMultiplexer> { ConnectionMultiplexer.Connect(ConnectionString) };
}
