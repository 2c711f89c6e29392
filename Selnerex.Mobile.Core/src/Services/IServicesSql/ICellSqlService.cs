/*
 * Cell store keyed by planned asset method id, with a bulk insert, a delete-all that reports a
 * bool, and a read filtered by a type string. The Cell alias selects the model type over
 * Xamarin.Forms.Cell.
 */
using Selnerex.Mobile.Core.Models;
using System.Collections.Generic;
using System.Threading.Tasks;
using Xamarin.Forms;
using Cell = Selnerex.Mobile.Core.Models.Cell;

namespace Selnerex.Mobile.Core.Services.IServicesSql
{
    public interface ICellSqlService
    {
        Task InsertCellsInDb(List<Cell> cells, System.Guid plannedAssetMethodId);
        Task<bool> DeleteCellsFromDb();
        Task<List<Cell>> SelectCellsByTypeFromDb(System.Guid plannedAssetMethodId, string type);
    }
}
