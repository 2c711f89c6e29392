/*
 * Caches the list of ColorModel3DType rows. It can wipe the table, read all rows, or bulk-write a
 * list. Only the save catches errors and reports them as 0. Delete and read let exceptions reach
 * the caller.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Selnerex.Mobile.Core.Helpers;
using Selnerex.Mobile.Core.Models;
using Selnerex.Mobile.Core.Services;

namespace Selnerex.Mobile.Data
{
    public class ColorModel3dSqlService : BaseDataClass<ColorModel3DType>, IColorModel3DSqlService
    {

        public async Task<int> DeleteAll()
        {
            var database = await GetConnection();
            // Returns how many rows were deleted.
            return await database.DeleteAllAsync<ColorModel3DType>();
        }
        public async Task<List<ColorModel3DType>> GetAllColorModel3dTypes()
        {
            var database = await GetConnection();
            // An empty table yields an empty list.
            return await database.Table<ColorModel3DType>().ToListAsync();
        }

        public async Task<int> SaveColorModel3dTypes(List<ColorModel3DType> list)
        {
            try
            {
                var database = await GetConnection();
                // Passes false as the second argument, where most other services in this folder
                // pass true.
                return await database.InsertOrReplaceAllAsync(list, false);
            }
            catch (Exception)
            {
                return 0;
            }
        }
    }
}
