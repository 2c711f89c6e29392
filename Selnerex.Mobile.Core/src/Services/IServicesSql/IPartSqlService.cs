/*
 * Declares the storage contract for parts: saving a list, converting parts into planned assets,
 * and looking up equipment or planned assets for a list of planned assets.
 */
using Selnerex.Mobile.Core.Models;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace Selnerex.Mobile.Core.Services.IServicesSql
{
    public interface IPartSqlService
    {
        Task InsertPartsInDbAsync(List<Part> parts);

        List<PlannedAsset> ToPlannedAssets(List<Part> parts);

        Task<List<Equipment>> GetEquipmentWithPart(List<PlannedAsset> plannedAssets);

        Task<List<PlannedAsset>> GetPlannedAssetWithPart(List<PlannedAsset> plannedAssets);
    }
}
