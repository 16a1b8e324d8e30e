// Stand-in for the platform's GALREVAN.Framework.Cache module: a cache service handed on to
// Microsoft.Extensions.Caching.Memory, and its registration.
using GALREVAN.Framework.Cache;
using Microsoft.Extensions.Caching.Memory;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.DependencyInjection;

namespace GALREVAN.Framework.Cache
{
    /// <summary>
    /// Reads a cached value, or creates and caches it.
    /// </summary>
    public interface ICacheService
    {
        /// <summary>
        /// Both expiries are in minutes: absolute from creation, and sliding from the last read.
        /// </summary>
        Task<T> GetOrCreate<T>(string key, Func<Task<T>> factory, int absoluteExpirationMinutes, int slidingExpirationMinutes);
    }

    public class MemoryCacheService : ICacheService
    {
        private readonly IMemoryCache _memoryCache;

        public MemoryCacheService(IMemoryCache memoryCache)
        {
            _memoryCache = memoryCache;
        }

        public virtual async Task<T> GetOrCreate<T>(string key, Func<Task<T>> factory, int absoluteExpirationMinutes, int slidingExpirationMinutes)
        {
            return await _memoryCache.GetOrCreateAsync(key, entry =>
            {
                entry.AbsoluteExpirationRelativeToNow = TimeSpan.FromMinutes(absoluteExpirationMinutes);
                entry.SlidingExpiration = TimeSpan.FromMinutes(slidingExpirationMinutes);
                return factory();
            });
        }
    }
}

namespace GALREVAN.Framework.Cache.Integrations
{
    public static class CacheServiceCollectionExtensions
    {
        /// <summary>
        /// Registers the in-process memory cache behind ICacheService.
        /// </summary>
        public static IServiceCollection RegisterCacheComponents(this IServiceCollection services, IConfiguration configuration)
        {
            services.AddMemoryCache();
            services.AddSingleton<ICacheService, MemoryCacheService>();
            return services;
        }
    }
}
