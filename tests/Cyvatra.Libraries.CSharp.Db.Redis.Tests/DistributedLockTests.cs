/*
 * Takes a lock on ("orders", order) and checks the Redis key built from the prefix, the parts and
 * the underscore delimiter. It also checks that a second attempt on the same resource throws once
 * its wait runs out, and that disposing the first lock removes the key so the lock can be taken
 * again.
 */
using Cyvatra.Libraries.CSharp.Db.Redis.Abstractions.DistributedLocks;
using Cyvatra.Libraries.CSharp.Db.Redis.Abstractions.DistributedLocks.Exceptions;
using Cyvatra.Libraries.CSharp.Db.Redis.Abstractions.DistributedLocks.Models;
using Microsoft.Extensions.DependencyInjection;

namespace Cyvatra.Libraries.CSharp.Db.Redis.Tests;

public class DistributedLockTests
{
    [Fact]
    public async Task LockHoldsPrefixedKeyAndExcludesOthersUntilDisposed()
    {
        var services = new ServiceCollection();
        services.AddCyvatraDistributedLock(parameters =>
        {
            parameters.ConnectionString = TestRedis.ConnectionString;
            parameters.KeyPrefix = "app";
            // A 300 ms wait retried every 50 ms gives the blocked attempt about six tries before
            // it throws.
            parameters.DefaultWaitTime = TimeSpan.FromMilliseconds(300);
            parameters.DefaultRetryTime = TimeSpan.FromMilliseconds(50);
        });
        var locker = services.BuildServiceProvider().GetRequiredService<IDistributedLocker>();
        var order = TestRedis.NewKey("42");
        var expiry = TimeSpan.FromSeconds(30);
        // RedLock.net keeps the lock of resource R under the Redis key "redlock:R".
        var redisKey = $"redlock:app_orders_{order}";

        var first = await locker.CreateLockAsync(expiry, "orders", order);

        Assert.True(first.IsAcquired);
        Assert.False(first.IsFailed);
        Assert.True(await TestRedis.Database().KeyExistsAsync(redisKey));
        // The single-string key names the same resource as the two parts, so it collides with the
        // held lock.
        Assert.Throws<DistributedLockException>(() => locker.CreateLock(new DistributedLockKey($"orders_{order}"), expiry));

        await first.DisposeAsync();

        Assert.False(await TestRedis.Database().KeyExistsAsync(redisKey));
        using var second = locker.CreateLock(expiry, "orders", order);
        Assert.True(second.IsAcquired);
    }
}
