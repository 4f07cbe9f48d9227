/*
 * Checks that the factory applies a registered configuration handler before connecting, hands out
 * the database asked for, and keeps a single multiplexer for later calls.
 */
using Cyvatra.Libraries.CSharp.Db.Redis.Abstractions.Repositories;
using Microsoft.Extensions.DependencyInjection;
using StackExchange.Redis;

namespace Cyvatra.Libraries.CSharp.Db.Redis.Tests;

public class RedisConnectionsFactoryTests
{
    private sealed class ClientNameHandler : IRedisConfigurationOptionsHandler
    {
        /// <summary>
        /// Sets a marker client name that the connection's multiplexer must later report.
        /// </summary>
        public void Configure(ConfigurationOptions configuration) => configuration.ClientName = "handled";
    }

    [Fact]
    public void GetConnectionReturnsTheDatabaseAfterTheHandlersRan()
    {
        var services = new ServiceCollection();
        services.AddSingleton<IRedisConfigurationOptionsHandler, ClientNameHandler>();
        services.AddCyvatraRedisConnectionsFactory(TestRedis.ConnectionString);
        var key = TestRedis.NewKey("factory");

        var provider = services.BuildServiceProvider();
        var database = provider.GetRequiredService<IRedisConnectionsFactory>().GetConnection(2);
        // Written through the factory's database and read back through a separate connection to
        // database 2.
        database.StringSet(key, "value");

        // The returned IDatabase reports the index it was asked for.
        Assert.Equal(2, database.Database);
        Assert.Equal("handled", database.Multiplexer.ClientName);
        Assert.Equal("value", TestRedis.Database(2).StringGet(key));
        // Later calls, through any resolved factory, reuse the one connection instead of opening more.
        Assert.Same(database.Multiplexer, provider.GetRequiredService<IRedisConnectionsFactory>().GetConnection(0).Multiplexer);
    }
}
