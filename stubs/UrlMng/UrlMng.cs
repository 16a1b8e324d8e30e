// Stand-in for the platform's GALREVAN.UrlMng module: it records the address of each object, and
// gives the URL generator contract and the base after-save URL interceptor.
using System.Collections.Concurrent;
using GALREVAN.Framework.Common;
using GALREVAN.UrlMng.Business.Builders;
using GALREVAN.UrlMng.Entities;

namespace GALREVAN.UrlMng.Entities
{
    public class UrlEntity
    {
        public Guid ApplicationId { get; set; }
        public string ObjectType { get; set; }
        public Guid ObjectId { get; set; }
        public string Url { get; set; }
    }
}

namespace GALREVAN.UrlMng.Business.Builders
{
    /// <summary>
    /// Builds the SEO address of an entity and records it.
    /// </summary>
    public interface IUrlGenerator<T>
    {
        /// <summary>
        /// Sets the entity's SeoUri from its own text and returns it.
        /// </summary>
        string GenerateSeoUri(T entity);

        /// <summary>
        /// Records the entity's address under the object type and the entity's id.
        /// </summary>
        Task GenerateUrl(Guid applicationId, T entity, string objectType, RequestUser actor);
    }
}

namespace GALREVAN.UrlMng.Business
{
    public interface IUrlMngService
    {
        Task SaveUrlAsync(Guid applicationId, string objectType, Guid objectId, string url, RequestUser actor);
    }

    /// <summary>
    /// Keeps the latest address of each object, by object type and id.
    /// </summary>
    public class UrlMngService : IUrlMngService
    {
        public ConcurrentDictionary<(string ObjectType, Guid ObjectId), UrlEntity> Urls { get; } = new ConcurrentDictionary<(string ObjectType, Guid ObjectId), UrlEntity>();

        public virtual async Task SaveUrlAsync(Guid applicationId, string objectType, Guid objectId, string url, RequestUser actor)
        {
            Urls[(objectType, objectId)] = new UrlEntity { ApplicationId = applicationId, ObjectType = objectType, ObjectId = objectId, Url = url };
        }
    }

    /// <summary>
    /// After-save interceptor that records the saved entity's address through its URL generator.
    /// </summary>
    public abstract class BaseUrlInterceptor<T>
    {
        public IUrlGenerator<T> UrlGenerator { get; }
        public IUrlMngService UrlMngService { get; }
        public string ObjectType { get; set; }

        protected BaseUrlInterceptor(IUrlGenerator<T> urlGenerator, IUrlMngService urlMngService)
        {
            UrlGenerator = urlGenerator;
            UrlMngService = urlMngService;
        }

        public virtual async Task Intercept(Guid applicationId, T? oldEntity, T updatedEntity, RequestUser actor)
        {
            await UrlGenerator.GenerateUrl(applicationId, updatedEntity, ObjectType, actor);
        }
    }
}
