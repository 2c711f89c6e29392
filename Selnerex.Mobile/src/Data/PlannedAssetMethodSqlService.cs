/*
 * Persists planned asset methods by flattening their nested objects into JSON string columns of
 * PlannedAssetMethodSql. SavePlannedAssetMethods serializes each offline model and upserts it one
 * row at a time. The two read methods restore only the id, the asset id and the inspection method,
 * deserializing InspectionMethodString and deriving InspectionMethodId from it. Errors return null
 * or are swallowed.
 */
using Selnerex.Mobile.Core.Models;
using Selnerex.Mobile.Core.Services.IServicesSql;
using Newtonsoft.Json;
using SQLite;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace Selnerex.Mobile.Data
{
    public class PlannedAssetMethodSqlService : BaseDataClass<PlannedAssetMethodSql>, IPlannedAssetMethodSqlService
    {
        public async Task SavePlannedAssetMethods(List<PlannedAssetMethodOfflineModel> list)
        {
            try
            {
                SQLiteAsyncConnection _database = await GetConnection();
                // Rows are written one by one with no transaction, so an exception stops the loop
                // and leaves the earlier rows saved.
                foreach (PlannedAssetMethodOfflineModel plannedAssetMethod in list)
                {
                    PlannedAssetMethodSql plannedAssetMethodSql = new PlannedAssetMethodSql()
                    {
                        PlannedAssetMethodId = plannedAssetMethod.PlannedAssetMethodId,
                        AssetId = plannedAssetMethod.AssetId,
                        ProjectId = plannedAssetMethod.ProjectId,
                    };

                    // Json.NET writes a null member as the text null, which reads back as null.
                    plannedAssetMethodSql.InspectionMethodString = JsonConvert.SerializeObject(plannedAssetMethod.InspectionMethod);
                    plannedAssetMethodSql.CellsString = JsonConvert.SerializeObject(plannedAssetMethod.Cells);
                    plannedAssetMethodSql.ColHeaderString = JsonConvert.SerializeObject(plannedAssetMethod.ColHeaders);
                    plannedAssetMethodSql.RowHeaderString = JsonConvert.SerializeObject(plannedAssetMethod.RowHeaders);
                    plannedAssetMethodSql.DraftString = JsonConvert.SerializeObject(plannedAssetMethod.Drafts);
                    plannedAssetMethodSql.PreviousMeasurementString = JsonConvert.SerializeObject(plannedAssetMethod.PreviousMeasurements);
                    plannedAssetMethodSql.CoverageString = JsonConvert.SerializeObject(plannedAssetMethod.Coverage);
                    plannedAssetMethodSql.PlannedTmlString = JsonConvert.SerializeObject(plannedAssetMethod.PlannedTml);

                    // A row with the same primary key is replaced rather than duplicated.
                    await _database.InsertOrReplaceAsync(plannedAssetMethodSql).ConfigureAwait(false);
                }
            }
            catch (Exception e)
            {
            }
        }

        public async Task<PlannedAssetMethod> GetPlannedAssetMethodById(System.Guid id)
        {
            try
            {
                SQLiteAsyncConnection _database = await GetConnection();
                // GetAsync throws when the id is absent, so a missing row reaches the catch and
                // returns null.
                PlannedAssetMethodSql plannedAssetMethodSql = await _database.GetAsync<PlannedAssetMethodSql>(id).ConfigureAwait(false);
                if(plannedAssetMethodSql == null)
                {
                    return null;
                }
                // Only these three values are restored; the other JSON columns are not read back
                // here.
                PlannedAssetMethod plannedAssetMethod = new PlannedAssetMethod()
                {
                    PlannedAssetMethodId = plannedAssetMethodSql.PlannedAssetMethodId,
                    AssetId = plannedAssetMethodSql.AssetId,
                    InspectionMethod = JsonConvert.DeserializeObject<InspectionMethod>(plannedAssetMethodSql.InspectionMethodString)
                };
                // Example: a stored InspectionMethodString of null gives a null InspectionMethod
                // and an InspectionMethodId of 0.
                plannedAssetMethod.InspectionMethodId = plannedAssetMethod.InspectionMethod?.InspectionMethodId ?? 0;  
                return plannedAssetMethod;
            }
            catch (Exception ex)
            {
                return null;
            }
        }

        public async Task<List<PlannedAssetMethod>> GetPlannedAssetsMethodByAssetId(Guid assetId, Guid projectId)
        {
            try
            {
                SQLiteAsyncConnection _database = await GetConnection();
                // An empty table gives null, while a table with no row for this asset and project
                // gives an empty list.
                if (await _database.Table<PlannedAssetMethodSql>().CountAsync() < 1)
                {
                    return null;
                }

                List<PlannedAssetMethod> plannedAssetsMethod = new List<PlannedAssetMethod>();
                var methodsSql = await _database.Table<PlannedAssetMethodSql>().Where(p => p.AssetId == assetId && p.ProjectId == projectId).ToListAsync().ConfigureAwait(false);
                var methodsSqlList = new List<PlannedAssetMethodSql>(methodsSql);
                var list = methodsSqlList.Distinct();
                foreach (PlannedAssetMethodSql plannedAssetMethod in list)
                {
                    // Same mapping as GetPlannedAssetMethodById, applied to each matching row.
                    PlannedAssetMethod plannedAssetMethodSql = new PlannedAssetMethod()
                    {
                        PlannedAssetMethodId = plannedAssetMethod.PlannedAssetMethodId,
                        AssetId = plannedAssetMethod.AssetId,
                        InspectionMethod = JsonConvert.DeserializeObject<InspectionMethod>(plannedAssetMethod.InspectionMethodString)
                    };
                    plannedAssetMethodSql.InspectionMethodId = plannedAssetMethodSql.InspectionMethod?.InspectionMethodId ?? 0;
                    plannedAssetsMethod.Add(plannedAssetMethodSql);
                }
                return plannedAssetsMethod;
            }
            catch (Exception ex)
            {
                return null;
            }
        }
    }
}
