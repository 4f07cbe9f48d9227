/*
 * Stores a record without expiry and an int with a one-minute expiry under the "kv" prefix. It
 * then checks that both read back, that the raw Redis keys are "kv_" plus the key, and that only
 * the expiring key has a time to live.
 */
using Cyvatra.Libraries.CSharp.Db.Redis.Abstractions.KeyValueStorages;
using Cyvatra.Libraries.CSharp.Db.Redis.Abstractions.KeyValueStorages.Models;
using Microsoft.Extensions.DependencyInjection;

namespace Cyvatra.Libraries.CSharp.Db.Redis.Tests;

public class KeyValueStorageTests
{
    [Fact]
    public async Task ValuesAreStoredUnderPrefixedKeysWithTheirExpiration()
    {
        var services = new ServiceCollection();
        services.AddCyvatraKeyValueStorage(TestRedis.ConnectionString, "kv");
        var storage = services.BuildServiceProvider().GetRequiredService<IKeyValueStorage>();
        var item = TestRedis.NewKey("item");
        var counter = TestRedis.NewKey("counter");

        await storage.SetAsync(new KeyValueStorageKey(item), new Item("a", 1), null, CancellationToken.None);
        await storage.SetAsync(new KeyValueStorageKey(counter), 42, TimeSpan.FromMinutes(1), CancellationToken.None);

        Assert.Equal(new Item("a", 1), await storage.GetAsync<Item>(new KeyValueStorageKey(item), CancellationToken.None));
        Assert.Equal(42, await storage.GetAsync<int>(new KeyValueStorageKey(counter), CancellationToken.None));
        // StackExchange.Redis returns a null time to live for a key without expiry.
        Assert.Null(await TestRedis.Database().KeyTimeToLiveAsync($"kv_{item}"));
        Assert.NotNull(await TestRedis.Database().KeyTimeToLiveAsync($"kv_{counter}"));
        // A missing key yields the supplied default instead of default(int).
        Assert.Equal(-1, await storage.GetAsync(new KeyValueStorageKey(TestRedis.NewKey("missing")), -1, CancellationToken.None));
    }
}
