// Stand-in for the platform's GALREVAN.NewsMng services: article, category and relation reads
// on one in-memory store, and their registration. Queries apply the fields that the models can
// answer, then Sort and paging; other query fields are carried and ignored.
using GALREVAN.Framework.Common;
using GALREVAN.NewsMng.Business.Models;
using GALREVAN.NewsMng.Business.Models.ArticleObjectRelations;
using GALREVAN.NewsMng.Business.Models.Requests;
using GALREVAN.NewsMng.Entities;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.DependencyInjection;

namespace GALREVAN.NewsMng.Business
{
    /// <summary>
    /// All reads in this stub run over one singleton NewsMngStore that PortalHost's saves fill,
    /// while the services themselves are scoped. Saving an article replaces its row and rewrites
    /// its relation rows, copying IsPublish and PublishStartDate onto each one. Queries filter with
    /// IsIn, where a null or empty list matches everything, and then ToPage sorts by the Sort
    /// fields through reflection and cuts out the page. A null PageSize gives one page of all rows;
    /// with 3 rows and PageSize 2, TotalPages is (3+1)/2=2 and page 2 holds 1. No method reads
    /// applicationId, so every application sees the same data.
    /// </summary>
    public interface IArticleService
    {
        Task<ArticleResponseModel> FindAsync(Guid applicationId, Guid articleId);
        Task<int> GetCountAsync(Guid applicationId, ArticleQueryModel queryModel);
        Task<IEnumerable<ArticleResponseModel>> ListAllAsync(Guid applicationId, ArticleQueryModel queryModel);
        Task<Pagination<ArticleResponseModel>> GetAllAsync(Guid applicationId, ArticleQueryModel queryModel);
    }

    public interface ICategoryService
    {
        Task<CategoryResponseModel> FindAsync(Guid applicationId, Guid categoryId);
        Task<CategoryResponseModel> FindByCodeAsync(Guid applicationId, string categoryCode);
        Task<IEnumerable<CategoryResponseModel>> ListByIds(Guid applicationId, IEnumerable<Guid> categoryIds);
        Task<Pagination<CategoryResponseModel>> GetAllAsync(Guid applicationId, CategoryQueryModel queryModel);
    }

    public interface IArticleCategoryRelationService
    {
        Task<IEnumerable<ArticleCategoryRelationEntity>> GetByArticleAsync(Guid applicationId, Guid articleId);
        Task<IEnumerable<ArticleCategoryRelationEntity>> ListAllAsync(Guid applicationId, ArticleObjectRelationQueryModel queryModel);
        Task<Pagination<ArticleCategoryRelationEntity>> GetAllAsync(Guid applicationId, ArticleObjectRelationQueryModel queryModel);
        Task<int> GetCountAsync(Guid applicationId, ArticleObjectRelationQueryModel queryModel);
    }

    public interface IArticleCategoryRelationRepository
    {
        /// <summary>
        /// The article's relations of the query's relation type, "Article-Category" when it has none.
        /// </summary>
        Task<Pagination<ArticleCategoryRelationEntity>> GetCategoriesByArticleAsync(Guid applicationId, Guid articleId, ArticleObjectRelationQueryModel queryModel);
    }

    public interface IArticleModelFactory
    {
    }

    public class ArticleModelFactory : IArticleModelFactory
    {
    }

    /// <summary>
    /// The stored articles, categories and relation rows. Reads hand out copies.
    /// </summary>
    public class NewsMngStore
    {
        public List<ArticleResponseModel> Articles { get; } = new List<ArticleResponseModel>();
        public List<CategoryResponseModel> Categories { get; } = new List<CategoryResponseModel>();
        public List<ArticleCategoryRelationEntity> Relations { get; } = new List<ArticleCategoryRelationEntity>();

        /// <summary>
        /// Stores the article in place of the one with its id, and its ObjectRelations as its
        /// relation rows.
        /// </summary>
        public void SaveArticle(ArticleBaseModel article)
        {
            Articles.RemoveAll(x => x.Id == article.Id);
            Articles.Add(article.AutoMap<ArticleBaseModel, ArticleResponseModel>());
            Relations.RemoveAll(x => x.ArticleId == article.Id);
            foreach (var relation in article.ObjectRelations.AutoMap<ArticleObjectRelation, ArticleCategoryRelationEntity>())
            {
                relation.ArticleId = article.Id;
                relation.IsPublish = article.IsPublish;
                relation.PublishStartDate = article.PublishStartDate;
                Relations.Add(relation);
            }
        }

