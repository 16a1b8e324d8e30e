/*
 * Registers the portal news services in one call. Cache and news management components come first,
 * then the URL generators, the URL and SEO save interceptors, the article model factory and the
 * portal article and category services, each added here as scoped.
 */
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.DependencyInjection;
using GALREVAN.Framework.Cache.Integrations;
using GALREVAN.NewsMng.Business;
using GALREVAN.NewsMng.Business.Models;
using GALREVAN.PortalMng.Business;
using GALREVAN.PortalNewsMng.Business.Implementations;
using GALREVAN.UrlMng.Business.Builders;

namespace GALREVAN.PortalNewsMng.Business
{
    public static class ServiceCollectionExtensions
    {
        public static IServiceCollection RegisterPortalNewsMngComponents(this IServiceCollection services, IConfiguration configuration)
        {
            services.RegisterCacheComponents(configuration);
            services.RegisterNewsMngComponents(configuration);
            services.AddScoped<IArticleUrlGenerator, ArticleUrlGenerator>();
            services.AddScoped<ICategoryUrlGenerator, CategoryUrlGenerator>();
           
            // Each generator is registered twice, once under its own interface and once under
            // IUrlGenerator<T>. Because these are separate registrations, they yield separate
            // instances even within one scope.
            services.AddScoped<IUrlGenerator<CategoryBaseModel>, CategoryUrlGenerator>();
            services.AddScoped<IUrlGenerator<ArticleBaseModel>, ArticleUrlGenerator>();

            services.AddScoped<IArticleAfterSavedInterceptor, ArticleUrlInterceptor>();
            services.AddScoped<ICategoryAfterSavedInterceptor, CategoryUrlInterceptor>();

            services.AddScoped<ICategoryBeforeSavedInterceptor, CategoryGenerateGenerateSeoBeforeSavedInterceptor>();
            // Both article before-saved interceptors share one service type. Resolving
            // IEnumerable<IArticleBeforeSavedInterceptor> returns both in registration order,
            // while resolving a single instance returns the last one registered, the SEO
            // interceptor.
            services.AddScoped<IArticleBeforeSavedInterceptor, GALREVAN.NewsMng.Business.ArticleMainCategoryBuilderBeforeSavedInterceptor>();
            services.AddScoped<IArticleBeforeSavedInterceptor, ArticleGenerateSeoBeforeSavedInterceptor>();

            services.AddScoped<IPortalArticleModelFactory, PortalArticleModelFactory>();

            services.AddScoped<IPortalArticleService, PortalArticleServiceV2>();

            services.AddScoped<IPortalCategoryService, PortalCategoryService>();


            return services;
        }
    }
}
