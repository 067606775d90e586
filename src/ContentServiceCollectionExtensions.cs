/*
 * Registers the cache components, a SQL Server ContentServiceDbContext and a set of transient
 * business services, in two methods that differ only in the services they add at the end. When a
 * default setting has a non-blank connection string, the context's options are built once per
 * scope, and the connection string can be replaced by a per-application setting found from the
 * current request's application id. Otherwise a single connection string is bound from the
 * ContentServiceDBSettings configuration section and used for every context.
 */
using GALREVAN.ContentService.DB;
using GALREVAN.ContentService.Entities;
using GALREVAN.Framework.ApiUtils.Utils;
using GALREVAN.Framework.Cache.Integrations;
using GALREVAN.Framework.Configuration;
using Microsoft.AspNetCore.Http;
using Microsoft.EntityFrameworkCore;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.DependencyInjection;

namespace GALREVAN.ContentService.Business
{
    public static class ContentServiceCollectionExtensions
    {
        /// <summary>
        /// Đăng ký tất cả Component cần sử dụng khi Resolve DI
        /// </summary>
        public static IServiceCollection RegisterContentServiceComponents(this IServiceCollection services, IConfiguration configuration)
        {
            services.RegisterCacheComponents(configuration);
            var defaultContentServiceDBSetting = configuration.GetDefaultSetting<ContentServiceDBSettings>();
            if (defaultContentServiceDBSetting != null && !string.IsNullOrWhiteSpace(defaultContentServiceDBSetting.ConnectionString))
            {
                // Both the context and its options are scoped, so this lambda runs again in each
                // DI scope (each request in ASP.NET Core), and each request can get its own
                // connection string; with singleton options the first request's choice would be
                // reused for all later requests.
                services.AddDbContext<ContentServiceDbContext>((service, x) =>
                {
                    var connectionString = defaultContentServiceDBSetting.ConnectionString;
                    // GetService returns null when IHttpContextAccessor was never registered, and
                    // HttpContext is null outside a request, such as in a manually created scope;
                    // both cases skip the lookup and keep the default connection string.
                    var httpContextAccessor = service.GetService<IHttpContextAccessor>();
                    if (httpContextAccessor != null && httpContextAccessor.HttpContext?.Request != null)
                    {
                        var appId = httpContextAccessor.HttpContext.Request.GetApplicationId();
                        if (appId != null)
                        {
                            // The application id's string form is the settings key. A matching
                            // entry replaces the default connection string unless it is blank,
                            // the same check applied to the default.
                            var appContentServiceDBSetting = configuration.GetSetting<ContentServiceDBSettings>(appId.ToString()!);
                            // Example: the default string is "A" and the application's entry
                            // exists but holds only spaces; this check fails, so the context still
                            // connects with "A".
                            if (appContentServiceDBSetting != null && !string.IsNullOrWhiteSpace(appContentServiceDBSetting.ConnectionString))
                            {
                                connectionString = appContentServiceDBSetting.ConnectionString;
                            }
                        }
                    }
                    x.UseSqlServer(connectionString);
                }, ServiceLifetime.Scoped, ServiceLifetime.Scoped);
            }
            else
            {
                // This branch reads the section named after the settings type and binds it once,
                // at registration, so the lambda below captures one fixed connection string; the
                // context is transient here while its options stay scoped.
                var defaultDBSettings = configuration.GetSection(nameof(ContentServiceDBSettings)).Get<ContentServiceDBSettings>()!;
                services.AddDbContext<ContentServiceDbContext>(x => x.UseSqlServer(defaultDBSettings.ConnectionString), ServiceLifetime.Transient, ServiceLifetime.Scoped);
            }

            // Transient, so each resolve creates a new service instance.
            services.AddTransient<IImg360InfoService, Img360InfoService>();
            services.AddTransient<IPlaceInfoService, PlaceInfoService>();
            return services;
        }

        /// <summary>
        /// Đăng ký tất cả Component cần sử dụng khi Resolve DI
        /// </summary>
        public static IServiceCollection RegisterArticleServiceComponents(this IServiceCollection services, IConfiguration configuration)
        {
            services.RegisterCacheComponents(configuration);
            // Same connection selection as in RegisterContentServiceComponents: a per-scope choice
            // between the default and the application's own non-blank connection string.
            var defaultContentServiceDBSetting = configuration.GetDefaultSetting<ContentServiceDBSettings>();
            if (defaultContentServiceDBSetting != null && !string.IsNullOrWhiteSpace(defaultContentServiceDBSetting.ConnectionString))
            {
                services.AddDbContext<ContentServiceDbContext>((service, x) =>
                {
                    var connectionString = defaultContentServiceDBSetting.ConnectionString;
                    var httpContextAccessor = service.GetService<IHttpContextAccessor>();
                    if (httpContextAccessor != null && httpContextAccessor.HttpContext?.Request != null)
                    {
                        var appId = httpContextAccessor.HttpContext.Request.GetApplicationId();
                        if (appId != null)
                        {
                            var appContentServiceDBSetting = configuration.GetSetting<ContentServiceDBSettings>(appId.ToString()!);
                            if (appContentServiceDBSetting != null && !string.IsNullOrWhiteSpace(appContentServiceDBSetting.ConnectionString))
                            {
                                connectionString = appContentServiceDBSetting.ConnectionString;
                            }
                        }
                    }
                    x.UseSqlServer(connectionString);
                }, ServiceLifetime.Scoped, ServiceLifetime.Scoped);
            }
            else
            {
                var defaultDBSettings = configuration.GetSection(nameof(ContentServiceDBSettings)).Get<ContentServiceDBSettings>()!;
                // Fallback identical to the other method: one connection string bound from the
                // section at registration time.
                services.AddDbContext<ContentServiceDbContext>(x => x.UseSqlServer(defaultDBSettings.ConnectionString), ServiceLifetime.Transient, ServiceLifetime.Scoped);
            }

            // Article repositories and services, all transient, so each resolve gets a new
            // instance.
            services.AddTransient<IArticleRepository, ArticleRepository>();
            services.AddTransient<IArticleObjectRelationRepository, ArticleObjectRelationRepository>();
            services.AddTransient<ICategoryService, CategoryService>();
            services.AddTransient<IArticleService, ArticleService>();
            return services;
        }
    }
}
