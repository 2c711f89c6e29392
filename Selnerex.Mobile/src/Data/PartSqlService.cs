/*
 * Stores parts in SQLite and rebuilds part trees from the flat table. InsertPartsInDbAsync
 * flattens a tree with TreeToListHelper and writes every node. GetPartByAssetId rebuilds Children
 * by querying rows whose ParentPartId matches and recursing on each child's AssetId.
 * GetEquipmentWithPart and GetPlannedAssetWithPart attach those trees to planned assets, and the
 * first converts each asset through Context.PlannedAssetSqlService.ToEquipment. Most methods catch
 * exceptions and return 0, null or nothing instead of throwing.
 */
using Selnerex.Mobile.Core.Helpers;
using Selnerex.Mobile.Core.Models;
using Selnerex.Mobile.Core.Services;
using Selnerex.Mobile.Core.Services.IServicesSql;
using SQLite;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
 
namespace Selnerex.Mobile.Data
{
    public class PartSqlService : BaseDataClass<Part>, IPartSqlService
    {
        public async Task InsertPartsInDbAsync(List<Part> list)
        {
            try
            {
                List<Part> parts = TreeToListHelper.TreeToList(list);
                // Each flattened node gets PartId equal to its AssetId before the write, so the
                // stored PartId and AssetId always match.
                parts.ForEach(p => p.PartId = p.AssetId);
                // Passing false runs the upsert outside a transaction, so a failure partway leaves
                // the rows already written in place, and the catch below hides it.
                await (await GetConnection()).InsertOrReplaceAllAsync(parts, false).ConfigureAwait(false);
            }
            catch(Exception ex)
            {
            }
        }

        public async Task<int> SavePart(Part part)
        {
            try
            {
                // Returns the number of rows written; a failure also yields 0.
                return await (await GetConnection()).InsertOrReplaceAsync(part).ConfigureAwait(false);
            }
            catch (Exception ex)
            {
                return 0;
            }
        }

        public async Task<Part> GetById(System.Guid id)
        {
            try
            {
                // GetAsync throws when no row has that key, so a missing part comes back as null
                // through the catch.
                return await (await GetConnection()).GetAsync<Part>(id).ConfigureAwait(false);
            }
            catch (Exception e)
            {
                return null;
            }
        }
        public List<PlannedAsset> ToPlannedAssets(List<Part> parts)
        {
            // Each part is converted shallowly by ToPlannedPart; its Children list is reused as
            // Parts, not converted.
            return parts.Select<Part, PlannedAsset>(ToPlannedPart).ToList();
        }

        public async Task<List<Equipment>> GetEquipmentWithPart(List<PlannedAsset> plannedAssets)
        {
            try
            {
                List<Equipment> equipments = new List<Equipment>();
                foreach (PlannedAsset plannedAsset in plannedAssets)
                {
                    var equip = Context.PlannedAssetSqlService.ToEquipment(plannedAsset);
                    // Assets are loaded one after another; Parts is null when the Part table is
                    // empty and an empty list when the asset has no parts.
                    equip.Parts = await Task.Run(() => GetPartByAssetId(plannedAsset.AssetId));
                    // HasPart is false for both a null and an empty list.
                    equip.HasPart = equip.Parts != null && equip.Parts.Any();
                    equipments.Add(equip);
                }
                return equipments;
            }
            catch (Exception ex)
            {
                return null;
            }
        }

        public async Task<List<PlannedAsset>> GetPlannedAssetWithPart(List<PlannedAsset> plannedAssets)
        {
            try
            {
                List<PlannedAsset> plannedAssetList = new List<PlannedAsset>();
                foreach (PlannedAsset plannedAsset in plannedAssets)
                {
                    // The input objects are changed in place, and the returned list holds those
                    // same instances.
                    plannedAsset.Parts = await Task.Run(() => GetPartByAssetId(plannedAsset.AssetId));
                    plannedAssetList.Add(plannedAsset);
                }
                return plannedAssetList;
            }
            catch (Exception ex)
            {
                return null;
            }
        }

        private async Task<List<Part>> GetPartByAssetId(Guid plannedAssetId)
        {
            SQLiteAsyncConnection _database = await GetConnection();
            // An empty table gives null rather than an empty list; callers see null in that case
            // only.
            if (await _database.Table<Part>().CountAsync() < 1)
            {
                return null;
            }

            // Example: asset A with P1 (ParentPartId = A) and P2 (ParentPartId = P1.AssetId)
            // returns [P1], with P1.Children = [P2] and P2.Children an empty list, since a leaf's
            // query matches nothing.
            var parts = await _database.Table<Part>().Where(p => p.ParentPartId == plannedAssetId).ToListAsync().ConfigureAwait(false);
            List<Part> partList = new List<Part>(parts);
            foreach (Part part in partList.Distinct())
            {
                // The recursion keys on the child's AssetId, so a row whose ParentPartId equals
                // that AssetId is a child of that part.
                parts = await GetPartByAssetId(part.AssetId);
                part.Children = parts;
            }
            return partList;
        }

        public PlannedAsset ToPlannedPart(Part part)
        {
            // Parts is set only for a non-empty Children list; otherwise it is null.
            var plannedPart = new PlannedAsset()
            {
                AssetId = part.AssetId,
                Name = part.Name,
                Parts = part.Children != null && part.Children.Any() ? part.Children.ToList() : null,
                EquipmentId = part.EquipmentId,
                ProjectId = part.ProjectId,
            };
            // An empty PlannedAssetId is not copied, so the new object keeps its own initial
            // value.
            if (part.PlannedAssetId != Guid.Empty)
            {
                plannedPart.PlannedAssetId = part.PlannedAssetId;
            }
            return plannedPart;
        }
    }
}
