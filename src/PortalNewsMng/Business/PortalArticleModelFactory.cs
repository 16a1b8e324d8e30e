/*
 * Builds portal article view models from base article models, one at a time, as lists or as pages.
 * Each article is auto-mapped and given an icon class. When it has a main category, it also gets a
 * breadcrumb trail of that category and its active parent, looked up through the category service.
 * When relations are requested, the article's category relations are loaded, written back onto the
 * input model and split into video, media file, related article, event and category link lists.
 * The list and page overloads all funnel into the single-article conversion, one article at a
 * time.
 */
using GALREVAN.Framework.Common;
using GALREVAN.NewsMng.Business;
using GALREVAN.NewsMng.Business.Models;
using GALREVAN.PortalNewsMng.Business.Extensions;
using GALREVAN.PortalNewsMng.Business.Models;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace GALREVAN.PortalNewsMng.Business
{
    public class PortalArticleModelFactory : IPortalArticleModelFactory
    {
        private readonly ICategoryService _categoryService;
        private readonly IArticleCategoryRelationService _articleCategoryRelationService;

        public PortalArticleModelFactory(ICategoryService categoryService, IArticleCategoryRelationService articleCategoryRelationService)
        {
            _categoryService = categoryService;
            _articleCategoryRelationService = articleCategoryRelationService;
        }
        /// <summary>
        /// Overloads without getRelations pass false, so they do only the mapping and the category
        /// breadcrumbs.
        /// </summary>
        public virtual async Task<IEnumerable<PortalArticleModel>> ConvertToPortalArticleModels(Guid applicationId, IEnumerable<ArticleBaseModel> baseArticleModels)
        {
            return await ConvertToPortalArticleModels(applicationId, baseArticleModels, false);

        }
        /// <summary>
        /// Converts in input order and awaits each article before starting the next, so lookups run
        /// one after another. A null or empty input yields an empty list rather than null.
        /// </summary>
        public virtual async Task<IEnumerable<PortalArticleModel>> ConvertToPortalArticleModels(Guid applicationId, IEnumerable<ArticleBaseModel> baseArticleModels, bool getRelations)
        {
            var res = new List<PortalArticleModel>();
            if (baseArticleModels != null && baseArticleModels.Any())
            {
                foreach (var m in baseArticleModels)
                {
                    res.Add(await ConvertToPortalArticleModel(applicationId, m, getRelations));
                }

            }
            return res;

        }

        public virtual async Task<Pagination<PortalArticleModel>> ConvertToPortalArticlePageModels(Guid applicationId, Pagination<ArticleResponseModel> pagedModels)
        {
            return await ConvertToPortalArticlePageModels(applicationId, pagedModels, false);
        }
        /// <summary>
        /// Paging metadata is copied unchanged and only Content is converted, so counts such as
        /// TotalRecords still describe the source page.
        /// </summary>
        public virtual async Task<Pagination<PortalArticleModel>> ConvertToPortalArticlePageModels(Guid applicationId, Pagination<ArticleResponseModel> pagedModels, bool getRelations)
        {
            var res = new Pagination<PortalArticleModel>
            {
                PageSize = pagedModels.PageSize,
                CurrentPage = pagedModels.CurrentPage,
                TotalPages = pagedModels.TotalPages,
                TotalRecords = pagedModels.TotalRecords,
                NumberOfRecords = pagedModels.NumberOfRecords
            };

            res.Content = await ConvertToPortalArticleModels(applicationId, pagedModels.Content, getRelations);



            return res;

        }


        public virtual async Task<PortalArticleModel> ConvertToPortalArticleModel(Guid applicationId, ArticleBaseModel baseArticleModel)
        {
            return await ConvertToPortalArticleModel(applicationId, baseArticleModel, false);
        }
        /// <summary>
        /// Each article costs up to two category lookups, plus one relation query when getRelations
        /// is true.
        /// </summary>
        public virtual async Task<PortalArticleModel> ConvertToPortalArticleModel(Guid applicationId, ArticleBaseModel baseArticleModel, bool getRelations)
        {
            var res = baseArticleModel.AutoMap<ArticleBaseModel, PortalArticleModel>();
            // Runs after mapping, so it works from the copied fields.
            res.ArticleContentTypeIconClass = res.BuildArticleContentTypeIconClass();
            // Without a main category id, MainCategory and CategoryBreadcrumbs keep whatever the
            // mapping produced.
            if (baseArticleModel.MainCategoryId != null)
            {
                var breadcrumbs = new List<PortalCategoryBreadcrumbModel>();
                var category = await _categoryService.FindAsync(applicationId, baseArticleModel.MainCategoryId.Value);

                // A missing or inactive main category leaves MainCategory unset and the breadcrumb
                // list empty, and its parent is then not looked up.
                if (category != null && category.IsActive)
                {
                    var catLinkModel = ConvertCategoryToCategoryLinkModel(category);
                    res.MainCategory = catLinkModel;
                    var mainCategoryBreadcrumb = catLinkModel.AutoMap<PortalArticleMainCategoryLinkModel, PortalCategoryBreadcrumbModel>();
                    // The sum is nullable: an order of 5 gives 100005, while a null order gives
                    // null and then 0. The large offset ranks the main category above its parent,
                    // whose Order stays 0.
                    mainCategoryBreadcrumb.Order = (100000 + category.Order).GetValueOrDefault();
                    breadcrumbs.Add(mainCategoryBreadcrumb);
                    if (category.ParentId != null)
                    {
                        // Only one parent level is fetched, so grandparents never appear in the
                        // breadcrumbs.
                        var parentCategory = await _categoryService.FindAsync(applicationId, category.ParentId.Value);
                        if (parentCategory != null && parentCategory.IsActive)
                        {
                            var parentCategoryBreadcrumb = ConvertCategoryToCategoryLinkModel(parentCategory).AutoMap<PortalArticleMainCategoryLinkModel, PortalCategoryBreadcrumbModel>();
                            breadcrumbs.Add(parentCategoryBreadcrumb);
                        }
                    }

                }

                // Descending order puts the main category first and its parent second. When both
                // are 0, the stable sort keeps insertion order, which gives the same result.
                res.CategoryBreadcrumbs = breadcrumbs.OrderByDescending(x => x.Order).ToList();
            }
            // When this is false, the relation lists stay as the mapping left them.
            if (getRelations)
            {

                var articleCatRelations = await _articleCategoryRelationService.GetByArticleAsync(applicationId, baseArticleModel.Id);
                // Overwrites ObjectRelations on the caller's model, which stays changed after this
                // method returns. The Get calls below run after this assignment, on the same
                // model.
                baseArticleModel.ObjectRelations = articleCatRelations.ToList().AutoMap<GALREVAN.NewsMng.Entities.ArticleCategoryRelationEntity, ArticleObjectRelation>();
                var videoModels = baseArticleModel.GetVideoLinks();
                res.VideoLinks = ConvertToVideoLinkModel(videoModels);
                var fileModels = baseArticleModel.GetRelatedMediaFiles();
                res.MediaFiles = ConvertToMediaFilesModel(fileModels);
                var relatedArticles = baseArticleModel.GetRelatedArticles();
                res.RelatedArticles = ConvertToRelatedArticleLinksModel(relatedArticles);
                var events = baseArticleModel.GetRelatedEvents();
                res.Events = ConvertToPortalArticleEventModel(events);
                var categories = baseArticleModel.GetRelatedCategories();
                res.Categories = ConvertToPortalArticleCategoriesModel(categories);
            }

            return res;


        }

        /// <summary>
        /// Each converter drops relations without a RelatedObj2 and copies its id, content as Url,
        /// code and name into a link of the target type.
        /// </summary>
        List<PortalArticleEventModel> ConvertToPortalArticleEventModel(IEnumerable<ArticleObjectRelation> relations)
        {
            return relations.Where(x => x.RelatedObj2 != null).Select(x => new PortalArticleEventModel
            {
                Id = x.RelatedObj2.ObjectId,
                Url = x.RelatedObj2.ObjectContent,
                Code = x.RelatedObj2.ObjectCode,
                Name = x.RelatedObj2.ObjectName
            }).ToList();
        }
        List<PortalArticleCategoryModel> ConvertToPortalArticleCategoriesModel(IEnumerable<ArticleObjectRelation> relations)
        {
            return relations.Where(x => x.RelatedObj2 != null).Select(x => new PortalArticleCategoryModel
            {
                Id = x.RelatedObj2.ObjectId,
                Url = x.RelatedObj2.ObjectContent,
                Code = x.RelatedObj2.ObjectCode,
                Name = x.RelatedObj2.ObjectName
            }).ToList();
        }
        /// <summary>
        /// Unlike the other converters, this one takes Url from ObjectCode and leaves Code unset.
        /// </summary>
        List<RelatedArticleLinkModel> ConvertToRelatedArticleLinksModel(IEnumerable<ArticleObjectRelation> relations)
        {
            return relations.Where(x => x.RelatedObj2 != null).Select(x => new RelatedArticleLinkModel
            {
                Id = x.RelatedObj2.ObjectId,
                Url = x.RelatedObj2.ObjectCode,
                Name = x.RelatedObj2.ObjectName
            }).ToList();
        }
        List<PortalArticleVideoLinkModel> ConvertToVideoLinkModel(IEnumerable<ArticleObjectRelation> relations)
        {
            return relations.Where(x => x.RelatedObj2 != null).Select(x => new PortalArticleVideoLinkModel
            {
                Id = x.RelatedObj2.ObjectId,
                Url = x.RelatedObj2.ObjectContent,
                Code = x.RelatedObj2.ObjectCode,
                Name = x.RelatedObj2.ObjectName
            }).ToList();
        }
        List<PortalArticleMediaFileModel> ConvertToMediaFilesModel(IEnumerable<ArticleObjectRelation> relations)
        {
            return relations.Where(x => x.RelatedObj2 != null).Select(x => new PortalArticleMediaFileModel
            {
                Id = x.RelatedObj2.ObjectId,
                Url = x.RelatedObj2.ObjectContent,
                Code = x.RelatedObj2.ObjectCode,
                Name = x.RelatedObj2.ObjectName
            }).ToList();
        }
        /// <summary>
        /// Uses the display name when it is non-empty and the plain name otherwise. The id becomes
        /// a string and SeoUri becomes the link URL.
        /// </summary>
        PortalArticleMainCategoryLinkModel ConvertCategoryToCategoryLinkModel(CategoryResponseModel categoryModel)
        {
            return new PortalArticleMainCategoryLinkModel
            {
                Id = categoryModel.Id.ToString(),
                Name = !string.IsNullOrEmpty(categoryModel.DisplayName) ? categoryModel.DisplayName : categoryModel.Name,
                Code = categoryModel.Code,
                Url = categoryModel.SeoUri
            };
        }
    }
}
