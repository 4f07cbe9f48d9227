/*
 * Supplies a Redis database handle for a given database index; the attribute silences an
 * unused-member warning.
 */
using System.Diagnostics.CodeAnalysis;
using StackExchange.Redis;

namespace Cyvatra.Libraries.CSharp.Db.Redis.Abstractions.Repositories;

[SuppressMessage("ReSharper", "UnusedMemberInSuper.Global")]
public interface IRedisConnectionsFactory
{
    IDatabase GetConnection(int database);
}
