/*
 * Declares the category reads the portal needs: by id, by code, a page for a query, the children
 * of one category, and the categories an article is related to. PortalCategoryService implements
 * it on top of the category service and the article–category relation repository.
 */
using Microsoft.Extensions.Configuration;
using GALREVAN.Framework.Common;
using GALREVAN.NewsMng.Business;
using GALREVAN.NewsMng.Business.Models;
using GALREVAN.NewsMng.Business.Models.ArticleObjectRelations;
using GALREVAN.NewsMng.Business.Models.Requests;
using GALREVAN.PortalNewsMng.Business.Models;
using GALREVAN.UrlMng.Business;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace GALREVAN.PortalNewsMng.Business
{
    public interface IPortalCategoryService
    {
        Task<CategoryResponseModel> FindCategoryAsync(
            Guid applicationId,
            Guid categoryId);

        Task<CategoryResponseModel> FindCategoryByCodeAsync(
            Guid applicationId,
            string categoryCode);

        Task<Pagination<CategoryResponseModel>> GetPublishedCategoriesAsync(
            Guid applicationId,
            CategoryQueryModel queryModel);

      

        Task<IEnumerable<CategoryResponseModel>> GetSubCategoryAsync(
            Guid applicationId,
            Guid categoryId);

        /// <summary>
        /// PortalCategoryService sets IsPublish on the passed query model to true, so the caller's
        /// object is changed.
        /// </summary>
        Task<IEnumerable<CategoryResponseModel>> GetCategoriesByArticleAsync(
            Guid applicationId,
            Guid articleId,
            ArticleObjectRelationQueryModel queryModel);
    }
}
