/*
 * Serves published news articles to the portal by combining the article service, the
 * article-to-category relation service, the module services and a cache. Category-filtered reads
 * first ask the relation service for matching article ids, then fetch those articles by id and
 * pass them to the portal model factory for conversion. Single-article reads also scan the article
 * HTML for embedded module markers and attach each marker's module definition and content. The
 * paged category query saves the relation page's metadata in the four Tmp properties and copies it
 * onto the article result, so those properties are instance state shared between the two steps.
 */
using System.Linq.Expressions;
using System.Text.RegularExpressions;
using Microsoft.Extensions.Configuration;
using GALREVAN.Framework.Cache;
using GALREVAN.Framework.Common;
using GALREVAN.FileManagementService.Business;
using GALREVAN.NewsMng.Business;
using GALREVAN.NewsMng.Business.Models;
using GALREVAN.NewsMng.Business.Models.ArticleObjectRelations;
using GALREVAN.NewsMng.Entities;
using GALREVAN.PortalNewsMng.Business.Models;
using GALREVAN.WidgetMng.Business;
using GALREVAN.WidgetMng.Entities;

namespace GALREVAN.PortalNewsMng.Business.Implementations;

public class PortalArticleService : IPortalArticleService
{
    private readonly IConfiguration _configuration;
    private readonly IPortalArticleModelFactory _portalArticleModelFactory;
    private readonly IArticleCategoryRelationService _articleCategoryRelationService;
    private readonly INodeService _nodeService;
    private readonly IArticleService _articleService;
    private readonly IArticleModelFactory _articleModelFactory;
    private readonly IModuleContentService _moduleContentService;
    private readonly IModuleDefinitionService _moduleDefinitionService;
    private readonly ICacheService _cacheService;

    /// <summary>
    /// Hold the paging metadata of the last relation query run by GetArticlesPaginationAsync, so it
    /// can be written back onto the article page built afterwards.
    /// </summary>
    public int TmpTotalPages { get; set; }
    public int TmpTotalRecords { get; set; }
    public int TmpCurrentPage { get; set; }
    public int TmpNumberOfRecords { get; set; }

    public PortalArticleService(IArticleCategoryRelationService articleCategoryRelationService,
        INodeService nodeService, IArticleModelFactory articleModelFactory,
        IArticleService articleService, IModuleContentService moduleContentService,
        IModuleDefinitionService moduleDefinitionService,IPortalArticleModelFactory portalArticleModelFactory,
        ICacheService cacheService, IConfiguration configuration)
    {
        _articleCategoryRelationService = articleCategoryRelationService;
        _articleService = articleService;
        _nodeService = nodeService;
        _moduleContentService = moduleContentService;
        _articleModelFactory = articleModelFactory;
        _moduleDefinitionService = moduleDefinitionService;
        _portalArticleModelFactory = portalArticleModelFactory;
        _cacheService = cacheService;
        _configuration = configuration;
    }

    #region 获取单篇文章详情

    /// <summary>
    /// 获取单篇文章详情
    /// </summary>
    /// <param name="applicationId">站点id</param>
    /// <param name="articleId">文章Id</param>
    /// <returns></returns>
    public virtual async Task<PortalArticleModel> FindPortalArticleAsync(Guid applicationId, Guid articleId,
        bool purgeCache)
    {
        // Delegates with getRelations set to false, so the result carries no labels or categories.
        return await FindPortalArticleAsync(applicationId, articleId, false, purgeCache);
    }

