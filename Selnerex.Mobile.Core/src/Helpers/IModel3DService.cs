/*
 * Loads 3D equipment data: model files, the equipment with its models, TML points, and colored
 * part or welding models filtered by project id, equipment id and an int type. Two methods need
 * only the equipment id, and one takes no arguments.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using Selnerex.Mobile.Core.Models;

namespace Selnerex.Mobile.Core.Helpers
{
    public interface IModel3DService
    {
        Task<List<File>> GetModelsFromService(System.Guid id);
        Task<Equipment> Get3DModels(System.Guid id);
        Task<List<TmlPointVisor3d>> GetPoints(System.Guid projectId, System.Guid equipmentId);
        Task<List<ColorModel3d>> GetChangedPartModels(System.Guid projectId, System.Guid equipmentId, int type);
        Task<List<ColorModel3d>> GetAllChangedPartModels(System.Guid equipmentId);
        Task<List<ColorModel3d>> GetWeldingModels(System.Guid projectId, System.Guid equipmentId, int type);
        Task<List<ColorModel3DType>> GetModels3dTypes();
        Task<List<ColorModel3DType>> GetColorModel3DTypes(System.Guid equipment, int type);
    }
}
