using GALREVAN.NewsMng.Business.Models;
using Xunit;

namespace PortalNewsMng.Tests
{
    public class SaveTests
    {
        /// <summary>
        /// Before an article is saved, its main category comes from its category relation
        /// and its SEO address from its title.
        /// </summary>
        [Fact]
        public async Task SaveArticle_FillsMainCategoryAndSeoUri()
        {
            using var portal = new TestPortal();
            var categoryId = Guid.NewGuid();
            var article = new ArticleBaseModel
            {
                Id = Guid.NewGuid(), Title = "Đồng chí Trần Bình An thăm Hà Nội",
                ObjectRelations = { TestPortal.Relation("Article-Category", categoryId, "thoi-su") }
            };

            await portal.SaveArticleAsync(article);

            var stored = Assert.Single(portal.News.Articles);
            Assert.Equal(categoryId, stored.MainCategoryId);
            Assert.Equal("dong-chi-tran-binh-an-tham-ha-noi", stored.SeoUri);
        }

        /// <summary>
        /// Before a category is saved its SEO address comes from its name; after, that
        /// address is recorded under news-category before the save returns.
        /// </summary>
        [Fact]
        public async Task SaveCategory_FillsSeoUriAndRecordsAddress()
        {
            using var portal = new TestPortal();
            var category = new CategoryBaseModel { Id = Guid.NewGuid(), Name = "Thời sự Đà Nẵng" };

            await portal.SaveCategoryAsync(category);

            Assert.Equal("thoi-su-da-nang", Assert.Single(portal.News.Categories).SeoUri);
            Assert.Equal("thoi-su-da-nang", portal.Urls.Urls[("news-category", category.Id)].Url);
        }

        /// <summary>
        /// After an article is saved, a Hangfire job records its address under news-article.
        /// </summary>
        [Fact]
        public async Task SaveArticle_RecordsAddressThroughHangfireJob()
        {
            using var portal = new TestPortal();
            var article = new ArticleBaseModel { Id = Guid.NewGuid(), Title = "Tin mới" };

            await portal.SaveArticleAsync(article);

            for (var i = 0; i < 100 && !portal.Urls.Urls.ContainsKey(("news-article", article.Id)); i++)
            {
                await Task.Delay(100);
            }
            Assert.Equal("tin-moi", portal.Urls.Urls[("news-article", article.Id)].Url);
        }
    }
}
