/*
 * Caches EquipmentType rows. It can save a list, read all types with duplicates removed, fetch or
 * delete one by Guid, or wipe the table. Only SaveList catches errors, logging them and returning
 * false. Every other method lets exceptions reach the caller, including GetById when the id is not
 * found.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Collections.ObjectModel;
using System.Threading.Tasks;
using Selnerex.Mobile.Core.Helpers;
using Selnerex.Mobile.Core.Models;
using Selnerex.Mobile.Core.Services.IServicesSql;


namespace Selnerex.Mobile.Data
{
    public class EquipmentTypeSqlService : BaseDataClass<EquipmentType>, IEquipmentTypeSqlService
    {
        public async System.Threading.Tasks.Task<int> DeleteById(Guid id)
        {
            var database = await GetConnection();
            // Returns the count of deleted rows, 0 when nothing matched.
            return await database.DeleteAsync<EquipmentType>(id);
        }

        public async System.Threading.Tasks.Task<ObservableCollection<EquipmentType>> GetAll()
        {
            var database = await GetConnection();
            var number = await database.Table<EquipmentType>().CountAsync();

            // An empty table returns null instead of an empty collection.
            if (number < 1)
            {
                return null;
            }

            // Keeps one row per EquipmentTypeId. For example, rows with ids X, X, Y give two
            // entries: the first X and then Y.
            return new ObservableCollection<EquipmentType>((await database.Table<EquipmentType>().ToListAsync().ConfigureAwait(false))
                .DistinctBy(et => et.EquipmentTypeId).ToList());
        }

        public async System.Threading.Tasks.Task<bool> SaveList(List<EquipmentType> items)
        {
            try
            {
                // True only when at least one row was written. An empty input list therefore gives
                // false.
                return await (await GetConnection()).InsertOrReplaceAllAsync(items, true).ConfigureAwait(false) > 0;
            }
            catch (Exception e)
            {
                Console.WriteLine(e.Message);
                return false;
            }
        }

        public async System.Threading.Tasks.Task<int> DeleteAll()
        {

            // Returns the number of rows removed.
            return await (await GetConnection()).DeleteAllAsync<EquipmentType>().ConfigureAwait(false);
        }

        public async System.Threading.Tasks.Task<EquipmentType> GetById(Guid id)
        {
            // sqlite-net's GetAsync throws when no row has this key, and here that exception is
            // not caught.
            return await (await GetConnection()).GetAsync<EquipmentType>(id).ConfigureAwait(false);
        }
    }
}
