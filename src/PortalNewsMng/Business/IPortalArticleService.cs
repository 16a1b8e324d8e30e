/*
 * Declares the portal's article reads: one article by id, counts, lists and pages filtered by a
 * PublishedArticleQueryModel, and lists by one category code or several. Several reads come in
 * pairs, where one overload adds a getRelations flag. PortalArticleServiceV2 implements it by
 * deriving from PortalArticleService and overriding only the paged query that takes getRelations.
 */
using Microsoft.Extensions.Configuration;
using GALREVAN.Framework.Cache;
using GALREVAN.Framework.Common;
using GALREVAN.NewsMng.Business;
using GALREVAN.NewsMng.Business.Models;
using GALREVAN.NewsMng.Business.Models.ArticleObjectRelations;
using GALREVAN.PortalNewsMng.Business.Models;
using GALREVAN.UrlMng.Business;
using GALREVAN.UrlMng.Entities;
using GALREVAN.WidgetMng.Business;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace GALREVAN.PortalNewsMng.Business
{
    public interface IPortalArticleService
    {
        /// <summary>
        /// Both FindPortalArticleAsync overloads take purgeCache last, and the shorter one leaves
        /// out getRelations rather than purgeCache.
        /// </summary>
        Task<PortalArticleModel> FindPortalArticleAsync(
            Guid applicationId,
            Guid articleId,
            bool purgeCache);

        Task<PortalArticleModel> FindPortalArticleAsync(
            Guid applicationId,
            Guid articleId,
            bool getRelations,
            bool purgeCache);

        /// <summary>
        /// There are three count variants: across the query alone, within one category id, or
        /// within several category ids, each still filtered by the same query model.
        /// </summary>
        Task<int> CountArticlesAsync(
            Guid applicationId,
            PublishedArticleQueryModel queryModel);

        Task<int> CountArticlesByCategoryAsync(
            Guid applicationId,
            Guid categoryId,
            PublishedArticleQueryModel queryModel);

        Task<int> CountArticlesByCategoriesAsync(
            Guid applicationId,
            IEnumerable<Guid> categoryIds,
            PublishedArticleQueryModel queryModel);

        Task<IEnumerable<PortalArticleModel>> GetArticlesAsync(
            Guid applicationId,
            PublishedArticleQueryModel queryModel);

        Task<Pagination<PortalArticleModel>> GetArticlesPaginationAsync(
            Guid applicationId,
            PublishedArticleQueryModel queryModel);

        Task<Pagination<PortalArticleModel>> GetArticlesPaginationAsync(
            Guid applicationId,
            PublishedArticleQueryModel queryModel,
            bool getRelations);

        /// <summary>
        /// Synchronous, unlike the other members, and returns a string key for the given
        /// application and category code rather than articles.
        /// </summary>
        string GetCacheKeyTopArticlesByCategory(
            Guid applicationId,
            string categoryCode);

        /// <summary>
        /// The default sort string uses the same leading-minus form as the other queries here,
        /// where it means newest publish start date first.
        /// </summary>
        Task<IEnumerable<PortalArticleModel>> GetTopArticlesByCategoryAsync(
            Guid applicationId,
            string categoryCode,
            string dataSortOrder = "-PublishStartDate");

        Task<IEnumerable<PortalArticleModel>> GetArticlesByCategoryAsync(
            Guid applicationId,
            string categoryCode,
            PublishedArticleQueryModel queryModel);

        Task<IEnumerable<PortalArticleModel>> GetArticlesByCategoriesAsync(
            Guid applicationId,
            IEnumerable<string> categoryCodes,
            PublishedArticleQueryModel queryModel);

        Task<int> GetCountArticleByCategoryCode(
            Guid applicationId,
            string categoryCode, string relationType);
    }
}
