// Stand-in for the platform's GALREVAN.NewsMng interceptor contracts, which the news module calls
// around a save, and for its main-category interceptor.
using GALREVAN.Framework.Common;
using GALREVAN.NewsMng.Business.Interceptors;
using GALREVAN.NewsMng.Business.Models;

namespace GALREVAN.NewsMng.Business.Interceptors
{
    /// <summary>
    /// A step run around the save of an entity; lower Order runs first.
    /// </summary>
    public interface ISavedInterceptor<T>
    {
        int Order { get; }

        Task Intercept(Guid applicationId, T? oldEntity, T updatedEntity, RequestUser actor);
    }
}

namespace GALREVAN.NewsMng.Business
{
    public interface IArticleBeforeSavedInterceptor : ISavedInterceptor<ArticleBaseModel>
    {
    }

    public interface IArticleAfterSavedInterceptor : ISavedInterceptor<ArticleBaseModel>
    {
    }

    public interface ICategoryBeforeSavedInterceptor : ISavedInterceptor<CategoryBaseModel>
    {
    }

    public interface ICategoryAfterSavedInterceptor : ISavedInterceptor<CategoryBaseModel>
    {
    }

    /// <summary>
    /// Gives an article without a main category the category of its first category relation.
    /// </summary>
    public class ArticleMainCategoryBuilderBeforeSavedInterceptor : IArticleBeforeSavedInterceptor
    {
        public int Order { get; set; } = 1;

        public virtual async Task Intercept(Guid applicationId, ArticleBaseModel? oldEntity, ArticleBaseModel updatedEntity, RequestUser actor)
        {
            updatedEntity.MainCategoryId ??= updatedEntity.GetRelatedCategories().FirstOrDefault()?.ObjectId;
        }
    }
}
