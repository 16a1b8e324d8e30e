/*
 * Connects categories to the shared after-saved URL handling by supplying the category URL
 * generator and setting the object type to "news-category". Unlike the article interceptor, it
 * does not override Intercept, so the base class's handling applies.
 */
using Hangfire;
using Microsoft.Extensions.DependencyInjection;
using GALREVAN.Framework.Common;
using GALREVAN.NewsMng.Business;
using GALREVAN.NewsMng.Business.Models;
using GALREVAN.UrlMng.Business;
using GALREVAN.UrlMng.Business.Builders;

namespace GALREVAN.PortalMng.Business
{
    public class CategoryUrlInterceptor : BaseUrlInterceptor<CategoryBaseModel>, ICategoryAfterSavedInterceptor
    {
        public int Order { get; set; } = 29;


        public CategoryUrlInterceptor(IUrlGenerator<CategoryBaseModel> urlGenerator, IUrlMngService urlMngService) : base(urlGenerator, urlMngService)
        {
            ObjectType = "news-category";
        }
    }

}
