// Stand-in for CyvatraEndpointCheckResult of the maker's health library
// Cyvatra.Libraries.CSharp.Server.Health.Tools, which no registry serves.
using Newtonsoft.Json.Linq;

namespace Cyvatra.Libraries.CSharp.Server.Health.Tools;

/// <summary>
/// What one endpoint answered; the derived record sets every property in its constructor.
/// </summary>
public abstract record CyvatraEndpointCheckResult
{
    public bool IsSuccessful { get; protected init; }

    public string Endpoint { get; protected init; } = string.Empty;

    public JObject Data { get; protected init; } = new();

    public Exception? Exception { get; protected init; }

    /// <summary>
    /// The exception's type and message as JSON, or null when there is none.
    /// </summary>
    protected static JToken? Wrap(Exception? exception)
    {
        if (exception == null)
        {
            return null;
        }

        return new JObject
        {
            ["type"] = exception.GetType().FullName,
            ["message"] = exception.Message
        };
    }
}
