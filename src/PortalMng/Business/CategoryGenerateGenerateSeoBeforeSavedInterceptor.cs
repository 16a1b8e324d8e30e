/*
 * Adapts the generic SEO-generation before-saved interceptor to category models and passes the
 * category URL generator to the base class.
 */
using GALREVAN.NewsMng.Business;
using GALREVAN.NewsMng.Business.Models;
using GALREVAN.UrlMng.Business;

namespace GALREVAN.PortalMng.Business
{
    public class CategoryGenerateGenerateSeoBeforeSavedInterceptor:
        GenerateSeoEntityBeforeSavedInterceptor<CategoryBaseModel>,
        ICategoryBeforeSavedInterceptor
    {
        public int Order { get; set; } = 9;
        /// <summary>
        /// Overrides the base class's object type with the category value, and the setter lets
        /// callers replace it.
        /// </summary>
        public override string ObjectType { get; set; } = "news-category";

        public CategoryGenerateGenerateSeoBeforeSavedInterceptor(ICategoryUrlGenerator urlGenerator) : base(urlGenerator) { }

    }
}
