/*
 * Derives a category's SEO address from its name and hands it to the URL service under the given
 * object type.
 */
using GALREVAN.Framework.Common;
using GALREVAN.NewsMng.Business.Models;
using GALREVAN.UrlMng.Business;

namespace GALREVAN.PortalMng.Business
{
    /// <summary>
    /// Makes a category's SEO address from its name and records it with the URL service.
    /// </summary>
    public class CategoryUrlGenerator : ICategoryUrlGenerator
    {
        private readonly IUrlMngService _urlMngService;

        public CategoryUrlGenerator(IUrlMngService urlMngService)
        {
            _urlMngService = urlMngService;
        }

        public virtual string GenerateSeoUri(CategoryBaseModel entity)
        {
            // Builds from Name, not DisplayName, and writes the result onto the entity; "Thời sự"
            // gives "thoi-su".
            return entity.SeoUri = SeoUriBuilder.FromText(entity.Name);
        }

        public virtual async Task GenerateUrl(Guid applicationId, CategoryBaseModel entity, string objectType, RequestUser actor)
        {
            // Regenerates SeoUri first, so a renamed category records its new address.
            await _urlMngService.SaveUrlAsync(applicationId, objectType, entity.Id, GenerateSeoUri(entity), actor);
        }
    }
}
