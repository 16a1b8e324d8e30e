/*
 * Declares how the news module's article models become portal article models: one at a time, as a
 * list, or as a page together with its paging data. Each of the three forms has one overload with
 * a getRelations flag and one without it, and the implementing class decides what the shorter
 * overload implies for that flag.
 */
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.DependencyInjection;
using GALREVAN.Framework.Common;
using GALREVAN.NewsMng.Business;
using GALREVAN.NewsMng.Business.Models;
using GALREVAN.NewsMng.Business.Models.ArticleObjectRelations;
using GALREVAN.NewsMng.Business.Models.Requests;
using GALREVAN.NewsMng.Entities;
using GALREVAN.PortalMng.Business;
using GALREVAN.PortalNewsMng.Business.Models;
using GALREVAN.UrlMng.Business;
using GALREVAN.UrlMng.Entities;
using GALREVAN.WidgetMng.Business;
using GALREVAN.WidgetMng.Business.Models.ModuleDefinitions;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace GALREVAN.PortalNewsMng.Business
{
    public interface IPortalArticleModelFactory
    {
        Task<IEnumerable<PortalArticleModel>> ConvertToPortalArticleModels(
            Guid applicationId,
            IEnumerable<ArticleBaseModel> baseArticleModels);

        Task<IEnumerable<PortalArticleModel>> ConvertToPortalArticleModels(
            Guid applicationId,
            IEnumerable<ArticleBaseModel> baseArticleModels,
            bool getRelations);

        Task<Pagination<PortalArticleModel>> ConvertToPortalArticlePageModels(
            Guid applicationId,
                   Pagination<ArticleResponseModel> pagedModels);

        /// <summary>
        /// PortalArticleServiceV2 calls this overload as its last step, passing the page from the
        /// article service along with its own getRelations argument.
        /// </summary>
        Task<Pagination<PortalArticleModel>> ConvertToPortalArticlePageModels(
            Guid applicationId,
            Pagination<ArticleResponseModel> pagedModels,
            bool getRelations);

        Task<PortalArticleModel> ConvertToPortalArticleModel(Guid applicationId, ArticleBaseModel baseArticleModel);

        Task<PortalArticleModel> ConvertToPortalArticleModel(Guid applicationId, ArticleBaseModel baseArticleModel, bool getRelations);
    }

}
