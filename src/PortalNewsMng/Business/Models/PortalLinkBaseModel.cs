/*
 * Plain data holder for a portal link: string id, name, code and URL.
 */
namespace GALREVAN.PortalNewsMng.Business.Models;

public class PortalLinkBaseModel
{
    public string Id { get; set; }
    public string Name { get; set; }
    public string Code { get; set; }
    public string Url { get; set; }
}
