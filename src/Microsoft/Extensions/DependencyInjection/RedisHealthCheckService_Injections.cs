/*
 * Registers RedisHealthCheckService as the single IRedisHealthCheckService, which the health check
 * factory needs when the container builds it.
 */
using System.Diagnostics.CodeAnalysis;
using Cyvatra.Libraries.CSharp.Db.Redis.Abstractions.HealthChecks;
using Cyvatra.Libraries.CSharp.Db.Redis.Implementations.HealthChecks;

namespace Microsoft.Extensions.DependencyInjection;

public static class RedisHealthCheckService_Injections
{
    public static void AddCyvatraRedisHealthCheckServices([NotNull] this IServiceCollection serviceCollection)
    {
        serviceCollection.AddSingleton<IRedisHealthCheckService, RedisHealthCheckService>();
    }
}
