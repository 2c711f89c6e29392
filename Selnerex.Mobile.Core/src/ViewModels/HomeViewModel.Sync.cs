/*
 * Fills the device database for offline work with the chosen project. Synchronize runs a fixed
 * list of download-and-store steps one after another, and most of them go through Replace, which
 * downloads a list and only then clears and refills one table. The last step,
 * SynchronizePlannedAssets, walks each planned asset of the project and stores its parts, flashes
 * and inspection-method details. The Synchronizing flag, mirrored in Settings, keeps a second run
 * from starting while one is under way.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Selnerex.Mobile.Core.Data;
using Selnerex.Mobile.Core.Enums;
using Selnerex.Mobile.Core.Models;
using static Selnerex.Mobile.Core.Services.Context;
using Settings = Selnerex.Mobile.Core.Helpers.Settings;

namespace Selnerex.Mobile.Core.ViewModels
{
    /// <summary>
    /// The offline data of the chosen project: what the pages read from the device when there is no network.
    /// </summary>
    public partial class HomeViewModel
    {
        /// <summary>
        /// Passed unchanged as the flash-type filter when each planned asset's flashes are
        /// downloaded.
        /// </summary>
        private const string AllFlashTypes = "1,2,3,4,5,6,7,8,9";

        /// <summary>
        /// Downloads, while online, the catalogues, the branch's areas and equipment, and the project's activities,
        /// open SLAs, planned assets with their parts, flashes and inspection methods, into the SQL services. A step
        /// that fails is skipped; a catalogue is replaced only when its download succeeds.
        /// </summary>
        public async Task Synchronize(Project project)
        {
            // Nothing runs, and the flag is left untouched, when a run is already under way or
            // there is no connection.
            if (Synchronizing || !Resend.Current.HasInternetConnection())
                return;
            Synchronizing = Settings.Synchronizing = true;
            // The ids are read once here and captured by the step lambdas below.
            var projectId = project.ProjectId;
            var branchId = project.BranchId;
            // Steps run in this order, and each is a lambda so that none starts until the loop
            // awaits it. The first stores the view model's Projects list as it is, without a
            // download. The SLA step stores each SLA and then the follow-ups of all of them in one
            // list: two SLAs with two and no follow-ups give two follow-up rows, and a null list
            // adds none.
            var steps = new Func<Task>[]
            {
                () => ProjectSqlService.InsertListInDb(Projects.ToList()),
                () => Replace(FlashService.GetFlashTypes, null, FlashTypeSqlService.SaveFlashTypes),
                () => Replace(InspectionMethodService.GetInspectionMethods, null, InspectionMethodSqlService.InsertInspectionMethodsInDbAsync),
                () => Replace(ActivityTypeService.GetActivityTypes, ActivityTypeSqlService.DeleteFromDb, ActivityTypeSqlService.InsertInDb),
                () => Replace(async () => (await EquipmenTypesService.GetEquipmentTypes(1, 999, string.Empty))?.Dtos,
                    EquipmentTypeSqlService.DeleteAll, EquipmentTypeSqlService.SaveList),
                () => Replace(async () => (await PartService.GetPartTypes(1, 999, string.Empty))?.Dtos,
                    PartTypeSqlService.DeleteAllPartTypes, PartTypeSqlService.InsertPartTypesInDbAsync),
                () => Replace(PipemaxService.GetMaterial, PipemaxSqlService.DeleteFromDb, PipemaxSqlService.InsertInDb),
                () => Replace(UnitTypesService.GetUnitTypes, UnitsSqlService.DeleteAllUnits, UnitsSqlService.SaveUnits),
                () => Replace(UnionTypesService.GetUnionTypes, UnionsSqlService.DeleteAllUnions, UnionsSqlService.SaveUnions),
                () => Replace(Model3DService.GetModels3dTypes, ColorModel3DSqlService.DeleteAll, ColorModel3DSqlService.SaveColorModel3dTypes),
                () => Replace(async () => (await AreaService.GetAreasByBranchId(branchId, 1, 999, string.Empty))?.Dtos,
                    AreaSqlService.DeleteAreasFromDb, AreaSqlService.InsertAreasInDb),
                () => Replace(() => EquipmentService.GetEquipmentByBranchAndType(branchId, Guid.Empty),
                    EquipmentSqlService.DeleteFromDb, EquipmentSqlService.InsertInDb),
                () => Replace(async () => (await ActivityService.GetPlannedActivitiesByProjectId(projectId))?.Dtos,
                    null, ActivitySqlService.SaveActivities),
                () => Replace(SLAService.GetOpenSLAsCurrentUser, SLANotificationSqlService.DeleteAll, async slas =>
                {
                    await SLANotificationSqlService.SaveAllNotification(slas);
                    await SLANotificationSqlService.SaveAllFc(slas.Where(s => s.FollowingAndControls != null).SelectMany(s => s.FollowingAndControls).ToList());
                }),
                () => SynchronizePlannedAssets(projectId),
            };
            foreach (var step in steps)
            {
                try
                {
                    // A failed step is logged and the next one runs, so later tables are still
                    // refreshed.
                    await step();
                }
                catch (UnauthorizedAccessException)
                {
                    // A rejected session sends the user to login and stops the remaining steps;
                    // the flag is still cleared after the loop.
                    NavigationService.GoToLoginPage();
                    break;
                }
                catch (Exception ex)
                {
                    Console.WriteLine(ex);
                }
            }
            Synchronizing = Settings.Synchronizing = false;
        }

        /// <summary>
        /// Downloads first and touches the table only after a list arrives, so a null result leaves
        /// the stored rows as they were. An empty list is not null, so it still clears the table
        /// and saves nothing, and a catalogue that comes back empty empties its table. A null
        /// delete, as for flash types, inspection methods and activities, saves over the existing
        /// rows without clearing them.
        /// </summary>
        private static async Task Replace<T>(Func<Task<List<T>>> download, Func<Task> delete, Func<List<T>, Task> save)
        {
            var items = await download();
            if (items == null)
                return;
            if (delete != null)
                await delete();
            await save(items);
        }

        /// <summary>
        /// Each planned asset with its part tree, its flashes (for follow-ups and closures) and its inspection
        /// methods with their cells, headers, sketches and nominal values.
        /// </summary>
        private static async Task SynchronizePlannedAssets(Guid projectId)
        {
            // Null means the light list could not be had, and the step ends without storing
            // anything.
            var plannedAssets = (await PlannedAssetService.GetPlannedAssetsLight(projectId))?.ToList();
            if (plannedAssets == null)
                return;
            // Each asset is tagged with the project before it is stored.
            plannedAssets.ForEach(p => p.ProjectId = projectId);
            await PlannedAssetSqlService.InsertPlannedAssetsInDb(plannedAssets);
            // Calls run one at a time for each asset. An exception from any of them ends the whole
            // step, and Synchronize logs it and goes on, with nothing stored for the later assets.
            foreach (var asset in plannedAssets)
            {
                var parts = await PlannedAssetService.GetPlannedAssetsOffline(projectId, asset.AssetId);
                if (parts != null)
                    await PartSqlService.InsertPartsInDbAsync(parts);

                var flashes = await FlashService.GetByFlashTypesEquipmentIdProjectId(projectId, asset.AssetId, AllFlashTypes, 1, 999);
                foreach (var flash in flashes?.Dtos ?? new List<FlashItem>())
                    await FlashItemSqlService.SaveFlashItem(flash, projectId);

                var methods = await PlannedAssetMethodService.GetOfflinePlannedAssetMethodById(projectId, asset.AssetId);
                // Without methods, the asset's parts and flashes are kept and the next asset
                // follows.
                if (methods == null)
                    continue;
                await PlannedAssetMethodSqlService.SavePlannedAssetMethods(methods);
                foreach (var method in methods)
                {
                    var id = method.PlannedAssetMethodId;
                    var detail = await PlannedAssetMethodService.GetPlannedAssetMethodDetailById(id);
                    if (detail == null)
                        continue;
                    // A cell and its previous measurement share a key: the cell is written last and kept.
                    await CellSqlService.InsertCellsInDb(Typed(detail.PreviousMeasurements, CellTypeEnum.PreviousMeasurement), id);
                    await CellSqlService.InsertCellsInDb(Typed(detail.Cells, CellTypeEnum.Cell), id);
                    // Null header and sketch lists become empty lists, so these insert calls
                    // always run; nominals are stored only when present.
                    await RowHeaderSqlService.InsertRowHeadersInDb(detail.RowHeaders ?? new List<RowHeader>(), id);
                    await ColHeaderSqlService.InsertColHeadersInDb(detail.ColHeaders ?? new List<ColHeader>(), id);
                    await SketchSqlService.InsertSketchesInDb(detail.Sketchs ?? new List<File>(), id);
                    if (detail.Nominals != null)
                        await NominalSqlService.InsertNominalInDb(detail.Nominals, id);
                }
            }
        }

        /// <summary>
        /// Sets each cell's Type to the enum name in place and returns the same list, or a new
        /// empty list for null.
        /// </summary>
        private static List<Cell> Typed(List<Cell> cells, CellTypeEnum type)
        {
            var list = cells ?? new List<Cell>();
            list.ForEach(c => c.Type = type.ToString());
            return list;
        }
    }
}
