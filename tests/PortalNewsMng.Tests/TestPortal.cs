using GALREVAN.NewsMng.Business.Models;
using GALREVAN.Portal.Hosting;
using GALREVAN.PortalNewsMng.Business;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.DependencyInjection;
using Xunit;

// Each host points Hangfire's global storage at its own, so tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace PortalNewsMng.Tests
{
    /// <summary>
    /// The portal host stand-in with this module registered, and helpers that put test data into
    /// the stand-ins' store.
    /// </summary>
    public sealed class TestPortal : PortalHost
    {
        private readonly IServiceScope _scope;

        public TestPortal(bool cacheEnabled = false)
            : base(new ConfigurationBuilder().AddInMemoryCollection(new Dictionary<string, string?>
                {
                    ["HtmlCacheSettings:Enabled"] = cacheEnabled.ToString()
                }).Build(),
                (services, configuration) => services.RegisterPortalNewsMngComponents(configuration))
        {
            _scope = Services.CreateScope();
        }

        public T Get<T>() => _scope.ServiceProvider.GetRequiredService<T>();

        public CategoryBaseModel Category(string code, CategoryBaseModel? parent = null, int order = 0, bool isPublish = true)
        {
            var category = new CategoryBaseModel
            {
                Id = Guid.NewGuid(), Code = code, Name = code, SeoUri = "/" + code, ParentId = parent?.Id,
                Order = order, IsActive = true, IsPublish = isPublish, CreatedOnDate = DateTime.UtcNow.AddMinutes(order)
            };
            News.SaveCategory(category);
            return category;
        }

        /// <summary>
        /// Stores a published article of the given day, linked to each category given.
        /// </summary>
        public ArticleBaseModel Article(string title, int day, params CategoryBaseModel[] categories)
        {
            var article = new ArticleBaseModel
            {
                Id = Guid.NewGuid(), Title = title, IsPublish = true, PublishStartDate = new DateTime(2026, 1, day),
                ObjectRelations = categories.Select(x => Relation("Article-Category", x.Id, x.Code)).ToList()
            };
            News.SaveArticle(article);
            return article;
        }

        public static ArticleObjectRelation Relation(string type, Guid objectId, string code, string content = null)
        {
            return new ArticleObjectRelation { RelationType = type, ObjectId = objectId, ObjectCode = code, ObjectName = code, ObjectContent = content };
        }
    }
}
