/*
 * Tests the portal article read service against a TestPortal fixture. Each test first writes
 * categories, articles and widget rows through the fixture's News and Widgets stores. It then
 * reads them back through IPortalArticleService, which is resolved from the fixture. xUnit builds
 * a new instance for each test, so every test gets its own fixture with a parent category and a
 * child category under it, and Dispose releases that fixture. The caching theory builds a second
 * fixture of its own, because turning caching on or off is a constructor argument.
 */
using GALREVAN.NewsMng.Business.Models;
using GALREVAN.Portal.Common.Enums.Articles;
using GALREVAN.PortalNewsMng.Business;
using GALREVAN.WidgetMng.Business.Models.ModuleDefinitions;
using GALREVAN.WidgetMng.Entities;
using Xunit;

namespace PortalNewsMng.Tests
{
    public class ArticleReadTests : IDisposable
    {
        /// <summary>
        /// Created per test instance and disposed in Dispose, so rows written by one test never
        /// reach another.
        /// </summary>
        private readonly TestPortal _portal = new TestPortal();
        private readonly CategoryBaseModel _parent;
        private readonly CategoryBaseModel _child;

        public ArticleReadTests()
        {
            _parent = _portal.Category("tin-tuc");
            // The child sits under the parent with order 5, which is why the breadcrumbs of an
            // article in the child read thoi-su and then tin-tuc.
            _child = _portal.Category("thoi-su", _parent, order: 5);
        }

        /// <summary>
        /// Resolved on every access instead of being stored, so each call goes through the
        /// fixture's Get.
        /// </summary>
        private IPortalArticleService Articles => _portal.Get<IPortalArticleService>();

        public void Dispose() => _portal.Dispose();

        /// <summary>
        /// Builds the hidden tag that article content embeds. The read service finds module
        /// contents by the id in data-moduleid.
        /// </summary>
        private static string Tag(Guid id) => $"<module-id hidden=\"\" data-moduleid=\"{id}\"></module-id>";

        /// <summary>
        /// Widget modules from the content's tags, the display model, and its relations.
        /// </summary>
        [Fact]
        public async Task FindPortalArticleAsync_GivesModulesDisplayModelAndRelations()
        {
            var definition = new ModuleDefinitionModel { Id = Guid.NewGuid(), Code = "poll" };
            var poll = new ModuleContentEntity { Id = Guid.NewGuid(), ModuleCode = "poll" };
            // This module content is embedded in the article but has no matching definition, so it
            // must not appear in ModulesInfo, and the Assert.Single below depends on that.
            var unknown = new ModuleContentEntity { Id = Guid.NewGuid(), ModuleCode = "no-definition" };
            _portal.Widgets.ModuleDefinitions.Add(definition);
            _portal.Widgets.ModuleContents.AddRange(new[] { poll, unknown });
            var article = new ArticleBaseModel
            {
                Id = Guid.NewGuid(), Title = "A", IsPublish = true, MainCategoryId = _child.Id, ContentTypeObj = ArticleContentType.Gallery,
                ArticleContent = "<p>x</p>" + Tag(poll.Id) + Tag(unknown.Id),
                ObjectRelations =
                {
                    TestPortal.Relation("Article-Category", _child.Id, _child.Code, "/thoi-su"),
                    TestPortal.Relation("Article-Video", Guid.NewGuid(), "v", "https://video/1"),
                    TestPortal.Relation("Article-MediaFile", Guid.NewGuid(), "f", "/files/1.pdf"),
                    TestPortal.Relation("Article-Article", Guid.NewGuid(), "bai-khac", "ignored"),
                    TestPortal.Relation("Article-Event", Guid.NewGuid(), "e", "/events/1")
                }
            };
            _portal.News.SaveArticle(article);

            // With the third argument false, relation lists are not loaded and VideoLinks stays
            // null. The call with true fills videos, media files, related articles, events and
            // categories.
            var plain = await Articles.FindPortalArticleAsync(_portal.ApplicationId, article.Id, false);
            var full = await Articles.FindPortalArticleAsync(_portal.ApplicationId, article.Id, true, false);

            var module = Assert.Single(plain.ModulesInfo);
            // The poll content is matched to its definition through the shared code poll. ModuleId
            // takes the definition's id and Id takes the content's id.
            Assert.Equal((definition.Id, poll.Id), (module.ModuleId, module.Id));
            // A Gallery content type maps to the same image icon that ModelFactoryTests checks.
            Assert.Equal("fa-solid fa-image", plain.ArticleContentTypeIconClass);
            Assert.Equal("/thoi-su", plain.MainCategory.Url);
            Assert.Equal(new[] { "thoi-su", "tin-tuc" }, plain.CategoryBreadcrumbs.Select(x => x.Code));
            Assert.Null(plain.VideoLinks);
            Assert.Equal("https://video/1", Assert.Single(full.VideoLinks).Url);
            Assert.Equal("/files/1.pdf", Assert.Single(full.MediaFiles).Url);
            // A related article's Url comes from the relation code bai-khac, not from the url
            // stored on the relation.
            Assert.Equal("bai-khac", Assert.Single(full.RelatedArticles).Url);
            Assert.Equal("/events/1", Assert.Single(full.Events).Url);
            // Category ids come back as strings, so the Guid is compared through ToString.
            Assert.Equal(_child.Id.ToString(), Assert.Single(full.Categories).Id);
        }

