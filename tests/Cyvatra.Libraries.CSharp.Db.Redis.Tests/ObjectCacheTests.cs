/*
 * Checks that a RedisConnection bound to database 3 reads and writes there, and that the
 * SetComplex/GetComplex extensions round-trip on that database. It also checks that database 0
 * never gets the key and that a missing key reads as null.
 */
using Cyvatra.Libraries.CSharp.Db.Redis.Implementations.Repositories;
using StackExchange.Redis;

namespace Cyvatra.Libraries.CSharp.Db.Redis.Tests;

public class ObjectCacheTests
{
    [Fact]
    public async Task ValuesAreStoredInTheDatabaseAskedFor()
    {
        var connection = new RedisConnection<List<int>>(TestRedis.ConnectionString, 3);
        var key = TestRedis.NewKey("list");
        var other = TestRedis.NewKey("other");

        await connection.SetAsync(key, new List<int> { 1, 2, 3 });
        connection.Connection.GetDatabase(3).SetComplex(other, new List<int> { 4 });

        Assert.Equal(new[] { 1, 2, 3 }, await connection.GetAsync(key));
        Assert.Equal(new[] { 4 }, TestRedis.Database(3).GetComplex<List<int>>(other));
        Assert.False(await TestRedis.Database(0).KeyExistsAsync(key));
        Assert.Null(await connection.GetAsync(TestRedis.NewKey("missing")));
    }
}
