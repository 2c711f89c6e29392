/*
 * Declares storage for planned assets: listing a project's assets filtered by search text,
 * inserting a list, saving one with an int result, fetching one by id, and converting one to
 * Equipment without awaiting.
 */
using Selnerex.Mobile.Core.Models;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace Selnerex.Mobile.Core.Services.IServicesSql
{
    public interface IPlannedAssetSqlService
    {
        Task<List<PlannedAsset>> SelectAllPlannedAssetsFromDb(Guid projectId, string searchText);

        Task InsertPlannedAssetsInDb(List<PlannedAsset> plannedAssets);

        Task<int> SavePlannedAsset(PlannedAsset plannedAsset);

        Task<PlannedAsset> GetById(Guid id);

        Equipment ToEquipment(PlannedAsset plannedAsset);
    }
}
