/*
 * Internal contract that turns Redis health-check parameters into an IHealthCheck usable by the
 * .NET health-check framework.
 */
using Cyvatra.Libraries.CSharp.Db.Redis.Implementations.HealthChecks;
using Microsoft.Extensions.Diagnostics.HealthChecks;

namespace Cyvatra.Libraries.CSharp.Db.Redis.Abstractions.HealthChecks;

// ReSharper disable once InconsistentNaming
internal interface IRedisHealthCheckFactory
{
    IHealthCheck Get(RedisHealthCheckParameters parameters);
}
