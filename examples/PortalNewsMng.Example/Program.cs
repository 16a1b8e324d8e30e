// Does the portal host's part: saves categories and articles through the registered interceptors,
// then prints as JSON what the module's services read back and the addresses recorded after save.
using System.Text.Encodings.Web;
using System.Text.Json;
using System.Text.Json.Serialization;
using GALREVAN.NewsMng.Business.Models;
using GALREVAN.Portal.Hosting;
using GALREVAN.PortalNewsMng.Business;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.DependencyInjection;

// Loads appsettings.json from the binary's folder and builds the host, handing it the module's
// registration callback. It saves the parent category before the child, then three articles that
// each link to the child category. It then polls until five addresses are recorded and reads the
// data back through the module's services in a fresh scope.
var configuration = new ConfigurationBuilder().SetBasePath(AppContext.BaseDirectory).AddJsonFile("appsettings.json").Build();
using var host = new PortalHost(configuration, (services, config) => services.RegisterPortalNewsMngComponents(config));

// The child's ParentId points here, which is what GetSubCategoryAsync(parent.Id) reads further
// down.
var parent = new CategoryBaseModel { Id = Guid.NewGuid(), Code = "tin-tuc", Name = "Tin tức", IsActive = true, IsPublish = true, Order = 1 };
var child = new CategoryBaseModel { Id = Guid.NewGuid(), ParentId = parent.Id, Code = "thoi-su", Name = "Thời sự", IsActive = true, IsPublish = true, Order = 2 };
await host.SaveCategoryAsync(parent);
await host.SaveCategoryAsync(child);

// Each article links to the child by id and code, so the CategoryCodes query below can find it;
// child.SeoUri is read after the child's save, so it holds whatever that save's interceptors set.
// Publish days are 10 plus the title's index, so the three dates fall on consecutive days.
var articles = new[] { "Đồng chí Trần Bình An thăm Hà Nội", "Khai mạc hội chợ mùa xuân", "Thời tiết cuối tuần" }
    .Select((title, i) => new ArticleBaseModel
    {
        Id = Guid.NewGuid(), Title = title, IsPublish = true, PublishStartDate = new DateTime(2026, 12, 10 + i),
        ObjectRelations = { new ArticleObjectRelation { RelationType = "Article-Category", ObjectId = child.Id, ObjectCode = child.Code, ObjectName = child.Name, ObjectContent = child.SeoUri } }
    }).ToList();
// The related-article code is written by hand. It equals what SeoUriBuilder.FromText gives for the
// second title: marks are removed and the words are joined by '-'.
articles[0].ObjectRelations.Add(new ArticleObjectRelation { RelationType = "Article-Article", ObjectId = articles[1].Id, ObjectName = articles[1].Title, ObjectCode = "khai-mac-hoi-cho-mua-xuan" });
foreach (var article in articles)
{
    // Saves run one at a time in list order; each one runs the before-save interceptors, stores
    // the article, then runs the after-save ones.
    await host.SaveArticleAsync(article);
}

// The article addresses are recorded by a Hangfire job; wait for them for at most ten seconds.
for (var i = 0; i < 100 && host.Urls.Urls.Count < 5; i++)
{
    await Task.Delay(100);
}

// The host builds its container with ValidateScopes on, so scoped services such as these must come
// from a scope; resolving them from the root provider would throw.
using var scope = host.Services.CreateScope();
var articleService = scope.ServiceProvider.GetRequiredService<IPortalArticleService>();
var categoryService = scope.ServiceProvider.GetRequiredService<IPortalCategoryService>();
var result = new
{
    Article = await articleService.FindPortalArticleAsync(host.ApplicationId, articles[0].Id, true, false),
    Page = await articleService.GetArticlesPaginationAsync(host.ApplicationId, new PublishedArticleQueryModel { CategoryCodes = new[] { child.Code }, PageSize = 2, CurrentPage = 1 }),
    TopArticles = await articleService.GetTopArticlesByCategoryAsync(host.ApplicationId, child.Code),
    SubCategories = await categoryService.GetSubCategoryAsync(host.ApplicationId, parent.Id),
    Addresses = host.Urls.Urls.Values.OrderBy(x => x.ObjectType).ThenBy(x => x.Url)
};
Console.WriteLine(JsonSerializer.Serialize(result, new JsonSerializerOptions
{
    WriteIndented = true,
    DefaultIgnoreCondition = JsonIgnoreCondition.WhenWritingNull,
    Encoder = JavaScriptEncoder.UnsafeRelaxedJsonEscaping
}));
