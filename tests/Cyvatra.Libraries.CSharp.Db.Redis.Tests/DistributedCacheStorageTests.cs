/*
 * Checks that the storage registered without arguments reads and writes through the
 * IDistributedCache the caller registered, here backed by Redis. A record and a DateTimeOffset
 * round-trip, and a missing key reads as null or as DateTimeOffset.MinValue.
 */
using Cyvatra.Libraries.CSharp.Db.Redis.Storages;
using Cyvatra.Libraries.CSharp.Db.Redis.Storages.Abstractions;
using Microsoft.Extensions.DependencyInjection;

namespace Cyvatra.Libraries.CSharp.Db.Redis.Tests;

public class DistributedCacheStorageTests
{
    [Fact]
    public async Task ObjectsAndTimesReadBackThroughTheCallersCache()
    {
        var services = new ServiceCollection();
        services.AddStackExchangeRedisCache(options => options.Configuration = TestRedis.ConnectionString);
        services.AddCyvatraKeyValueStorage();
        var storage = services.BuildServiceProvider().GetRequiredService<IKeyValueStorage>();
        // NewKey appends a GUID, so runs against a shared server do not collide.
        var item = new KeyValueStorageKey(TestRedis.NewKey("item"));
        var time = new KeyValueStorageKey(TestRedis.NewKey("time"));
        var missing = new KeyValueStorageKey(TestRedis.NewKey("missing"));
        var stored = new DateTimeOffset(2026, 12, 13, 10, 30, 0, TimeSpan.FromHours(2));

        await storage.SetAsync(item, new Item("a", 1), CancellationToken.None);
        await storage.SetAsync(time, stored, CancellationToken.None);

        Assert.Equal(new Item("a", 1), await storage.GetAsync<Item>(item, CancellationToken.None));
        // DateTimeOffset equality compares the instant, so this passes even if the offset came
        // back different.
        Assert.Equal(stored, await storage.GetDateTimeOffsetAsync(time, CancellationToken.None));
        Assert.Null(await storage.GetAsync<Item>(missing, CancellationToken.None));
        Assert.Equal(DateTimeOffset.MinValue, await storage.GetDateTimeOffsetAsync(missing, CancellationToken.None));
    }
}