    /// <summary>
    /// 获取单篇文章详情
    /// </summary>
    /// <param name="applicationId">站点id</param>
    /// <param name="articleId">文章Id</param>
    /// <param name="getRelations">获取文章的标签和栏目</param>
    /// <returns></returns>
    public virtual async Task<PortalArticleModel> FindPortalArticleAsync(Guid applicationId, Guid articleId,
        bool getRelations, bool purgeCache)
    {
        // Assigning ModulesInfo up front means callers get an empty list rather than null when the
        // content is empty or has no module markers.
        var res = await _articleService.FindAsync(applicationId, articleId);
        res.ModulesInfo = new List<PageModuleInfo>();
        if (!string.IsNullOrEmpty(res.ArticleContent))
        {
            // Each embedded module is marked by an empty hidden module-id element; group 1
            // captures the id from its data-moduleid attribute.
            var htmlModule = new Regex(@"<module-id hidden="""" data-moduleid=""([0-9a-fA-F-]+)""></module-id>")
                .Matches(res.ArticleContent);
            var listModule = new List<Guid>();
            if (htmlModule.Count > 0)
            {
                foreach (Match item in htmlModule)
                {
                    listModule.Add(new Guid(item.Groups[1].Value));
                }
            }

            if (listModule.Any())
            {
                var moduleContents =
                    await _moduleContentService.ListByIdsAsync(applicationId, listModule);
                // Materialised once so the emptiness check and the loop below do not enumerate the
                // service result twice.
                var enumerable = moduleContents as ModuleContentEntity[] ?? moduleContents.ToArray();

                if (enumerable.Any())
                {
                    foreach (var moduleContent in enumerable)
                    {
                        // A lookup that throws for one module is logged and skipped, so the
                        // remaining modules and the article itself are still returned.
                        try
                        {
                            var moduleDefinition =
                                await _moduleDefinitionService.FindByCodeAsync(applicationId, moduleContent.ModuleCode);
                            if (moduleDefinition != null)
                            {
                                // Mixes both sources: ModuleId, code, template content, type and
                                // component path come from the definition, while Id and metadata
                                // come from the module content instance.
                                res.ModulesInfo.Add(new PageModuleInfo
                                {
                                    ModuleId = moduleDefinition.Id,
                                    ModuleCode = moduleDefinition.Code,
                                    Content = moduleDefinition.Content,
                                    Type = moduleDefinition.Type,
                                    LastModifiedOnDate = moduleDefinition.LastModifiedOnDate,
                                    ComponentPath = moduleDefinition.ComponentPath,
                                    Id = moduleContent.Id,
                                    MetadataContentObj = moduleContent.MetadataContentObj
                                });
                            }
                        }
                        catch (Exception e)
                        {
                            Serilog.Log.Error(e, "");
                        }
                    }
                }
            }
        }

        // getRelations controls whether the factory loads the article's labels and categories.
        return await _portalArticleModelFactory.ConvertToPortalArticleModel(applicationId, res, getRelations);
    }

    #endregion

    #region 获取文章总数

    public virtual async Task<int> CountArticlesAsync(Guid applicationId, PublishedArticleQueryModel queryModel)
    {
        // Counts published articles matching the category codes; the paging fields are forwarded
        // unchanged.
        var newQueryModel = new ArticleQueryModel
        {
            IsPublish = true,
            PageSize = queryModel.PageSize,
            CurrentPage = queryModel.CurrentPage,
            CategoryCodes = queryModel.CategoryCodes
        };

        return await _articleService.GetCountAsync(applicationId, newQueryModel);
    }

    #endregion

    #region 按栏目获取文章总数

    public virtual async Task<int> CountArticlesByCategoryAsync(Guid applicationId, Guid categoryId,
        PublishedArticleQueryModel queryModel)
    {
        // Wraps the single id in an array so both overloads share the relation-based counting
        // path.
        return await CountArticlesByCategoriesAsync(applicationId, new[] { categoryId }, queryModel);
    }

    public virtual async Task<int> CountArticlesByCategoriesAsync(Guid applicationId, IEnumerable<Guid> categoryIds,
        PublishedArticleQueryModel queryModel)
    {
        // Paging and filter fields are auto-mapped from the caller's query, then narrowed to the
        // given category ids and to published relations.
        var articleCategoryRelationQueryModel =
            queryModel.AutoMap<PublishedArticleQueryModel, ArticleObjectRelationQueryModel>();
        articleCategoryRelationQueryModel.ObjectIds = categoryIds;
        articleCategoryRelationQueryModel.IsPublish = true;

        var articleCategoryRelations = (await _articleCategoryRelationService
            .ListAllAsync(applicationId, articleCategoryRelationQueryModel)).ToList();
        if (!articleCategoryRelations.Any())
        {
            // With no relations there are no candidate ids, so the article count is skipped.
            return 0;
        }

        // Distinct because one article can be related to several of the requested categories.
        var articleIds = articleCategoryRelations.Select(x=>x.ArticleId).Distinct();
        var newQueryModel = new ArticleQueryModel
        {
            IsPublish = true,
            PageSize = queryModel.PageSize,
            CurrentPage = queryModel.CurrentPage,
            CategoryCodes = queryModel.CategoryCodes,
            ListId = articleIds
        };

        // The article service counts only published ids from this list, so an id related to a
        // category but unpublished is not counted.
        return await _articleService.GetCountAsync(applicationId, newQueryModel);
    }

    #endregion

    #region GetArticlesAsync

    public virtual async Task<IEnumerable<PortalArticleModel>> GetArticlesAsync(Guid applicationId,
        PublishedArticleQueryModel queryModel)
    {
        // Unlike the paged variant, this query ignores relation-based category filtering.
        var articleQueryModel = new ArticleQueryModel
        {
            IsPublish = true,
            PageSize = queryModel.PageSize,
            CurrentPage = queryModel.CurrentPage,
            CategoryCodes = queryModel.CategoryCodes,
            FullTextSearch = queryModel.FullTextSearch,
            Labels = queryModel.Labels,
            PublishDateFrom = queryModel.PublishDateFrom,
            PublishDateTo = queryModel.PublishDateTo,
            Type = queryModel.Type,
            Types = queryModel.Types
        };
        var datas =
            await _articleService
                .ListAllAsync(applicationId, articleQueryModel);
        // Converted without the getRelations flag used by the other conversions here.
        return await _portalArticleModelFactory.ConvertToPortalArticleModels(applicationId, datas);
    }

    #endregion

    #region GetArticlesPaginationAsync

    public virtual async Task<Pagination<PortalArticleModel>> GetArticlesPaginationAsync(Guid applicationId,
        PublishedArticleQueryModel queryModel)
    {
        // Delegates with getRelations set to false.
        return await GetArticlesPaginationAsync(applicationId, queryModel, false);
    }

    public virtual async Task<int> GetCountArticleByCategoryCode(Guid applicationId, string categoryCode,
        string relationType)
    {
        // Counts relation rows for one category code and relation type; unlike the other relation
        // queries in this class, IsPublish is not set.
        return await _articleCategoryRelationService.GetCountAsync(applicationId,
            new ArticleObjectRelationQueryModel
            {
                ObjectCodes = new List<string>() { categoryCode },
                RelationType = relationType
            });
    }

    public virtual async Task<Pagination<PortalArticleModel>> GetArticlesPaginationAsync(Guid applicationId,
        PublishedArticleQueryModel queryModel, bool getRelations)
    {
        // CategoryCodes is deliberately not copied; category filtering is done below through the
        // relation service and an id list.
        var articleQuery = new ArticleQueryModel()
        {
            PageSize = queryModel.PageSize,
            CurrentPage = queryModel.CurrentPage,
            FullTextSearch = queryModel.FullTextSearch,
            Labels = queryModel.Labels,
            PublishDateFrom = queryModel.PublishDateFrom,
            PublishDateTo = queryModel.PublishDateTo,
            Type = queryModel.Type,
            Filter = queryModel.Filter,
            Types = queryModel.Types,
            ParentId = queryModel.ParentId,
            StatusObj = queryModel.StatusObj,
            MainCategoryId = queryModel.MainCategoryId,
            IsPublish = true,
            Codes = queryModel.Codes,
            MetaDataQueries = queryModel.MetaDataQueries,
            Sort = queryModel.Sort,
            WorkflowStates = queryModel.WorkflowStates
        };
        if (queryModel.CategoryCodes != null && queryModel.CategoryCodes.Any())
        {
            ArticleObjectRelationQueryModel articleCategoryRelationQueryModel =
                new ArticleObjectRelationQueryModel()
                {
                    IsPublish = true,
                    RelationType = queryModel?.RelationType ?? "Article-Category",
                    ObjectCodes = queryModel.CategoryCodes,
                };
            articleCategoryRelationQueryModel.Sort = queryModel.Sort;
            articleCategoryRelationQueryModel.CurrentPage = queryModel.CurrentPage;
            // Sort and paging are applied to the relation query, so the relation service decides
            // which articles belong on the requested page.
            articleCategoryRelationQueryModel.PageSize = queryModel.PageSize;

            var articleCategoryRelationPagination =
                await _articleCategoryRelationService.GetAllAsync(applicationId, articleCategoryRelationQueryModel);
            // Saved because the article query below is not paged by the caller's page, so its own
            // metadata would not describe the category page.
            TmpCurrentPage = articleCategoryRelationPagination.CurrentPage;
            TmpNumberOfRecords = articleCategoryRelationPagination.NumberOfRecords;
            TmpTotalPages = articleCategoryRelationPagination.TotalPages;
            TmpTotalRecords = articleCategoryRelationPagination.TotalRecords;
            
            if (articleCategoryRelationPagination.Content.Any())
            {
                var articleIds = articleCategoryRelationPagination.Content.Select(x => x.ArticleId).Distinct()
                    .ToList();

                articleQuery.ListId = articleIds;
                // The ids come from the relation page, so the search engine path is turned off for
                // this id lookup.
                articleQuery.UseSearchEngine = false;
            }
            else
            {
                // An empty relation page returns an empty result with default metadata and skips
                // the article query.
                return new Pagination<PortalArticleModel>
                {
                    Content = new List<PortalArticleModel>()
                };
            }
        }

        if (queryModel.CategoryCodes != null && queryModel.CategoryCodes.Any())
        {
            // Clears the page number because the id list already holds only one page; e.g. page 3
            // of 10 relations yields 10 ids, and asking the article service for page 3 of those 10
            // would return nothing.
            articleQuery.CurrentPage = null;
        }
        
        var articlePagination =
            await _articleService
                .GetAllAsync(applicationId, articleQuery);

        if (queryModel.CategoryCodes != null && queryModel.CategoryCodes.Any())
        {
            // Replaces the article query's paging metadata with the relation page's, so totals
            // count category relations rather than the ids fetched.
            articlePagination.TotalPages = TmpTotalPages;
            articlePagination.CurrentPage = TmpCurrentPage;
            articlePagination.NumberOfRecords = TmpNumberOfRecords;
            articlePagination.TotalRecords = TmpTotalRecords;
        }

        return await _portalArticleModelFactory.ConvertToPortalArticlePageModels(applicationId, articlePagination,
            getRelations);
    }

    #endregion

    #region GetTopArticlesByCategoryAsync

    public virtual string GetCacheKeyTopArticlesByCategory(Guid applicationId, string categoryCode)
    {
        // Lowercasing the category code makes "News" and "news" share one cache entry.
        return $"TopArticlesByCategory_{applicationId}_{categoryCode.ToLower()}";
    }

    public virtual async Task<IEnumerable<PortalArticleModel>> GetTopArticlesByCategoryAsync(Guid applicationId,
        string categoryCode, string dataSortOrder = "-PublishStartDate")
    {
        // The HtmlCacheSettings:Enabled flag decides whether top articles are read through the
        // cache or queried every time.
        if (_configuration.GetValue<bool>("HtmlCacheSettings:Enabled"))
        {
            var cacheKey = GetCacheKeyTopArticlesByCategory(applicationId, categoryCode);
            return await _cacheService.GetOrCreate<IEnumerable<PortalArticleModel>>(cacheKey,
                async () => await GetTopArticlesNoCacheAsync(applicationId, categoryCode, dataSortOrder),
                int.MaxValue, int.MaxValue);
        }

        return await GetTopArticlesNoCacheAsync(applicationId, categoryCode, dataSortOrder);
    }

    public virtual async Task<IEnumerable<PortalArticleModel>> GetTopArticlesNoCacheAsync(Guid applicationId,
        string categoryCode, string dataSortOrder = "-PublishStartDate")
    {
        // Blank sort falls back to newest first; any other sort gets publish date appended as a
        // tie-breaker, e.g. "+Title" becomes "+Title,-PublishStartDate".
        if (string.IsNullOrWhiteSpace(dataSortOrder))
        {
            dataSortOrder = "-PublishStartDate";
        }

        if (dataSortOrder != "-PublishStartDate")
        {
            dataSortOrder = $"{dataSortOrder},-PublishStartDate";
        }

        // Always asks for the first page of 20 published articles in the category.
        var enumerable = await GetArticlesByCategoryAsync(applicationId, categoryCode.ToLower(),
            new PublishedArticleQueryModel
            {
                CurrentPage = 1, IsPublish = true, PageSize = 20,
                Sort = dataSortOrder
            });
        return enumerable as PortalArticleModel[] ?? enumerable.ToArray();
    }

    #endregion

    #region GetArticlesByCategoryAsync

    public virtual async Task<IEnumerable<PortalArticleModel>> GetArticlesByCategoryAsync(Guid applicationId,
        string categoryCode,
        PublishedArticleQueryModel queryModel)
    {
        // Lowercases the code before querying, matching the lowercased codes used by the
        // top-article path.
        return await GetArticlesByCategoriesAsync(applicationId, new[] { categoryCode.ToLower() }, queryModel);
    }

    public virtual async Task<IEnumerable<PortalArticleModel>> GetArticlesByCategoriesAsync(Guid applicationId,
        IEnumerable<string> categoryCodes,
        PublishedArticleQueryModel queryModel)
    {
        var articleCategoryRelationQueryModel =
            queryModel.AutoMap<PublishedArticleQueryModel, ArticleObjectRelationQueryModel>();
        articleCategoryRelationQueryModel.IsPublish = true;
        articleCategoryRelationQueryModel.ObjectCodes = categoryCodes;
        // The relation query carries the sort, defaulting to newest publish date first, so the
        // relation order is the final display order.
        articleCategoryRelationQueryModel.Sort = queryModel.Sort ?? "-PublishStartDate";
        articleCategoryRelationQueryModel.IsGetPublishStartDate = true;

        var articleCategoryRelationPagination =
            await _articleCategoryRelationService.GetAllAsync(applicationId, articleCategoryRelationQueryModel);
        if (!articleCategoryRelationPagination.Content.Any())
        {
            return Array.Empty<PortalArticleModel>();
        }

        var articleIds = articleCategoryRelationPagination.Content.Select(x => x.ArticleId).Distinct();

        // The article query is neither sorted nor given a page number; it only fetches the ids
        // from this relation page.
        var articleRelatedPagination = await _articleService.GetAllAsync(applicationId,
            new ArticleQueryModel
            {
                ApplicationId = applicationId,
                ListId = articleIds,
                PageSize = queryModel.PageSize ?? articleCategoryRelationQueryModel.PageSize,
            });

        // Restores the relation query's order by sorting each article on its position in the id
        // list, e.g. ids [B, A] put article B first.
        articleRelatedPagination.Content = articleRelatedPagination.Content.OrderBy(x => articleIds.ToList().IndexOf(x.Id))
            .ToList();
        // Passes true so every article in the list is converted with its relations.
        return await _portalArticleModelFactory.ConvertToPortalArticleModels(applicationId,
            articleRelatedPagination.Content, true);
    }

    #endregion

    /// <summary>
    /// Maps the caller's sort to a sort expression: blank gives "-Sort", "-SortOrder" or
    /// "+SortOrder" keep their sign and become "-Order" or "+Order", and anything else is passed
    /// through FormatSortInput.
    /// </summary>
    protected virtual string BuildSortExpression(PublishedArticleQueryModel queryModel)
    {
        if (string.IsNullOrWhiteSpace(queryModel.Sort))
        {
            return "-Sort";
        }

        if (queryModel.Sort == "-SortOrder" || queryModel.Sort == "+SortOrder")
        {
            return queryModel.Sort[0] + "Order";
        }

        return queryModel.Sort.FormatSortInput();
    }
}
