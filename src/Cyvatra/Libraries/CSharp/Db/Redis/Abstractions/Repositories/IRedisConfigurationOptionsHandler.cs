/*
 * Hook that receives a Redis ConfigurationOptions object to adjust its settings.
 */
using StackExchange.Redis;

namespace Cyvatra.Libraries.CSharp.Db.Redis.Abstractions.Repositories;

public interface IRedisConfigurationOptionsHandler
{
    void Configure(ConfigurationOptions configuration);
}
