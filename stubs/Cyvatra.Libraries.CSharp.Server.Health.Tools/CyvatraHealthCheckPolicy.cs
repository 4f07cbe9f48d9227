// Stand-in for CyvatraHealthCheckPolicy of the maker's health library
// Cyvatra.Libraries.CSharp.Server.Health.Tools, which no registry serves.
namespace Cyvatra.Libraries.CSharp.Server.Health.Tools;

public enum CyvatraHealthCheckPolicy
{
    /// <summary>
    /// Any endpoint that does not answer makes the result Unhealthy.
    /// </summary>
    Single,

    /// <summary>
    /// An endpoint that does not answer makes the result Unhealthy only if it answered before, else Degraded.
    /// </summary>
    OnlyIfPreviouslyAvailable
}
