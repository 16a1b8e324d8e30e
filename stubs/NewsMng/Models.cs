// Stand-in for the platform's GALREVAN.NewsMng models: articles, categories, their relations and
// the query models, with the fields that this module reads or sets.
using GALREVAN.NewsMng.Business.Models;
using GALREVAN.Portal.Common.Enums.Articles;
using GALREVAN.WidgetMng.Business;

namespace GALREVAN.NewsMng.Business.Models
{
    public class ArticleBaseModel
    {
        public Guid Id { get; set; }
        public string Code { get; set; }
        public string Title { get; set; }
        public string ArticleContent { get; set; }
        public string SeoUri { get; set; }
        public string Type { get; set; }
        public ArticleContentType ContentTypeObj { get; set; }
        public bool IsPublish { get; set; }
        public DateTime? PublishStartDate { get; set; }
        public Guid? MainCategoryId { get; set; }
        public List<ArticleObjectRelation> ObjectRelations { get; set; } = new List<ArticleObjectRelation>();

        public IEnumerable<ArticleObjectRelation> GetVideoLinks() => GetRelations("Article-Video");
        public IEnumerable<ArticleObjectRelation> GetRelatedMediaFiles() => GetRelations("Article-MediaFile");
        public IEnumerable<ArticleObjectRelation> GetRelatedArticles() => GetRelations("Article-Article");
        public IEnumerable<ArticleObjectRelation> GetRelatedEvents() => GetRelations("Article-Event");
        public IEnumerable<ArticleObjectRelation> GetRelatedCategories() => GetRelations("Article-Category");

        /// <summary>
        /// The article's relations of one relation type.
        /// </summary>
        private IEnumerable<ArticleObjectRelation> GetRelations(string relationType)
        {
            return ObjectRelations.Where(x => x.RelationType == relationType);
        }
    }

    /// <summary>
    /// An article as the article service returns it, with the widget modules found in its content.
    /// </summary>
    public class ArticleResponseModel : ArticleBaseModel
    {
        public List<PageModuleInfo> ModulesInfo { get; set; }
    }

    public class CategoryBaseModel
    {
        public Guid Id { get; set; }
        public Guid? ParentId { get; set; }
        public string Code { get; set; }
        public string Name { get; set; }
        public string DisplayName { get; set; }
        public string SeoUri { get; set; }
        public string Type { get; set; }
        public int? Order { get; set; }
        public bool IsActive { get; set; }
        public bool IsPublish { get; set; }
        public DateTime CreatedOnDate { get; set; }
    }

    public class CategoryResponseModel : CategoryBaseModel
    {
    }

    /// <summary>
    /// A link from an article to another object (a category, video, file, article or event),
    /// with the related object's code, name and content kept on the link.
    /// </summary>
    public class ArticleObjectRelation
    {
        public Guid ArticleId { get; set; }
        public Guid ObjectId { get; set; }
        public string ObjectCode { get; set; }
        public string ObjectName { get; set; }
        public string ObjectContent { get; set; }
        public string RelationType { get; set; }
        public int? Order { get; set; }

        /// <summary>
        /// The related object, the second side of the relation.
        /// </summary>
        public RelatedObjectModel RelatedObj2 => new RelatedObjectModel
        {
            ObjectId = ObjectId.ToString(),
            ObjectCode = ObjectCode,
            ObjectName = ObjectName,
            ObjectContent = ObjectContent
        };
    }

    public class RelatedObjectModel
    {
        public string ObjectId { get; set; }
        public string ObjectCode { get; set; }
        public string ObjectName { get; set; }
        public string ObjectContent { get; set; }
    }

    /// <summary>
    /// Paging and sort shared by the queries: Sort is "+Field" or "-Field", comma-separated;
    /// CurrentPage null reads as page 1 and PageSize null as one page of everything.
    /// </summary>
    public class QueryModel
    {
        public int? PageSize { get; set; }
        public int? CurrentPage { get; set; }
        public string Sort { get; set; }
        public bool? IsPublish { get; set; }
    }

    public class ArticleQueryModel : QueryModel
    {
        public Guid? ApplicationId { get; set; }
        public IEnumerable<Guid> ListId { get; set; }
        public IEnumerable<string> CategoryCodes { get; set; }
        public IEnumerable<string> Codes { get; set; }
        public string FullTextSearch { get; set; }
        public IEnumerable<string> Labels { get; set; }
        public DateTime? PublishDateFrom { get; set; }
        public DateTime? PublishDateTo { get; set; }
        public string Type { get; set; }
        public IEnumerable<string> Types { get; set; }
        public string Filter { get; set; }
        public Guid? ParentId { get; set; }
        public int? StatusObj { get; set; }
        public Guid? MainCategoryId { get; set; }
        public string MetaDataQueries { get; set; }
        public IEnumerable<string> WorkflowStates { get; set; }
        public bool UseSearchEngine { get; set; }
        public bool IsGetPublishStartDate { get; set; }
    }

    /// <summary>
    /// The portal's article query; RelationType picks the relation kind when it filters by
    /// category codes.
    /// </summary>
    public class PublishedArticleQueryModel : ArticleQueryModel
    {
        public string RelationType { get; set; }
    }
}

namespace GALREVAN.NewsMng.Business.Models.Requests
{
    public class CategoryQueryModel : QueryModel
    {
        public Guid? ParentId { get; set; }
        public string Type { get; set; }
        public IEnumerable<string> Types { get; set; }
        public IEnumerable<string> CategoryCodes { get; set; }
        public IEnumerable<Guid> ListId { get; set; }
        public int? Status { get; set; }
        public string Title { get; set; }
        public string MetaDataQueries { get; set; }
        public DateTime? PublishDateFrom { get; set; }
        public DateTime? PublishDateTo { get; set; }
        public DateTime? CreateDateFrom { get; set; }
        public DateTime? CreateDateTo { get; set; }
        public string FullTextSearch { get; set; }
        public string ListTextSearch { get; set; }
        public bool UseSearchEngine { get; set; }
    }
}

namespace GALREVAN.NewsMng.Business.Models.ArticleObjectRelations
{
    public class ArticleObjectRelationQueryModel : QueryModel
    {
        public IEnumerable<Guid> ObjectIds { get; set; }
        public IEnumerable<string> ObjectCodes { get; set; }
        public string RelationType { get; set; }
        public bool IsGetPublishStartDate { get; set; }
    }
}

namespace GALREVAN.NewsMng.Entities
{
    /// <summary>
    /// A stored relation row. IsPublish and PublishStartDate are copied from the article when it
    /// is saved, so relations can be filtered and sorted by them.
    /// </summary>
    public class ArticleCategoryRelationEntity : ArticleObjectRelation
    {
        public bool IsPublish { get; set; }
        public DateTime? PublishStartDate { get; set; }
    }
}
