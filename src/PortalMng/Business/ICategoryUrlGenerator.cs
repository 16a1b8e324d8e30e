using GALREVAN.NewsMng.Business.Models;
using GALREVAN.UrlMng.Business.Builders;

namespace GALREVAN.PortalMng.Business
{
    /// <summary>
    /// Builds and records the SEO addresses of categories.
    /// </summary>
    public interface ICategoryUrlGenerator : IUrlGenerator<CategoryBaseModel>
    {
    }
}
