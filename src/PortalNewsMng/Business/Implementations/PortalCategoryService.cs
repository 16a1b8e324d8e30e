/*
 * Serves the portal's category reads on top of the category service and the article–category
 * relation repository. Lookups by id and by code pass straight through. The list reads build their
 * own queries that fix the publish flag, and the per-article read takes category ids from relation
 * rows and then loads those categories. Empty results come back as empty collections, except that
 * a null relation page gives null.
 */
using Microsoft.Extensions.Configuration;
using GALREVAN.Framework.Common;
using GALREVAN.NewsMng.Business;
using GALREVAN.NewsMng.Business.Models;
using GALREVAN.NewsMng.Business.Models.ArticleObjectRelations;
using GALREVAN.NewsMng.Business.Models.Requests;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace GALREVAN.PortalNewsMng.Business.Implementations
{
    public class PortalCategoryService : IPortalCategoryService
    {
        /// <summary>
        /// Used only by GetCategoriesByArticleAsync, to read the relation rows between one article
        /// and its categories.
        /// </summary>
        private readonly IArticleCategoryRelationRepository _articleCategoryRelationRepository;
        private readonly ICategoryService _categoryService;

        public PortalCategoryService(
            IArticleCategoryRelationRepository articleCategoryRelationRepository,
            ICategoryService categoryService)
        {
            _articleCategoryRelationRepository = articleCategoryRelationRepository;
            _categoryService = categoryService;
        }

        /// <summary>
        /// Get category
        /// </summary>
        /// <returns></returns>
        public virtual async Task<CategoryResponseModel> FindCategoryAsync(
            Guid applicationId,
            Guid categoryId)
        {
            return await _categoryService.FindAsync(applicationId, categoryId);
        }

        public virtual async Task<CategoryResponseModel> FindCategoryByCodeAsync(
            Guid applicationId,
            string categoryCode)
        {
            return await _categoryService.FindByCodeAsync(applicationId, categoryCode);
        }

        /// <summary>
        /// Get categories
        /// </summary>
        /// <param name="applicationId"></param>
        /// <returns></returns>
        public virtual async Task<Pagination<CategoryResponseModel>> GetPublishedCategoriesAsync(
            Guid applicationId,
            CategoryQueryModel queryModel)
        {
            // The caller's filters are copied into a fresh query, so the caller's object is not
            // changed. Sort defaults to newest created first, an unset publish flag reads only
            // published categories, and the search engine is always used.
            var categoryQuery = new CategoryQueryModel()
            {
                PageSize = queryModel.PageSize,
                CurrentPage = queryModel.CurrentPage,
                ParentId = queryModel.ParentId,
                Type = queryModel.Type,
                Types = queryModel.Types,
                CategoryCodes = queryModel.CategoryCodes,
                Status = queryModel.Status,
                Title = queryModel.Title,
                Sort = !string.IsNullOrEmpty(queryModel.Sort) ? queryModel.Sort : "-CreatedOnDate",
                MetaDataQueries = queryModel.MetaDataQueries,
                IsPublish = queryModel.IsPublish ?? true,
                PublishDateFrom = queryModel.PublishDateFrom,
                PublishDateTo = queryModel.PublishDateTo,
                CreateDateFrom = queryModel.CreateDateFrom,
                CreateDateTo = queryModel?.CreateDateTo,
                FullTextSearch = queryModel.FullTextSearch,
                ListId = queryModel.ListId,
                ListTextSearch = queryModel.ListTextSearch,
                UseSearchEngine = true,
            };

            return await _categoryService.GetAllAsync(applicationId, categoryQuery);
        }



        /// <summary>
        /// Get categories by article
        /// </summary>
        /// <param name="applicationId"></param>
        /// <param name="articleId"></param>
        /// <param name="queryModel"></param>
        /// <returns></returns>
        public virtual async Task<IEnumerable<CategoryResponseModel>> GetCategoriesByArticleAsync(
            Guid applicationId,
            Guid articleId,
            ArticleObjectRelationQueryModel queryModel)
        {
            // Sets IsPublish on the caller's query model itself, so the object changes for the
            // caller too; a null query model throws here.
            queryModel.IsPublish = true;
            var objectRelationPagination = await _articleCategoryRelationRepository.GetCategoriesByArticleAsync(
                applicationId,
                articleId,
                queryModel);


            if (objectRelationPagination == null)
            {
                // A null page from the repository is passed on as null rather than as an empty
                // list, so callers need to handle both.
                return null;
            }

            // TotalRecords counts all matching rows, but ids come only from this page's Content,
            // so when a page size is set, categories beyond this page are not loaded.
            if (objectRelationPagination.TotalRecords > 0)
            {
                // Distinct asks for each category once even if several relation rows point to it,
                // and the result keeps the order that ListByIds gives.
                var categoryIds = objectRelationPagination.Content.Select(x => x.ObjectId).Distinct();
                return await _categoryService.ListByIds(applicationId, categoryIds);
            }

            // Zero matching rows give an empty array, not null.
            return Array.Empty<CategoryResponseModel>();
        }

        /// <summary>
        /// Get sub categories
        /// </summary>
        /// <param name="applicationId"></param>
        /// <param name="categoryId"></param>
        /// <returns></returns>
        public async Task<IEnumerable<CategoryResponseModel>> GetSubCategoryAsync(
            Guid applicationId,
            Guid categoryId)
        {
            // Not virtual, unlike the other members. Asks for up to 999 published children of the
            // category in a single page, sorted by ascending SortOrder, with no page number set.
            var queryModel = new CategoryQueryModel()
            {
                PageSize = 999,
                ParentId = categoryId,
                IsPublish = true,
                Sort = "+SortOrder"
            };

            var pagedModels = await _categoryService.GetAllAsync(applicationId, queryModel);
            // A null page or null Content becomes an empty array, so callers always get a
            // collection.
            return pagedModels?.Content ?? Array.Empty<CategoryResponseModel>();
        }

    }
}
