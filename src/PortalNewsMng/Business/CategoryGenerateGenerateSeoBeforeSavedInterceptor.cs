/*
 * Adapts the generic SEO before-saved interceptor to categories. It fixes the object type to
 * "news-category" and passes the category URL generator to the base class, mirroring the article
 * version down to its Order of 9.
 */
using GALREVAN.NewsMng.Business.Interceptors;
using GALREVAN.NewsMng.Business.Models;
using GALREVAN.PortalMng.Business;
using GALREVAN.PortalNewsMng.Business.Models;
using GALREVAN.UrlMng.Business.Builders;

namespace GALREVAN.PortalNewsMng.Business
{
    public class CategoryGenerateGenerateSeoBeforeSavedInterceptor : GenerateSeoEntityBeforeSavedInterceptor<CategoryBaseModel>, GALREVAN.NewsMng.Business.ICategoryBeforeSavedInterceptor
    {
        public int Order { get; set; } = 9;
        public override string ObjectType { get; set; } = "news-category";

        public CategoryGenerateGenerateSeoBeforeSavedInterceptor(ICategoryUrlGenerator urlGenerator) : base(urlGenerator)
        {
        }
    }
}