        public void SaveCategory(CategoryBaseModel category)
        {
            Categories.RemoveAll(x => x.Id == category.Id);
            Categories.Add(category.AutoMap<CategoryBaseModel, CategoryResponseModel>());
        }
    }

    public class ArticleService : IArticleService
    {
        private readonly NewsMngStore _store;

        public ArticleService(NewsMngStore store)
        {
            _store = store;
        }

        public virtual async Task<ArticleResponseModel> FindAsync(Guid applicationId, Guid articleId)
        {
            return _store.Articles.FirstOrDefault(x => x.Id == articleId)?.AutoMap<ArticleResponseModel, ArticleResponseModel>();
        }

        public virtual async Task<int> GetCountAsync(Guid applicationId, ArticleQueryModel queryModel)
        {
            return Filter(queryModel).Count();
        }

        public virtual async Task<IEnumerable<ArticleResponseModel>> ListAllAsync(Guid applicationId, ArticleQueryModel queryModel)
        {
            return (await GetAllAsync(applicationId, queryModel)).Content;
        }

        public virtual async Task<Pagination<ArticleResponseModel>> GetAllAsync(Guid applicationId, ArticleQueryModel queryModel)
        {
            return Filter(queryModel).Select(x => x.AutoMap<ArticleResponseModel, ArticleResponseModel>()).ToPage(queryModel);
        }

        private IEnumerable<ArticleResponseModel> Filter(ArticleQueryModel q)
        {
            return _store.Articles.Where(x => (q.IsPublish == null || x.IsPublish == q.IsPublish)
                && x.Id.IsIn(q.ListId)
                && (q.CategoryCodes.IsEmpty() || _store.Relations.Any(r => r.ArticleId == x.Id && r.ObjectCode.IsIn(q.CategoryCodes)))
                && x.Code.IsIn(q.Codes)
                && (q.MainCategoryId == null || x.MainCategoryId == q.MainCategoryId)
                && (q.Type == null || x.Type == q.Type) && x.Type.IsIn(q.Types)
                && (string.IsNullOrEmpty(q.FullTextSearch) || x.Title.Contains(q.FullTextSearch, StringComparison.OrdinalIgnoreCase))
                && (q.PublishDateFrom == null || x.PublishStartDate >= q.PublishDateFrom)
                && (q.PublishDateTo == null || x.PublishStartDate <= q.PublishDateTo));
        }
    }

    public class CategoryService : ICategoryService
    {
        private readonly NewsMngStore _store;

        public CategoryService(NewsMngStore store)
        {
            _store = store;
        }

        public virtual async Task<CategoryResponseModel> FindAsync(Guid applicationId, Guid categoryId)
        {
            return _store.Categories.FirstOrDefault(x => x.Id == categoryId)?.AutoMap<CategoryResponseModel, CategoryResponseModel>();
        }

        public virtual async Task<CategoryResponseModel> FindByCodeAsync(Guid applicationId, string categoryCode)
        {
            return _store.Categories.FirstOrDefault(x => x.Code == categoryCode)?.AutoMap<CategoryResponseModel, CategoryResponseModel>();
        }

        public virtual async Task<IEnumerable<CategoryResponseModel>> ListByIds(Guid applicationId, IEnumerable<Guid> categoryIds)
        {
            return _store.Categories.Where(x => categoryIds.Contains(x.Id)).AutoMap<CategoryResponseModel, CategoryResponseModel>();
        }

        public virtual async Task<Pagination<CategoryResponseModel>> GetAllAsync(Guid applicationId, CategoryQueryModel q)
        {
            return _store.Categories.Where(x => (q.IsPublish == null || x.IsPublish == q.IsPublish)
                    && x.Id.IsIn(q.ListId)
                    && x.Code.IsIn(q.CategoryCodes)
                    && (q.ParentId == null || x.ParentId == q.ParentId)
                    && (q.Type == null || x.Type == q.Type) && x.Type.IsIn(q.Types)
                    && (string.IsNullOrEmpty(q.FullTextSearch) || x.Name.Contains(q.FullTextSearch, StringComparison.OrdinalIgnoreCase)))
                .AutoMap<CategoryResponseModel, CategoryResponseModel>().ToPage(q);
        }
    }

    public class ArticleCategoryRelationService : IArticleCategoryRelationService, IArticleCategoryRelationRepository
    {
        private readonly NewsMngStore _store;

        public ArticleCategoryRelationService(NewsMngStore store)
        {
            _store = store;
        }

