/*
 * Turns an article's content type into the pair of Font Awesome classes for its icon, as an
 * extension method that views can call on a PortalArticleModel.
 */
using GALREVAN.Portal.Common.Enums.Articles;
using GALREVAN.PortalNewsMng.Business.Models;

namespace GALREVAN.PortalNewsMng.Business.Extensions
{
    public static class PortalArticleModelExtensions
    {
        public static string BuildArticleContentTypeIconClass(
            this PortalArticleModel model)
        {
            switch (model.ContentTypeObj)
            {
                case ArticleContentType.Text:
                    return "fa-solid fa-newspaper";

                case ArticleContentType.Event:
                    return "fa-solid fa-calendar-days";

            
                case ArticleContentType.Audio:
                    return "fa-solid fa-headphones";

                case ArticleContentType.Gallery:
                    return "fa-solid fa-image";

                case ArticleContentType.LinkVideo:
                    return "fa-solid fa-play";

                // Any content type without a case of its own gets the generic file icon, so a
                // non-null model always yields a non-empty class string.
                default:
                    return "fa-solid fa-file";
            }
        }
    }
}
