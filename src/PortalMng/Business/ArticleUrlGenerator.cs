/*
 * Derives an article's SEO address from its title and hands it to the URL service under the given
 * object type.
 */
using GALREVAN.Framework.Common;
using GALREVAN.NewsMng.Business.Models;
using GALREVAN.UrlMng.Business;

namespace GALREVAN.PortalMng.Business
{
    /// <summary>
    /// Makes an article's SEO address from its title and records it with the URL service.
    /// </summary>
    public class ArticleUrlGenerator : IArticleUrlGenerator
    {
        private readonly IUrlMngService _urlMngService;

        public ArticleUrlGenerator(IUrlMngService urlMngService)
        {
            _urlMngService = urlMngService;
        }

        public virtual string GenerateSeoUri(ArticleBaseModel entity)
        {
            // Sets SeoUri on the entity and also returns it; "Thời tiết cuối tuần" gives
            // "thoi-tiet-cuoi-tuan".
            return entity.SeoUri = SeoUriBuilder.FromText(entity.Title);
        }

        public virtual async Task GenerateUrl(Guid applicationId, ArticleBaseModel entity, string objectType, RequestUser actor)
        {
            // The address is rebuilt from the current title before it is saved, so the recorded
            // address and the entity's SeoUri always agree.
            await _urlMngService.SaveUrlAsync(applicationId, objectType, entity.Id, GenerateSeoUri(entity), actor);
        }
    }
}
