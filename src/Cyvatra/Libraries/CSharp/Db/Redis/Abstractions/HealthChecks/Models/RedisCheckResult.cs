/*
 * Records the outcome of probing one Redis endpoint as a health-check result. Success is inferred
 * from a positive latency, the endpoint is turned into host:port text, and a JSON payload carries
 * availability, latency and any exception. Printing, hashing and equality defer to the base
 * record.
 */
using System.Net;
using System.Text;
using Cyvatra.Libraries.CSharp.Server.Health.Tools;
using Newtonsoft.Json.Linq;

namespace Cyvatra.Libraries.CSharp.Db.Redis.Abstractions.HealthChecks.Models;

internal sealed record RedisCheckResult : CyvatraEndpointCheckResult
{
    protected sealed override Type EqualityContract => typeof(RedisCheckResult);

    internal RedisCheckResult(TimeSpan latency, EndPoint endpoint, Exception? exception = default)
    {
        // Zero or negative latency marks failure whatever the exception is; for example 12 ms
        // gives true and TimeSpan.Zero gives false.
        IsSuccessful = latency > TimeSpan.Zero;
        Endpoint = PrepareHostName(endpoint);
        Data = new JObject
        {
            ["is_available"] = IsSuccessful,
            ["latency_in_ms"] = latency.TotalMilliseconds,
            ["exception"] = Wrap(exception)
        };
        Exception = exception;
    }

    private static string PrepareHostName(EndPoint endpoint)
    {
        // DnsEndPoint's own ToString prefixes the address family, so host and port are joined
        // directly, for example cache:6379.
        return endpoint switch
        {
            DnsEndPoint dnsEndPoint => $"{dnsEndPoint.Host}:{dnsEndPoint.Port}",
            IPEndPoint ipEndPoint => $"{ipEndPoint.Address}:{ipEndPoint.Port}",
            _ => endpoint.ToString()
        };
    }

    public override string ToString()
    {
        var stringBuilder = new StringBuilder();
        stringBuilder.Append("RedisCheckResult");
        stringBuilder.Append(" { ");
        if (PrintMembers(stringBuilder))
            stringBuilder.Append(' ');
        stringBuilder.Append('}');
        return stringBuilder.ToString();
    }

    protected override bool PrintMembers(StringBuilder builder) => base.PrintMembers(builder);

    public override int GetHashCode() => base.GetHashCode();

    public bool Equals(RedisCheckResult? other) => ReferenceEquals(this, other) || base.Equals(other);
}
