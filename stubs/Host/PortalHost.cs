// Stand-in for the portal web host, which is not part of this module: it builds the container as
// the host does, runs Hangfire on in-memory storage with a server in this process, and runs the
// registered interceptors around a save as the news module does. The example and the tests use it.
using GALREVAN.FileManagementService.Business;
using GALREVAN.Framework.Common;
using GALREVAN.NewsMng.Business;
using GALREVAN.NewsMng.Business.Interceptors;
using GALREVAN.NewsMng.Business.Models;
using GALREVAN.UrlMng.Business;
using GALREVAN.WidgetMng.Business;
using Hangfire;
using Hangfire.AspNetCore;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.DependencyInjection;

namespace GALREVAN.Portal.Hosting
{
    public class PortalHost : IDisposable
    {
        private readonly ServiceProvider _services;
        private readonly BackgroundJobServer _jobServer;

        public Guid ApplicationId { get; } = Guid.NewGuid();
        public RequestUser Actor { get; } = new RequestUser();
        public WidgetMngStore Widgets { get; } = new WidgetMngStore();
        public UrlMngService Urls { get; } = new UrlMngService();
        public IServiceProvider Services => _services;
        public NewsMngStore News => _services.GetRequiredService<NewsMngStore>();

        /// <summary>
        /// Registers the configuration and the stand-ins of the modules that the portal module
        /// does not register, then the portal module through registerModule, and starts Hangfire.
        /// </summary>
        public PortalHost(IConfiguration configuration, Action<IServiceCollection, IConfiguration> registerModule)
        {
            var services = new ServiceCollection();
            services.AddSingleton(configuration);
            services.AddSingleton<IModuleContentService>(Widgets);
            services.AddSingleton<IModuleDefinitionService>(Widgets);
            services.AddSingleton<IUrlMngService>(Urls);
            services.AddSingleton<INodeService, NodeService>();
            registerModule(services, configuration);
            _services = services.BuildServiceProvider(new ServiceProviderOptions { ValidateScopes = true, ValidateOnBuild = true });

            // Jobs are built in a scope of this container, with their constructor's services.
            GlobalConfiguration.Configuration.UseInMemoryStorage()
                .UseActivator(new AspNetCoreJobActivator(_services.GetRequiredService<IServiceScopeFactory>()));
            _jobServer = new BackgroundJobServer(new BackgroundJobServerOptions { WorkerCount = 1 });
        }

        public Task SaveArticleAsync(ArticleBaseModel article)
        {
            return SaveAsync<ArticleBaseModel, IArticleBeforeSavedInterceptor, IArticleAfterSavedInterceptor>(
                article, News.Articles.FirstOrDefault(x => x.Id == article.Id), News.SaveArticle);
        }

        public Task SaveCategoryAsync(CategoryBaseModel category)
        {
            return SaveAsync<CategoryBaseModel, ICategoryBeforeSavedInterceptor, ICategoryAfterSavedInterceptor>(
                category, News.Categories.FirstOrDefault(x => x.Id == category.Id), News.SaveCategory);
        }

        /// <summary>
        /// Runs the before-save interceptors in Order, stores the entity, then runs the after-save
        /// ones in Order.
        /// </summary>
        private async Task SaveAsync<T, TBefore, TAfter>(T entity, T oldEntity, Action<T> store)
            where TBefore : ISavedInterceptor<T>
            where TAfter : ISavedInterceptor<T>
        {
            using var scope = _services.CreateScope();
            foreach (var interceptor in scope.ServiceProvider.GetServices<TBefore>().OrderBy(x => x.Order))
            {
                await interceptor.Intercept(ApplicationId, oldEntity, entity, Actor);
            }
            store(entity);
            foreach (var interceptor in scope.ServiceProvider.GetServices<TAfter>().OrderBy(x => x.Order))
            {
                await interceptor.Intercept(ApplicationId, oldEntity, entity, Actor);
            }
        }

        public void Dispose()
        {
            _jobServer.Dispose();
            _services.Dispose();
        }
    }
}
