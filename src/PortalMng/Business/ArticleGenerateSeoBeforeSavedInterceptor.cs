/*
 * Adapts the generic SEO before-saved interceptor to articles. It fixes the object type to
 * "news-article" and passes the base class the article URL generator it receives through
 * dependency injection.
 */
using GALREVAN.NewsMng.Business.Interceptors;
using GALREVAN.NewsMng.Business.Models;
using GALREVAN.PortalMng.Business;
using GALREVAN.PortalNewsMng.Business.Models;
using GALREVAN.UrlMng.Business.Builders;

namespace GALREVAN.PortalMng.Business
{
    public class ArticleGenerateSeoBeforeSavedInterceptor : GenerateSeoEntityBeforeSavedInterceptor<ArticleBaseModel>, GALREVAN.NewsMng.Business.IArticleBeforeSavedInterceptor
    {
        public int Order { get; set; } = 9;
        public override string ObjectType { get; set; } = "news-article";

        public ArticleGenerateSeoBeforeSavedInterceptor(IArticleUrlGenerator urlGenerator) : base(urlGenerator)
        {
        }
    }
}
