// Stand-in for the platform's GALREVAN.WidgetMng module: stored widget module contents and
// definitions, read by id and by code.
using GALREVAN.WidgetMng.Business.Models.ModuleDefinitions;
using GALREVAN.WidgetMng.Entities;

namespace GALREVAN.WidgetMng.Entities
{
    /// <summary>
    /// One placed widget: its module code and its settings.
    /// </summary>
    public class ModuleContentEntity
    {
        public Guid Id { get; set; }
        public string ModuleCode { get; set; }
        public object MetadataContentObj { get; set; }
    }
}

namespace GALREVAN.WidgetMng.Business.Models.ModuleDefinitions
{
    public class ModuleDefinitionModel
    {
        public Guid Id { get; set; }
        public string Code { get; set; }
        public string Content { get; set; }
        public string Type { get; set; }
        public DateTime? LastModifiedOnDate { get; set; }
        public string ComponentPath { get; set; }
    }
}

namespace GALREVAN.WidgetMng.Business
{
    /// <summary>
    /// A widget module placed on a page: its definition and its placed content.
    /// </summary>
    public class PageModuleInfo
    {
        public Guid Id { get; set; }
        public Guid ModuleId { get; set; }
        public string ModuleCode { get; set; }
        public string Content { get; set; }
        public string Type { get; set; }
        public DateTime? LastModifiedOnDate { get; set; }
        public string ComponentPath { get; set; }
        public object MetadataContentObj { get; set; }
    }

    public interface IModuleContentService
    {
        Task<IEnumerable<ModuleContentEntity>> ListByIdsAsync(Guid applicationId, IEnumerable<Guid> ids);
    }

    public interface IModuleDefinitionService
    {
        Task<ModuleDefinitionModel> FindByCodeAsync(Guid applicationId, string code);
    }

    /// <summary>
    /// The stored module contents and definitions, behind both widget services.
    /// </summary>
    public class WidgetMngStore : IModuleContentService, IModuleDefinitionService
    {
        public List<ModuleContentEntity> ModuleContents { get; } = new List<ModuleContentEntity>();
        public List<ModuleDefinitionModel> ModuleDefinitions { get; } = new List<ModuleDefinitionModel>();

        public virtual async Task<IEnumerable<ModuleContentEntity>> ListByIdsAsync(Guid applicationId, IEnumerable<Guid> ids)
        {
            return ModuleContents.Where(x => ids.Contains(x.Id)).ToList();
        }

        public virtual async Task<ModuleDefinitionModel> FindByCodeAsync(Guid applicationId, string code)
        {
            return ModuleDefinitions.FirstOrDefault(x => x.Code == code);
        }
    }
}
