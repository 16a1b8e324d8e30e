using GALREVAN.Framework.Common;
using GALREVAN.UrlMng.Business.Builders;

namespace GALREVAN.PortalMng.Business
{
    /// <summary>
    /// Base of the SEO interceptors: before an entity is saved, its SEO address (SeoUri) is
    /// filled through the URL generator.
    /// </summary>
    public abstract class GenerateSeoEntityBeforeSavedInterceptor<T>
    {
        protected IUrlGenerator<T> UrlGenerator { get; }

        /// <summary>
        /// The object type whose addresses the derived interceptor fills.
        /// </summary>
        public virtual string ObjectType { get; set; }

        protected GenerateSeoEntityBeforeSavedInterceptor(IUrlGenerator<T> urlGenerator)
        {
            UrlGenerator = urlGenerator;
        }

        public virtual Task Intercept(Guid applicationId, T? oldEntity, T updatedEntity, RequestUser actor)
        {
            UrlGenerator.GenerateSeoUri(updatedEntity);
            return Task.CompletedTask;
        }
    }
}
