/*
 * Stores planned assets and queries them by project, with an optional text filter on Name or Tag.
 * It also converts a planned asset to an Equipment, which PartSqlService uses before attaching
 * parts. Errors return null or 0, or are swallowed.
 */
using Selnerex.Mobile.Core.Helpers;
using Selnerex.Mobile.Core.Models;
using Selnerex.Mobile.Core.Services.IServicesSql;
using SQLite;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace Selnerex.Mobile.Data
{
    public class PlannedAssetSqlService : BaseDataClass<PlannedAsset>, IPlannedAssetSqlService
    {
        public async Task<List<PlannedAsset>> SelectAllPlannedAssetsFromDb(Guid projectId, string searchText)
        {
            try
            {
                SQLiteAsyncConnection _database = await GetConnection();
                // An empty table returns null, while a table with no rows for the project returns
                // an empty list.
                if (await _database.Table<PlannedAsset>().CountAsync() < 1)
                {
                    return null;
                }
                // Null, empty or whitespace-only search text returns every planned asset of the
                // project.
                if (string.IsNullOrWhiteSpace(searchText))
                    return await _database.Table<PlannedAsset>().Where(p => p.ProjectId == projectId).ToListAsync().ConfigureAwait(false);
                // sqlite-net turns Contains into a LIKE pattern, which SQLite matches
                // case-insensitively for ASCII; a row matches on either Name or Tag.
                return await _database.Table<PlannedAsset>().Where(p => p.ProjectId == projectId && (p.Name.Contains(searchText) || p.Tag.Contains(searchText))).ToListAsync();
            }
            catch (Exception ex)
            {
                return null;
            }
        }

        public async Task InsertPlannedAssetsInDb(List<PlannedAsset> list)
        {
            try
            {
                // The upsert runs in one transaction, so a failure writes none of the list, and
                // the catch hides it.
                await (await GetConnection()).InsertOrReplaceAllAsync(list, true).ConfigureAwait(false);
            }
            catch (Exception ex)
            {
            }
        }

        public async Task<int> SavePlannedAsset(PlannedAsset plannedAsset)
        {
            try
            {
                return await (await GetConnection()).InsertOrReplaceAsync(plannedAsset).ConfigureAwait(false);
            }
            catch (Exception ex)
            {
                return 0;
            }
        }

        public async Task<PlannedAsset> GetById(System.Guid id)
        {
            try
            {
                // A missing id makes GetAsync throw, so the result is null.
                return await (await GetConnection()).GetAsync<PlannedAsset>(id).ConfigureAwait(false);
            }
            catch (Exception e)
            {
                return null;
            }
        }

        public Equipment ToEquipment(PlannedAsset plannedAsset)
        {
            // AssetId is assigned after construction through a cast to Asset, which targets the
            // AssetId member as declared on Asset.
            var equipment = new Equipment()
            {
                PlannedAssetId = plannedAsset.PlannedAssetId,
                Tag = plannedAsset.Tag,
                Name = plannedAsset.Name
            };
            ((Asset)equipment).AssetId = plannedAsset.AssetId;
            return equipment;
        }
    }
}