        public virtual async Task<IEnumerable<ArticleCategoryRelationEntity>> GetByArticleAsync(Guid applicationId, Guid articleId)
        {
            return _store.Relations.Where(x => x.ArticleId == articleId).ToList();
        }

        public virtual async Task<IEnumerable<ArticleCategoryRelationEntity>> ListAllAsync(Guid applicationId, ArticleObjectRelationQueryModel queryModel)
        {
            return (await GetAllAsync(applicationId, queryModel)).Content;
        }

        public virtual async Task<Pagination<ArticleCategoryRelationEntity>> GetAllAsync(Guid applicationId, ArticleObjectRelationQueryModel queryModel)
        {
            return Filter(queryModel).ToPage(queryModel);
        }

        public virtual async Task<int> GetCountAsync(Guid applicationId, ArticleObjectRelationQueryModel queryModel)
        {
            return Filter(queryModel).Count();
        }

        public virtual async Task<Pagination<ArticleCategoryRelationEntity>> GetCategoriesByArticleAsync(Guid applicationId, Guid articleId, ArticleObjectRelationQueryModel queryModel)
        {
            return Filter(queryModel)
                .Where(x => x.ArticleId == articleId && x.RelationType == (queryModel.RelationType ?? "Article-Category"))
                .ToPage(queryModel);
        }

        private IEnumerable<ArticleCategoryRelationEntity> Filter(ArticleObjectRelationQueryModel q)
        {
            return _store.Relations.Where(x => (q.IsPublish == null || x.IsPublish == q.IsPublish)
                && x.ObjectId.IsIn(q.ObjectIds)
                && x.ObjectCode.IsIn(q.ObjectCodes)
                && (q.RelationType == null || x.RelationType == q.RelationType));
        }
    }

    internal static class StoreQueryExtensions
    {
        public static bool IsEmpty<T>(this IEnumerable<T> values) => values == null || !values.Any();

        /// <summary>
        /// True when the filter list is empty, else when it holds the value.
        /// </summary>
        public static bool IsIn<T>(this T value, IEnumerable<T> values) => values.IsEmpty() || values.Contains(value);

        /// <summary>
        /// Sorts by the query's Sort ("SortOrder" names the Order field; unknown fields are
        /// passed over), then cuts the requested page.
        /// </summary>
        public static Pagination<T> ToPage<T>(this IEnumerable<T> items, QueryModel queryModel)
        {
            var list = items.ToList();
            IOrderedEnumerable<T> sorted = null;
            foreach (var part in (queryModel.Sort ?? "").Split(',', StringSplitOptions.RemoveEmptyEntries | StringSplitOptions.TrimEntries))
            {
                var name = part.TrimStart('+', '-');
                var property = typeof(T).GetProperty(name == "SortOrder" ? "Order" : name);
                if (property == null)
                {
                    continue;
                }
                Func<T, object> key = x => property.GetValue(x);
                sorted = part[0] == '-'
                    ? (sorted == null ? list.OrderByDescending(key) : sorted.ThenByDescending(key))
                    : (sorted == null ? list.OrderBy(key) : sorted.ThenBy(key));
            }
            var all = sorted?.ToList() ?? list;
            var pageSize = queryModel.PageSize ?? Math.Max(all.Count, 1);
            var currentPage = queryModel.CurrentPage ?? 1;
            var content = all.Skip((currentPage - 1) * pageSize).Take(pageSize).ToList();
            return new Pagination<T>
            {
                PageSize = pageSize,
                CurrentPage = currentPage,
                TotalRecords = all.Count,
                TotalPages = (all.Count + pageSize - 1) / pageSize,
                NumberOfRecords = content.Count,
                Content = content
            };
        }
    }

    public static class NewsMngServiceCollectionExtensions
    {
        /// <summary>
        /// Registers the news store and the news services on it.
        /// </summary>
        public static IServiceCollection RegisterNewsMngComponents(this IServiceCollection services, IConfiguration configuration)
        {
            services.AddSingleton<NewsMngStore>();
            services.AddScoped<IArticleService, ArticleService>();
            services.AddScoped<ICategoryService, CategoryService>();
            services.AddScoped<ArticleCategoryRelationService>();
            services.AddScoped<IArticleCategoryRelationService>(x => x.GetRequiredService<ArticleCategoryRelationService>());
            services.AddScoped<IArticleCategoryRelationRepository>(x => x.GetRequiredService<ArticleCategoryRelationService>());
            services.AddScoped<IArticleModelFactory, ArticleModelFactory>();
            return services;
        }
    }
}
