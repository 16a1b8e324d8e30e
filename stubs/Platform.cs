// Stand-ins for small parts of two platform modules: the file service of
// GALREVAN.FileManagementService (this module calls none of its members) and the article content
// types of GALREVAN.Portal.Common.
namespace GALREVAN.FileManagementService.Business
{
    public interface INodeService
    {
    }

    public class NodeService : INodeService
    {
    }
}

namespace GALREVAN.Portal.Common.Enums.Articles
{
    public enum ArticleContentType
    {
        Text,
        Event,
        Audio,
        Gallery,
        LinkVideo
    }
}
