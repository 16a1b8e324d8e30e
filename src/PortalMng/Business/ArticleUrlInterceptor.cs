/*
 * Queues URL generation for a saved article as a Hangfire background job rather than doing it
 * inline, using the article URL generator and the "news-article" object type.
 */
using Hangfire;
using Microsoft.Extensions.DependencyInjection;
using GALREVAN.Framework.Common;
using GALREVAN.NewsMng.Business;
using GALREVAN.NewsMng.Business.Models;
using GALREVAN.UrlMng.Business;
using GALREVAN.UrlMng.Business.Builders;
using System;
using System.Threading.Tasks;

namespace GALREVAN.PortalMng.Business
{
    public class ArticleUrlInterceptor : BaseUrlInterceptor<ArticleBaseModel>, IArticleAfterSavedInterceptor
    {
        public int Order { get; set; } = 29;


        public ArticleUrlInterceptor(IUrlGenerator<ArticleBaseModel> urlGenerator, IUrlMngService urlMngService) : base(urlGenerator, urlMngService)
        {
            ObjectType = "news-article";
        }

        public override async Task Intercept(Guid applicationId, ArticleBaseModel? oldEntity, ArticleBaseModel updatedEntity, RequestUser actor)
        {
           // Hangfire serializes the arguments into the job, so the job gets the entity as it is
           // now. The method returns once the job is queued, not once the URLs exist.
           BackgroundJob.Enqueue(() => UrlGenerator.GenerateUrl(applicationId, updatedEntity, ObjectType, actor));
        }
    }

}
