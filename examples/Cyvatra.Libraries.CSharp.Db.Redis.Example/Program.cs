/*
 * Registers a distributed lock, a key-value storage and a Redis health check against one
 * connection string, taken from the first argument or else localhost:6379. It then holds a lock on
 * "greeting" while it writes and reads back a timestamped value, and finally prints each health
 * check entry with the data of each endpoint.
 */
using Cyvatra.Libraries.CSharp.Db.Redis.Abstractions.DistributedLocks;
using Cyvatra.Libraries.CSharp.Db.Redis.Abstractions.KeyValueStorages;
using Cyvatra.Libraries.CSharp.Db.Redis.Abstractions.KeyValueStorages.Models;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Diagnostics.HealthChecks;

// Usage: dotnet run --project examples/Cyvatra.Libraries.CSharp.Db.Redis.Example [redis connection string]
var connectionString = args.Length > 0 ? args[0] : "localhost:6379";

var services = new ServiceCollection();
services.AddLogging();
services.AddCyvatraDistributedLock(connectionString, "example");
services.AddCyvatraKeyValueStorage(connectionString, "example");
services.AddHealthChecks().AddCyvatraRedisHealthCheck(connectionString);
services.AddCyvatraRedisHealthCheckServices();
// Disposing the provider at the end disposes the singletons it created.
await using var provider = services.BuildServiceProvider();

var locker = provider.GetRequiredService<IDistributedLocker>();
// The lock is released when this block ends, after the write and the read.
await using (var distributedLock = await locker.CreateLockAsync(TimeSpan.FromSeconds(30), "greeting"))
{
    Console.WriteLine($"lock acquired: {distributedLock.IsAcquired}");

    var storage = provider.GetRequiredService<IKeyValueStorage>();
    var key = new KeyValueStorageKey("greeting");
    // The value expires five minutes after it is written.
    await storage.SetAsync(key, $"hello at {DateTimeOffset.UtcNow:u}", TimeSpan.FromMinutes(5), CancellationToken.None);
    Console.WriteLine($"stored and read: {await storage.GetAsync<string>(key, CancellationToken.None)}");
}

var report = await provider.GetRequiredService<HealthCheckService>().CheckHealthAsync();
foreach (var (name, entry) in report.Entries)
{
    Console.WriteLine($"health check {name}: {entry.Status}");
    foreach (var (endpoint, data) in entry.Data)
    {
        Console.WriteLine($"  {endpoint}: {data}");
    }
}
