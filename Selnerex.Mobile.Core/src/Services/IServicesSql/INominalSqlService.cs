/*
 * Stores a NominalsInput under a planned asset method id, reads one back by that id, and deletes
 * all nominal inputs, reporting a bool.
 */
using Selnerex.Mobile.Core.Models;
using System.Threading.Tasks;
using Xamarin.Forms;

namespace Selnerex.Mobile.Core.Services.IServicesSql
{
    public interface INominalSqlService
    {
        Task InsertNominalInDb(NominalsInput nominal, System.Guid plannedAssetMethodId);
        Task<bool> DeleteNominalsInputsFromDb();
        Task<NominalsInput> SelectNominalFromDb(System.Guid plannedAssetMethodId);
    }
}