        /// <summary>
        /// Only published articles count, an article in two categories once, and
        /// categories without relations give 0.
        /// </summary>
        [Fact]
        public async Task CountArticles_CountsPublishedArticlesOnce()
        {
            // Article a is in both the parent and the child, so the multi-category count below
            // only stays at 2 if a is counted once.
            _portal.Article("a", 1, _parent, _child);
            _portal.Article("b", 2, _child);
            // The draft is saved again after being unpublished. It is stored, but it must be left
            // out of every count here.
            var draft = _portal.Article("draft", 3, _child);
            draft.IsPublish = false;
            _portal.News.SaveArticle(draft);
            var empty = _portal.Category("empty");
            var query = new PublishedArticleQueryModel();

            // 2 is a plus b; the draft is excluded.
            Assert.Equal(2, await Articles.CountArticlesAsync(_portal.ApplicationId, query));
            Assert.Equal(2, await Articles.CountArticlesByCategoryAsync(_portal.ApplicationId, _child.Id, query));
            Assert.Equal(2, await Articles.CountArticlesByCategoriesAsync(_portal.ApplicationId, new[] { _parent.Id, _child.Id }, query));
            // A category with no related articles gives 0 rather than an error.
            Assert.Equal(0, await Articles.CountArticlesByCategoryAsync(_portal.ApplicationId, empty.Id, query));
        }

        /// <summary>
        /// Only published articles, with the query's filters and paging.
        /// </summary>
        [Fact]
        public async Task GetArticlesAsync_FiltersAndPages()
        {
            _portal.Article("Hà Nội 1", 1, _child);
            _portal.Article("Huế", 2, _child);
            _portal.Article("Hà Nội 2", 3, _parent);
            // Its title also contains the search text, so the paged result only holds up if
            // unpublished articles are filtered out.
            var draft = _portal.Article("Hà Nội nháp", 4, _child);
            draft.IsPublish = false;
            _portal.News.SaveArticle(draft);

            // Only Hà Nội 1 and Hà Nội 2 match and are published. With page size 1, page 2 holds
            // the single row Hà Nội 2.
            var page2 = await Articles.GetArticlesAsync(_portal.ApplicationId,
                new PublishedArticleQueryModel { FullTextSearch = "Hà Nội", PageSize = 1, CurrentPage = 2 });
            // Filtering by the child's code keeps Hà Nội 1 and Huế. Hà Nội 2 belongs only to the
            // parent, and the draft is unpublished.
            var inChild = await Articles.GetArticlesAsync(_portal.ApplicationId,
                new PublishedArticleQueryModel { CategoryCodes = new[] { "thoi-su" } });

            Assert.Equal("Hà Nội 2", Assert.Single(page2).Title);
            Assert.Equal(new[] { "Hà Nội 1", "Huế" }, inChild.Select(x => x.Title));
        }

