/*
 * Caches FlashItem objects per project in the local SQLite table as FlashItemSql rows, copying a
 * few fields into columns for filtering and keeping the whole item as a JSON string. GetFlashItems
 * filters on those copied columns and rebuilds FlashItem objects by deserialising the stored JSON.
 * A failed save is swallowed without a result, and a failed read becomes null.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Selnerex.Mobile.Core.Data;
using Selnerex.Mobile.Core.Helpers;
using Selnerex.Mobile.Core.Models;
using Selnerex.Mobile.Core.Services.IServicesSql;
using Newtonsoft.Json;
using SQLite;
using Xamarin.Forms;

namespace Selnerex.Mobile.Data
{
    public class FlashItemSqlService:BaseDataClass<FlashItemSql>,IFlashItemSqlService
    {
        public FlashItemSqlService()
        {
        }

        public async Task SaveFlashItem(FlashItem flashItem,Guid projectId)
        {
            
                try
                {
                    var _detabase = await GetConnection();
                    var newFlashItem = new FlashItemSql()
                    {
                        FlashId = flashItem.FlashId,
                        FlashType = flashItem.FlashType,
                        EquipmentId = flashItem.EquipmentId,
                        Name = flashItem.Name,
                        Tag = flashItem.Tag,
                        ProjectId = projectId
                    };
                    // The JSON is taken from the incoming item, so GetFlashItems hands back the
                    // serialised object rather than values rebuilt from the copied columns.
                    newFlashItem.FlashItemString = JsonConvert.SerializeObject(flashItem);
                    // INSERT OR REPLACE overwrites a row with the same primary key; the count in
                    // success is not returned, and the task completes the same way whether or not
                    // the write succeeded.
                    var success = await _detabase.InsertOrReplaceAsync(newFlashItem).ConfigureAwait(false);
                }
                catch (Exception)
                {
                
                }
            
        }

        public async Task<List<FlashItem>> GetFlashItems(Guid projectId,Guid equipment,string flashTypeIds, string searchText)
        {
            try
            {
                var _database = await GetConnection();
                // An empty table returns null before flashTypeIds is even parsed.
                if (await _database.Table<FlashItemSql>().CountAsync().ConfigureAwait(false) < 1) return null;
                var flashItems = new List<FlashItem>();

                var flashItemsSql = new List<FlashItemSql>();
                // flashTypeIds is a comma-separated list of integers, e.g. "2,5" gives [2, 5] and
                // one query per type; a non-numeric entry makes int.Parse throw, which the catch
                // turns into null.
                var typeIds = Array.ConvertAll(flashTypeIds.Split(','), int.Parse);
                foreach (var type in typeIds)
                {
                    // Without search text, only project, equipment and type filter the rows;
                    // otherwise Name or Tag must also contain the text.
                    if (string.IsNullOrWhiteSpace(searchText))
                        flashItemsSql.AddRange(new List<FlashItemSql>(await _database.Table<FlashItemSql>()
                            .Where(p => p.ProjectId == projectId && p.EquipmentId == equipment && p.FlashType == type).ToListAsync().ConfigureAwait(false)));
                    else
                        flashItemsSql.AddRange(new List<FlashItemSql>(await _database.Table<FlashItemSql>().Where(p =>
                            p.ProjectId == projectId && p.EquipmentId == equipment && p.FlashType == type &&
                            (p.Name.Contains(searchText) || p.Tag.Contains(searchText))).ToListAsync().ConfigureAwait(false)));
                }

                foreach (var flashItemSql in flashItemsSql.Distinct().ToList())
                {
                    // A stored string that fails to deserialise throws, and the whole call then
                    // returns null instead of a partial list.
                    var itemObject = JsonConvert.DeserializeObject<FlashItem>(flashItemSql.FlashItemString);
                    flashItems.Add(itemObject);
                }

                return flashItems;
            }
            catch (Exception)
            {

                return null;
            }
        }
             
        /// <summary>
        /// Primary-key lookup; GetAsync throws on a missing key, and the catch turns that into
        /// null.
        /// </summary>
        private async Task<FlashItemSql> GetById(Guid id)
        {
            try
            {
                var _database = await GetConnection();
                var flashItem = await _database.GetAsync<FlashItemSql>(id);
                return flashItem;
            }
            catch (Exception)
            {
                return null;
            }
        }
    }
}
