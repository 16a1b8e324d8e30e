/*
 * Defines the portal-facing article view: the article response fields plus an icon class, a main
 * category link, category breadcrumbs and lists of related items. Each link kind is an otherwise
 * empty subclass of PortalLinkBaseModel, so the kinds differ only by type. Breadcrumbs add an
 * Order used to sort them.
 */
using GALREVAN.NewsMng.Business.Models;
using GALREVAN.UrlMng.Entities;
using System.Collections.Generic;

namespace GALREVAN.PortalNewsMng.Business.Models
{
    public class PortalArticleModel : ArticleResponseModel
    {

        public string ArticleContentTypeIconClass { get; set; }

        public PortalArticleMainCategoryLinkModel? MainCategory { get; set; }
        public List<PortalCategoryBreadcrumbModel> CategoryBreadcrumbs { get; set; }


        public List<PortalArticleVideoLinkModel> VideoLinks { get; set; }
        public List<PortalArticleMediaFileModel> MediaFiles { get; set; }
        public List<RelatedArticleLinkModel> RelatedArticles { get; set; }
        public List<PortalArticleEventModel> Events  { get; set; }
        public List<PortalArticleCategoryModel> Categories  { get; set; } 

    }
    public class RelatedArticleLinkModel:PortalLinkBaseModel { }
    public class PortalArticleVideoLinkModel:PortalLinkBaseModel { }
    public class PortalArticleMediaFileModel : PortalLinkBaseModel {}
    public class PortalArticleCategoryModel : PortalLinkBaseModel {}
    public class PortalArticleMainCategoryLinkModel:PortalLinkBaseModel
    {
     
    }
    public class PortalArticleEventModel: PortalArticleMainCategoryLinkModel { }
   
    public class PortalCategoryBreadcrumbModel:PortalArticleMainCategoryLinkModel { 
        /// <summary>
        /// Sort key, highest first. The factory sets the main category to 100000 plus that
        /// category's own order and leaves a parent at 0.
        /// </summary>
        public int Order { get; set; }
    }
}
