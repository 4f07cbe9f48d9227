// Stand-in for CyvatraHealthCheckResult of the maker's health library
// Cyvatra.Libraries.CSharp.Server.Health.Tools, which no registry serves.
using Microsoft.Extensions.Diagnostics.HealthChecks;

namespace Cyvatra.Libraries.CSharp.Server.Health.Tools;

public sealed record CyvatraHealthCheckResult(HealthStatus Status, IReadOnlyList<CyvatraEndpointCheckResult> Results)
{
    /// <summary>
    /// Keeps the status and the first endpoint exception, and puts each endpoint's data under its endpoint.
    /// </summary>
    public static explicit operator HealthCheckResult(CyvatraHealthCheckResult result)
    {
        var data = result.Results.ToDictionary(r => r.Endpoint, r => (object)r.Data);
        var exception = result.Results.Select(r => r.Exception).FirstOrDefault(e => e != null);
        return new HealthCheckResult(result.Status, exception: exception, data: data);
    }
}
