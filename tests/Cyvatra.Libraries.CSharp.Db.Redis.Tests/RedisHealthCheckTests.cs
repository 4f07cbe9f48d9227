/*
 * Builds a HealthCheckService from a fresh provider for each test and checks the Redis health
 * check in several cases. A live server is Healthy, with availability and latency data. An
 * unreachable endpoint is Unhealthy under Single and Degraded under OnlyIfPreviouslyAvailable, and
 * an endpoint that answered and then fails turns Unhealthy. Null parameters are rejected at
 * registration.
 */
using Cyvatra.Libraries.CSharp.Db.Redis.Abstractions.Repositories;
using Cyvatra.Libraries.CSharp.Server.Health.Tools;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Diagnostics.HealthChecks;
using Newtonsoft.Json.Linq;
using StackExchange.Redis;

namespace Cyvatra.Libraries.CSharp.Db.Redis.Tests;

public class RedisHealthCheckTests
{
    /// <summary>
    /// Turns TLS on from its second run, so the plain Redis server stops answering.
    /// </summary>
    private sealed class TlsFromSecondRunHandler : IRedisConfigurationOptionsHandler
    {
        private int _runs;

        /// <summary>
        /// On the first run 1 &gt; 1 is false, so the connection is plain. On the second run 2 &gt;
        /// 1 is true, so TLS is tried against the plain server and the check fails.
        /// </summary>
        public void Configure(ConfigurationOptions configuration) => configuration.Ssl = ++_runs > 1;
    }

    private static HealthCheckService Build(Action<IServiceCollection> register)
    {
        var services = new ServiceCollection();
        services.AddLogging();
        register(services);
        services.AddCyvatraRedisHealthCheckServices();
        return services.BuildServiceProvider().GetRequiredService<HealthCheckService>();
    }

    private static Task<HealthReport> CheckAsync(Action<IHealthChecksBuilder> register)
    {
        // A new provider per call means the memory of previously available endpoints starts empty.
        return Build(services => register(services.AddHealthChecks())).CheckHealthAsync();
    }

    [Fact]
    public async Task LiveRedisIsHealthy()
    {
        var report = await CheckAsync(builder => builder.AddCyvatraRedisHealthCheck(TestRedis.ConnectionString));

        Assert.Equal(HealthStatus.Healthy, report.Status);
        // There is one endpoint, so there is one data entry, keyed by that endpoint.
        var data = (JObject)Assert.Single(report.Entries["redis"].Data).Value;
        Assert.True(data.Value<bool>("is_available"));
        Assert.True(data.Value<double>("latency_in_ms") > 0);
    }

    [Fact]
    public async Task UnreachableEndpointFollowsThePolicy()
    {
        // Port 1 with a one-second connect timeout makes the failure quick.
        const string nothingListens = "localhost:1,connectTimeout=1000";

        var report = await CheckAsync(builder => builder
            .AddCyvatraRedisHealthCheck(nothingListens, CyvatraHealthCheckPolicy.Single, "single")
            .AddCyvatraRedisHealthCheck(nothingListens, CyvatraHealthCheckPolicy.OnlyIfPreviouslyAvailable, "previous"));

        Assert.Equal(HealthStatus.Unhealthy, report.Entries["single"].Status);
        // Degraded because this endpoint never answered in this provider.
        Assert.Equal(HealthStatus.Degraded, report.Entries["previous"].Status);
        var data = (JObject)report.Entries["single"].Data["localhost:1"];
        Assert.False(data.Value<bool>("is_available"));
        Assert.NotEqual(JTokenType.Null, data["exception"]!.Type);
        // The entry carries the first endpoint exception.
        Assert.NotNull(report.Entries["single"].Exception);
    }

    [Fact]
    public async Task EndpointThatAnsweredBeforeIsUnhealthyWhenItFails()
    {
        var service = Build(services => services
            .AddSingleton<IRedisConfigurationOptionsHandler, TlsFromSecondRunHandler>()
            .AddHealthChecks().AddCyvatraRedisHealthCheck(TestRedis.ConnectionString + ",connectTimeout=1000"));

        Assert.Equal(HealthStatus.Healthy, (await service.CheckHealthAsync()).Status);
        // The same service remembers the endpoint from the first run, so its failure now counts as
        // Unhealthy.
        Assert.Equal(HealthStatus.Unhealthy, (await service.CheckHealthAsync()).Status);
    }

    [Fact]
    public void RegisteringWithoutParametersThrows()
    {
        Assert.Throws<ArgumentNullException>(() => new ServiceCollection().AddHealthChecks().AddCyvatraRedisHealthCheck(parameters: null!));
    }
}
