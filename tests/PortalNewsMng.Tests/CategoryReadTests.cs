/*
 * Runs one test over the portal category read service on a private fixture. It creates a parent
 * with three children, one of them unpublished, and an article tied to two children plus a
 * duplicate relation. It then checks lookup by id and code, published paging, the order of
 * sub-categories and the categories of an article. Because everything shares one fixture, each
 * assertion depends on the whole set of rows written above it.
 */
using GALREVAN.NewsMng.Business.Models.ArticleObjectRelations;
using GALREVAN.NewsMng.Business.Models.Requests;
using GALREVAN.PortalNewsMng.Business;
using Xunit;

namespace PortalNewsMng.Tests
{
    public class CategoryReadTests
    {
        /// <summary>
        /// Categories by id and code, published pages newest first with the flag unset,
        /// sub-categories in ascending order, and an article's categories once each.
        /// </summary>
        [Fact]
        public async Task PortalCategoryService_ReadsCategories()
        {
            using var portal = new TestPortal();
            var app = portal.ApplicationId;
            var parent = portal.Category("tin-tuc");
            var second = portal.Category("the-thao", parent, order: 2);
            // The children are created out of order, so the sub-category assertion shows that
            // results are sorted by the order argument, 1 then 2, not by when they were created.
            var first = portal.Category("thoi-su", parent, order: 1);
            // Unpublished, so paging counts only the parent and two children: 3 records, which is
            // 2 pages at size 2.
            portal.Category("nhap", parent, order: 3, isPublish: false);
            var article = portal.Article("a", 1, first, second);
            // Adds a second relation to thoi-su. The article's categories must still list each id
            // only once.
            article.ObjectRelations.Add(TestPortal.Relation("Article-Category", first.Id, first.Code));
            portal.News.SaveArticle(article);
            // An article with no categories, which must give an empty category list.
            var alone = portal.Article("b", 2);
            var categories = portal.Get<IPortalCategoryService>();

            Assert.Equal("thoi-su", (await categories.FindCategoryAsync(app, first.Id)).Code);
            Assert.Equal(first.Id, (await categories.FindCategoryByCodeAsync(app, "thoi-su")).Id);
            var page = await categories.GetPublishedCategoriesAsync(app, new CategoryQueryModel { PageSize = 2, CurrentPage = 1 });
            Assert.Equal((3, 2), (page.TotalRecords, page.TotalPages));
            Assert.Equal(new[] { "the-thao", "thoi-su" }, page.Content.Select(x => x.Code));
            Assert.Equal(new[] { "thoi-su", "the-thao" }, (await categories.GetSubCategoryAsync(app, parent.Id)).Select(x => x.Code));
            var ofArticle = await categories.GetCategoriesByArticleAsync(app, article.Id, new ArticleObjectRelationQueryModel());
            Assert.Equal(new[] { first.Id, second.Id }.Order(), ofArticle.Select(x => x.Id).Order());
            Assert.Empty(await categories.GetCategoriesByArticleAsync(app, alone.Id, new ArticleObjectRelationQueryModel()));
        }
    }
}
