/*
 * Defines a small cache abstraction with two operations, hash-add and prefix delete, implemented
 * both in process memory and on Redis. CacheSettingsOptions implements IConfigurableOptions, so
 * the options scan binds it from the "CacheSettings" section; it holds the UseRedis switch and the
 * Redis connection settings.
 */
using System.Collections.Concurrent;
using DORDEBEX_Core.Options;
using Microsoft.Extensions.Caching.Memory;
using SimpleRedis;

namespace DORDEBEX_Cache
{
    public interface ISimpleCacheService
    {
        void HashAdd<T>(string key, string field, T value);

        void DelByPattern(string pattern);
    }

    public class MemoryCacheService : ISimpleCacheService
    {
        private readonly MemoryCache _cache;

        public MemoryCacheService(IMemoryCache cache)
        {
            // Casts to the concrete MemoryCache so that Keys can be enumerated; any other
            // IMemoryCache implementation throws InvalidCastException here.
            _cache = (MemoryCache)cache;
        }

        /// <summary>
        /// Emulates a hash as a ConcurrentDictionary stored under key. GetOrCreate makes the
        /// dictionary on first use, and later calls add or overwrite the field.
        /// </summary>
        public void HashAdd<T>(string key, string field, T value) => _cache.GetOrCreate(key, _ => new ConcurrentDictionary<string, object>())[field] = value;

        public void DelByPattern(string pattern)
        {
            // Treats pattern as a plain prefix, not a wildcard. Non-string keys are skipped, and
            // ToList snapshots the keys before any removal.
            foreach (var key in _cache.Keys.OfType<string>().Where(k => k.StartsWith(pattern)).ToList())
                _cache.Remove(key);
        }
    }

    public class RedisCacheService : ISimpleCacheService
    {
        private readonly SimpleRedisClient _redis;

        public RedisCacheService(SimpleRedisClient redis)
        {
            _redis = redis;
        }

        public void HashAdd<T>(string key, string field, T value) => _redis.HashAdd(key, field, value);

        public void DelByPattern(string pattern) => _redis.DelByPattern(pattern);
    }

    public class CacheSettingsOptions : IConfigurableOptions
    {
        public bool UseRedis { get; set; }
        public RedisSettings RedisSettings { get; set; }
    }

    public class RedisSettings
    {
        public string Address { get; set; }
        public int Db { get; set; }
        public bool ClearRedis { get; set; }
    }
}
