// Stand-in for the maker's framework (GALREVAN.Framework.Cache, .Configuration and .ApiUtils),
// which can't be had: the cache over Microsoft.Extensions.Caching.Memory, settings read per key,
// and the application id of a request.
using GALREVAN.Framework.Cache;
using Microsoft.AspNetCore.Http;
using Microsoft.Extensions.Caching.Memory;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.DependencyInjection.Extensions;

namespace GALREVAN.Framework.Cache
{
    public interface ICacheService
    {
        void Remove(string key);
    }

    public class MemoryCacheService : ICacheService
    {
        private readonly IMemoryCache _memoryCache;

        public MemoryCacheService(IMemoryCache memoryCache)
        {
            _memoryCache = memoryCache;
        }

        public void Remove(string key)
        {
            _memoryCache.Remove(key);
        }
    }
}

namespace GALREVAN.Framework.Cache.Integrations
{
    public static class CacheServiceCollectionExtensions
    {
        public static IServiceCollection RegisterCacheComponents(this IServiceCollection services, IConfiguration configuration)
        {
            services.AddMemoryCache();
            services.TryAddSingleton<ICacheService, MemoryCacheService>();
            return services;
        }
    }
}

namespace GALREVAN.Framework.Configuration
{
    public static class ConfigurationExtensions
    {
        /// <summary>
        /// Binds the section "{type name}:{key}", such as "ContentServiceDBSettings:Default";
        /// null when it is absent.
        /// </summary>
        public static T? GetSetting<T>(this IConfiguration configuration, string key)
        {
            return configuration.GetSection($"{typeof(T).Name}:{key}").Get<T>();
        }

        public static T? GetDefaultSetting<T>(this IConfiguration configuration)
        {
            return configuration.GetSetting<T>("Default");
        }
    }
}

namespace GALREVAN.Framework.ApiUtils.Utils
{
    public static class HttpRequestExtensions
    {
        /// <summary>
        /// The Guid in the "X-ApplicationId" header; null when it is absent or not a Guid.
        /// </summary>
        public static Guid? GetApplicationId(this HttpRequest request)
        {
            return Guid.TryParse(request.Headers["X-ApplicationId"], out var applicationId) ? applicationId : null;
        }
    }
}
