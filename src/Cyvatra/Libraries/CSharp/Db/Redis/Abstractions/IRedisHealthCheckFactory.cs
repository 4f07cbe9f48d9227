/*
 * Declares a contract that turns a RedisHealthCheckParameters value into an IHealthCheck.
 */
using Cyvatra.Libraries.CSharp.Db.Redis.Implementations.HealthChecks;
using Microsoft.Extensions.Diagnostics.HealthChecks;


namespace Cyvatra.Libraries.CSharp.Db.Redis.Abstractions;

internal interface IRedisHealthCheckFactory
{
    IHealthCheck Get(RedisHealthCheckParameters parameters);
}
