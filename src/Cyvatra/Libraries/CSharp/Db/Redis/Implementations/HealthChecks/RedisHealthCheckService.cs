/*
 * Checks a Redis configuration one endpoint at a time, in order, connecting to and pinging each on
 * its own and collecting one result per endpoint. The overall status only gets worse as endpoints
 * are checked. A success records the endpoint for the instance's lifetime, which lets
 * OnlyIfPreviouslyAvailable tell an endpoint that answered before from one that never has.
 */
using System.Collections.Concurrent;
using System.Net;
using Cyvatra.Libraries.CSharp.Db.Redis.Abstractions.HealthChecks;
using Cyvatra.Libraries.CSharp.Db.Redis.Abstractions.HealthChecks.Models;
using Cyvatra.Libraries.CSharp.Server.Health.Tools;
using Microsoft.Extensions.Diagnostics.HealthChecks;
using StackExchange.Redis;

namespace Cyvatra.Libraries.CSharp.Db.Redis.Implementations.HealthChecks;

/// <summary>
/// Pings each endpoint of the configuration on a connection of its own; a singleton, so it
/// remembers which endpoints have answered for the OnlyIfPreviouslyAvailable policy.
/// </summary>
internal class RedisHealthCheckService : IRedisHealthCheckService
{
    /// <summary>
    /// Only the presence of a key matters: entries are set to true on success and never removed.
    /// </summary>
    private readonly ConcurrentDictionary<string, bool> _previouslyAvailable = new();

    async Task<CyvatraHealthCheckResult> IRedisHealthCheckService.CheckAsync(ConfigurationOptions configuration,
        CyvatraHealthCheckPolicy policy, CancellationToken cancellationToken)
    {
        var results = new List<RedisCheckResult>();
        // With no endpoints this stays Healthy. For example, a never-answered failure followed by
        // a remembered one gives Degraded, then Unhealthy. In the reverse order Unhealthy stays,
        // because Degraded only replaces Healthy.
        var status = HealthStatus.Healthy;

        foreach (EndPoint endpoint in configuration.EndPoints)
        {
            // Cancellation is checked only between endpoints; the connect and the ping do not get
            // the token.
            cancellationToken.ThrowIfCancellationRequested();
            RedisCheckResult result = await CheckEndpointAsync(configuration, endpoint).ConfigureAwait(false);
            results.Add(result);

            if (result.IsSuccessful)
            {
                _previouslyAvailable[result.Endpoint] = true;
            }
            else if (policy == CyvatraHealthCheckPolicy.Single || _previouslyAvailable.ContainsKey(result.Endpoint))
            {
                status = HealthStatus.Unhealthy;
            }
            else if (status == HealthStatus.Healthy)
            {
                status = HealthStatus.Degraded;
            }
        }

        return new CyvatraHealthCheckResult(status, results);
    }

    private static async Task<RedisCheckResult> CheckEndpointAsync(ConfigurationOptions configuration, EndPoint endpoint)
    {
        ConfigurationOptions single = configuration.Clone();
        single.EndPoints.Clear();
        single.EndPoints.Add(endpoint);

        try
        {
            await using ConnectionMultiplexer connection = await ConnectionMultiplexer.ConnectAsync(single).ConfigureAwait(false);
            TimeSpan latency = await connection.GetDatabase().PingAsync().ConfigureAwait(false);
            return new RedisCheckResult(latency, endpoint);
        }
        catch (Exception exception)
        {
            // Any failure, in the connect or in the ping, becomes an unsuccessful result with zero
            // latency instead of an exception.
            return new RedisCheckResult(TimeSpan.Zero, endpoint, exception);
        }
    }
}
