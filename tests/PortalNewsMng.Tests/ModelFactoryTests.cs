/*
 * Tests how portal article models are built. A theory maps each content type to its icon class,
 * and one fact converts a paged article response into portal models. The conversion looks up each
 * article's main category through the fixture, so the category is saved inactive first to check
 * what happens when the lookup rejects it.
 */
using GALREVAN.Framework.Common;
using GALREVAN.NewsMng.Business.Models;
using GALREVAN.Portal.Common.Enums.Articles;
using GALREVAN.PortalNewsMng.Business;
using GALREVAN.PortalNewsMng.Business.Extensions;
using GALREVAN.PortalNewsMng.Business.Models;
using Xunit;

namespace PortalNewsMng.Tests
{
    public class ModelFactoryTests
    {
        /// <summary>
        /// Each listed content type has its icon class, and any other type the file icon.
        /// </summary>
        [Theory]
        [InlineData(ArticleContentType.Text, "fa-solid fa-newspaper")]
        [InlineData(ArticleContentType.Event, "fa-solid fa-calendar-days")]
        [InlineData(ArticleContentType.Audio, "fa-solid fa-headphones")]
        [InlineData(ArticleContentType.Gallery, "fa-solid fa-image")]
        [InlineData(ArticleContentType.LinkVideo, "fa-solid fa-play")]
        [InlineData((ArticleContentType)99, "fa-solid fa-file")]
        public void BuildArticleContentTypeIconClass_MapsContentType(ArticleContentType type, string iconClass)
        {
            // The cast value 99 stands for any content type that is not listed, which falls back
            // to the file icon.
            Assert.Equal(iconClass, new PortalArticleModel { ContentTypeObj = type }.BuildArticleContentTypeIconClass());
        }

        /// <summary>
        /// A page keeps its numbers and converts its content; an article whose main category
        /// is inactive gets no main category and empty breadcrumbs.
        /// </summary>
        [Fact]
        public async Task ConvertToPortalArticlePageModels_KeepsNumbersAndConvertsContent()
        {
            using var portal = new TestPortal();
            var inactive = portal.Category("cu");
            inactive.IsActive = false;
            // Saved again after being deactivated, so the factory's lookup finds the category
            // inactive. It leaves MainCategory null and gives empty breadcrumbs instead of
            // failing.
            portal.News.SaveCategory(inactive);
            // TotalRecords 5 with only one content item shows that the page numbers are copied
            // over, not recalculated from Content.
            var source = new Pagination<ArticleResponseModel>
            {
                PageSize = 1, CurrentPage = 2, TotalPages = 5, TotalRecords = 5, NumberOfRecords = 1,
                Content = new[] { new ArticleResponseModel { Title = "a", MainCategoryId = inactive.Id } }
            };

            var page = await portal.Get<IPortalArticleModelFactory>().ConvertToPortalArticlePageModels(portal.ApplicationId, source);

            Assert.Equal((1, 2, 5, 5, 1), (page.PageSize, page.CurrentPage, page.TotalPages, page.TotalRecords, page.NumberOfRecords));
            var article = Assert.Single(page.Content);
            // No content type is set, yet the result is the newspaper icon, which the theory above
            // ties to Text.
            Assert.Equal(("a", "fa-solid fa-newspaper"), (article.Title, article.ArticleContentTypeIconClass));
            Assert.Null(article.MainCategory);
            Assert.Empty(article.CategoryBreadcrumbs);
        }
    }
}