        /// <summary>
        /// A hight-light code pages by its relations and keeps their order and totals; a
        /// special code without relations gives an empty page; another code filters the articles.
        /// </summary>
        [Fact]
        public async Task GetArticlesPaginationAsync_PagesSpecialCodesByRelations()
        {
            // This category exists, but no relation points at its code, so its page must come back
            // empty.
            _portal.Category("most-read-week");
            foreach (var (title, order) in new[] { ("b", 2), ("c", 3), ("a", 1) })
            {
                // These articles link to hight-light-home only through relations with random
                // object ids, so the page is built from relations. Saving them in the order b, c,
                // a shows that the relation's Order, not the insertion order, decides the
                // sequence.
                var relation = TestPortal.Relation("Article-Category", Guid.NewGuid(), "hight-light-home");
                relation.Order = order;
                _portal.News.SaveArticle(new ArticleBaseModel { Id = Guid.NewGuid(), Title = title, IsPublish = true, ObjectRelations = { relation } });
            }
            _portal.Article("old", 1, _child);
            _portal.Article("new", 2, _child);

            // The mixed-case code still matches. Page 1 of size 2, sorted by +Order, gives a and
            // b, with 3 records over 2 pages.
            var page1 = await Articles.GetArticlesPaginationAsync(_portal.ApplicationId,
                new PublishedArticleQueryModel { CategoryCodes = new[] { "Hight-Light-Home" }, PageSize = 2, CurrentPage = 1, Sort = "+Order" });
            var page2 = await Articles.GetArticlesPaginationAsync(_portal.ApplicationId,
                new PublishedArticleQueryModel { CategoryCodes = new[] { "hight-light-home" }, PageSize = 2, CurrentPage = 2, Sort = "+Order" }, true);
            var noRelations = await Articles.GetArticlesPaginationAsync(_portal.ApplicationId,
                new PublishedArticleQueryModel { CategoryCodes = new[] { "most-read-week" }, PageSize = 2, CurrentPage = 1 });
            // An ordinary category code filters articles by category instead of by relation, and
            // new comes before old here.
            var byCategory = await Articles.GetArticlesPaginationAsync(_portal.ApplicationId,
                new PublishedArticleQueryModel { CategoryCodes = new[] { "thoi-su" }, PageSize = 10, CurrentPage = 1 });

            Assert.Equal(new[] { "a", "b" }, page1.Content.Select(x => x.Title));
            Assert.Equal((1, 3, 2, 2), (page1.CurrentPage, page1.TotalRecords, page1.TotalPages, page1.NumberOfRecords));
            Assert.Equal("c", Assert.Single(page2.Content).Title);
            Assert.Equal(2, page2.CurrentPage);
            Assert.Empty(noRelations.Content);
            Assert.Equal(new[] { "new", "old" }, byCategory.Content.Select(x => x.Title));
        }

        /// <summary>
        /// The top list is cached only when HtmlCacheSettings:Enabled is true; a custom sort
        /// falls back to newest first; the cache key is lower-cased.
        /// </summary>
        [Theory]
        [InlineData(true, new[] { "old" })]
        [InlineData(false, new[] { "new", "old" })]
        public async Task GetTopArticlesByCategoryAsync_CachesWhenEnabled(bool cacheEnabled, string[] titlesAfterChange)
        {
            using var portal = new TestPortal(cacheEnabled);
            var category = portal.Category("thoi-su");
            portal.Article("old", 1, category);
            var service = portal.Get<IPortalArticleService>();

            // When caching is on, this first call, made with a mixed-case code, fills the cache.
            // The article added next is then not seen by the second call, so only old returns.
            // With caching off, both articles come back newest first, even though +Order is
            // passed.
            await service.GetTopArticlesByCategoryAsync(portal.ApplicationId, "Thoi-Su");
            portal.Article("new", 2, category);
            var second = await service.GetTopArticlesByCategoryAsync(portal.ApplicationId, "thoi-su", "+Order");

            Assert.Equal(titlesAfterChange, second.Select(x => x.Title));
            // The key uses the lower-cased code, which is why Thoi-Su and thoi-su share one cache
            // entry.
            Assert.Equal($"TopArticlesByCategory_{portal.ApplicationId}_thoi-su", service.GetCacheKeyTopArticlesByCategory(portal.ApplicationId, "Thoi-Su"));
        }

        /// <summary>
        /// Articles of category codes come in relation order with their relations loaded;
        /// relation rows are counted by code and relation type.
        /// </summary>
        [Fact]
        public async Task GetArticlesByCategories_KeepRelationOrderAndCountRelations()
        {
            _portal.Article("old", 1, _child);
            // Article new is in both the child and the parent, so it carries two category
            // relations.
            _portal.Article("new", 2, _child, _parent);

            // The upper-case code still matches, the default order puts new before old, and
            // relations are loaded, so new shows both its categories.
            var byCategory = await Articles.GetArticlesByCategoryAsync(_portal.ApplicationId, "THOI-SU", new PublishedArticleQueryModel());
            // Sorting by +PublishStartDate puts old before new. Article new appears only once even
            // though both requested codes include it.
            var byCategories = await Articles.GetArticlesByCategoriesAsync(_portal.ApplicationId, new[] { "tin-tuc", "thoi-su" },
                new PublishedArticleQueryModel { Sort = "+PublishStartDate" });

            Assert.Equal(new[] { "new", "old" }, byCategory.Select(x => x.Title));
            Assert.Equal(2, byCategory.First().Categories.Count);
            Assert.Equal(new[] { "old", "new" }, byCategories.Select(x => x.Title));
            // Both articles relate to thoi-su through Article-Category rows, giving 2. No
            // Article-Event rows exist, so that count is 0.
            Assert.Equal(2, await Articles.GetCountArticleByCategoryCode(_portal.ApplicationId, "thoi-su", "Article-Category"));
            Assert.Equal(0, await Articles.GetCountArticleByCategoryCode(_portal.ApplicationId, "thoi-su", "Article-Event"));
        }
    }
}
