using GALREVAN.NewsMng.Business.Models;
using GALREVAN.UrlMng.Business.Builders;

namespace GALREVAN.PortalMng.Business
{
    /// <summary>
    /// Builds and records the SEO addresses of articles.
    /// </summary>
    public interface IArticleUrlGenerator : IUrlGenerator<ArticleBaseModel>
    {
    }
}
