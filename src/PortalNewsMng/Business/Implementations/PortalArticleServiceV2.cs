/*
 * Pages published articles for the portal, and for a small fixed set of category codes takes the
 * page from article–category relation rows instead of the article search. On that path the
 * relation page picks the article ids and the paging figures. The article service then loads just
 * those ids, and the result gets the relation page's figures back and is reordered to match the
 * relation order. Inherited Tmp* members carry those figures from the first step to the last
 * within one call.
 */
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.DependencyInjection;
using GALREVAN.Framework.Cache;
using GALREVAN.Framework.Cache.Integrations;
using GALREVAN.Framework.Common;
using GALREVAN.NewsMng.Business;
using GALREVAN.NewsMng.Business.Models;
using GALREVAN.NewsMng.Business.Models.ArticleObjectRelations;
using GALREVAN.NewsMng.Entities;
using GALREVAN.PortalMng.Business;
using GALREVAN.PortalNewsMng.Business.Models;
using GALREVAN.UrlMng.Business;
using GALREVAN.UrlMng.Entities;
using GALREVAN.WidgetMng.Business;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace GALREVAN.PortalNewsMng.Business.Implementations
{
    /// <summary>
    /// Replaces only the three-argument GetArticlesPaginationAsync of PortalArticleService; the
    /// other IPortalArticleService members come from the base class.
    /// </summary>
    public class PortalArticleServiceV2 : PortalArticleService, IPortalArticleService
    {
        private readonly IPortalArticleModelFactory _portalArticleModelFactory;
        private readonly IArticleCategoryRelationService _articleCategoryRelationService;
        private readonly GALREVAN.FileManagementService.Business.INodeService _nodeService;
        private readonly IArticleService _articleService;
        private readonly IArticleModelFactory _articleModelFactory;
        private readonly IModuleContentService _moduleContentService;
        private readonly IModuleDefinitionService _moduleDefinitionService;
        private readonly ICacheService _cacheService;

        /// <summary>
        /// Hands every dependency to PortalArticleService and also keeps its own references, some
        /// of which the override below uses.
        /// </summary>
        public PortalArticleServiceV2(
            IArticleCategoryRelationService articleCategoryRelationService,
            GALREVAN.FileManagementService.Business.INodeService nodeService,
            IArticleModelFactory articleModelFactory,
            IArticleService articleService,
            IModuleContentService moduleContentService,
            IModuleDefinitionService moduleDefinitionService,
            IPortalArticleModelFactory portalArticleModelFactory,
            ICacheService cacheService,
            IConfiguration configuration) : base(articleCategoryRelationService, nodeService, articleModelFactory, articleService, moduleContentService, moduleDefinitionService, portalArticleModelFactory, cacheService, configuration)
        {
            _portalArticleModelFactory = portalArticleModelFactory;
            _articleCategoryRelationService = articleCategoryRelationService;
            _nodeService = nodeService;
            _articleService = articleService;
            _articleModelFactory = articleModelFactory;
            _moduleContentService = moduleContentService;
            _moduleDefinitionService = moduleDefinitionService;
            _cacheService = cacheService;
        }

        public override async Task<Pagination<PortalArticleModel>> GetArticlesPaginationAsync(
            Guid applicationId,
            PublishedArticleQueryModel queryModel,
            bool getRelations)
        {
            // Lowercases the codes in place on the caller's query model so that the case-sensitive
            // Contains checks below match; for example "Most-Read" becomes "most-read".
            if (queryModel.CategoryCodes != null && queryModel.CategoryCodes.Any())
            {
                queryModel.CategoryCodes = queryModel.CategoryCodes.Select(x => x.ToLower()).ToList();
            }

            // Copies the caller's filters into the article query. IsPublish is forced to true, and
            // a null Sort becomes newest publish start first. An empty Sort string passes through
            // here unchanged, while the relation query below treats it as unset.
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
                CategoryCodes = queryModel.CategoryCodes,
                Types = queryModel.Types,
                ParentId = queryModel.ParentId,
                StatusObj = queryModel.StatusObj,
                MainCategoryId = queryModel.MainCategoryId,
                IsPublish = true,

                Codes = queryModel.Codes,
                MetaDataQueries = queryModel.MetaDataQueries,
                Sort = queryModel.Sort ?? "-PublishStartDate",
                IsGetPublishStartDate = false,
                WorkflowStates = queryModel.WorkflowStates,
            };



            var articleIds = new List<Guid>();
            if (queryModel.CategoryCodes != null && queryModel.CategoryCodes.Any())
            {
                // Special path: any code containing one of five fixed fragments makes relation
                // rows, not the article search, decide which articles form the page. The same test
                // repeats twice below and must stay identical to this one, because those later
                // steps assume this branch ran.
                if (queryModel.CategoryCodes.Any(x =>
                  x.Contains("hight-light")
                  || x.Contains("most-read")
                   || x.Contains("dong-chi-tran-binh-an")
                   || x.Contains("dong-chi-le-hoang-son")
                  || x.Contains("dong-chi-vo-thanh-long")
                  ))
                {
                    // Pages the relation rows using the caller's page number and size, filtered by
                    // the lowercased codes and a relation type that defaults to Article-Category.
                    var relationQuery = new ArticleObjectRelationQueryModel()
                    {
                        IsPublish = true,
                        RelationType = queryModel?.RelationType ?? "Article-Category",
                        ObjectCodes = queryModel.CategoryCodes,
                        Sort = !string.IsNullOrEmpty(queryModel.Sort) ? queryModel.Sort : "-PublishStartDate",
                        CurrentPage = queryModel.CurrentPage,
                        PageSize = queryModel.PageSize,
                        IsGetPublishStartDate = true,
                    };
                    var articleCategories = await _articleCategoryRelationService.GetAllAsync(applicationId, relationQuery);
                    // Saves the relation page's figures in inherited members, because the article
                    // page fetched later has its own figures, and those get replaced with these.
                    TmpCurrentPage = articleCategories.CurrentPage;
                    TmpNumberOfRecords = articleCategories.NumberOfRecords;
                    TmpTotalPages = articleCategories.TotalPages;
                    TmpTotalRecords = articleCategories.TotalRecords;
                    if (articleCategories.Content.Any())
                    {
                        // Distinct keeps the first position of each article, so an article related
                        // to two matching categories appears once, where it first shows up.
                        // Swapping the codes for the id list makes the article service filter by
                        // id only.
                        articleIds = articleCategories.Content.Select(x => x.ArticleId).Distinct().ToList();
                        articleQuery.ListId = articleIds;
                        articleQuery.CategoryCodes = null;
                    }
                    else
                    {
                        // No relation rows means no articles for this page, so an empty page is
                        // returned at once, with default paging figures and without calling the
                        // model factory.
                        return new Pagination<PortalArticleModel>()
                        {
                            Content = new List<PortalArticleModel>(),
                        };
                    }
                }
            }

            if (queryModel.CategoryCodes != null && queryModel.CategoryCodes.Any())
            {
                if (queryModel.CategoryCodes.Any(x =>
                  x.Contains("hight-light")
                  || x.Contains("most-read")
                    || x.Contains("dong-chi-tran-binh-an")
                    || x.Contains("dong-chi-le-hoang-son")
                  || x.Contains("dong-chi-vo-thanh-long")
                  ))
                {
                    // The ids already form one page, so the page number is cleared for the article
                    // query rather than asking for, say, page 2 of a list that holds only that
                    // page's ids.
                    articleQuery.CurrentPage = null;

                }
            }

            // On the normal path this search applies the category codes and paging itself, and its
            // figures are returned unchanged.
            var paginationArticleModels = await _articleService.GetAllAsync(applicationId, articleQuery);


            if (queryModel.CategoryCodes != null && queryModel.CategoryCodes.Any())
            {
                if (queryModel.CategoryCodes.Any(x =>
                  x.Contains("hight-light")
                  || x.Contains("most-read")
                    || x.Contains("dong-chi-tran-binh-an")
                    || x.Contains("dong-chi-le-hoang-son")
                  || x.Contains("dong-chi-vo-thanh-long")
                  ))
                {
                    // Puts back the relation page's figures and sorts the loaded articles by their
                    // index in articleIds, since the relation order exists only in that list.
                    paginationArticleModels.TotalPages = TmpTotalPages;
                    paginationArticleModels.CurrentPage = TmpCurrentPage;
                    paginationArticleModels.NumberOfRecords = TmpNumberOfRecords;
                    paginationArticleModels.TotalRecords = TmpTotalRecords;
                    // Sắp xếp lại danh sách theo thứ tự của articleIds
                    paginationArticleModels.Content = paginationArticleModels.Content
                        .OrderBy(x => articleIds.ToList().IndexOf(x.Id))
                        .ToList();
                }
            }
            // getRelations is passed through to the factory, which builds the portal models for
            // the whole page.
            return await _portalArticleModelFactory.ConvertToPortalArticlePageModels(applicationId, paginationArticleModels, getRelations);
        }
    }
}
