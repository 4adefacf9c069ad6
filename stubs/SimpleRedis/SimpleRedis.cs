// 替代 SimpleRedis 包（此处无法获得）：只含被调用的成员，交由 StackExchange.Redis 连接 redis-server。
using System.Text.Json;
using Microsoft.Extensions.DependencyInjection;
using StackExchange.Redis;

namespace SimpleRedis
{
    public class SimpleRedisClient
    {
        private readonly ConnectionMultiplexer _redis;
        private readonly int _db;

        public SimpleRedisClient(string connectionString)
        {
            var parts = connectionString.Split(';', StringSplitOptions.RemoveEmptyEntries).Select(x => x.Split('=', 2)).ToDictionary(x => x[0].Trim().ToLower(), x => x[1].Trim());
            _redis = ConnectionMultiplexer.Connect(parts["server"]);
            _db = int.Parse(parts["db"]);
        }

        public void HashAdd<T>(string key, string field, T value) => _redis.GetDatabase(_db).HashSet(key, field, JsonSerializer.Serialize(value));

        public void DelByPattern(string pattern)
        {
            foreach (var server in _redis.GetServers())
                foreach (var key in server.Keys(_db, pattern + "*"))
                    _redis.GetDatabase(_db).KeyDelete(key);
        }
    }

    public static class SimpleRedisSetup
    {
        public static IServiceCollection AddSimpleRedis(this IServiceCollection services, string connectionString) => services.AddSingleton(_ => new SimpleRedisClient(connectionString));
    }
}
