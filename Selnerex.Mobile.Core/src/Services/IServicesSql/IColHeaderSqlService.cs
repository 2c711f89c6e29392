/*
 * Column header store keyed by planned asset method id, with a bulk insert, a delete-all that
 * reports a bool, and a read of one method's headers.
 */
using Selnerex.Mobile.Core.Models;
using System.Collections.Generic;
using System.Threading.Tasks;
using Xamarin.Forms;

namespace Selnerex.Mobile.Core.Services.IServicesSql
{
    public interface IColHeaderSqlService
    {
        Task InsertColHeadersInDb(List<ColHeader> colHeaders, System.Guid plannedAssetMethodId);
        Task<bool> DeleteColHeadersFromDb();
        Task<List<ColHeader>> SelectColHeadersFromDb(System.Guid plannedAssetMethodId);
    }
}
