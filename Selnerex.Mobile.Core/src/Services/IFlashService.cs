/*
 * Declares the flash operations callers await. It covers a flash type lookup, a set of post
 * methods that each take a Flash and return a Flash, paginated and single-item queries keyed by
 * project, equipment and type, and report and PDF retrieval. The interface holds no state, so
 * callers rely only on these signatures.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using Selnerex.Mobile.Core.Models;

namespace Selnerex.Mobile.Core.Services
{
    public interface IFlashService
    {
        Task<List<FlashType>> GetFlashTypes();
        Task<Flash> PostRer(Flash flash);
        Task<Flash> PostGi(Flash flash);
        Task<Flash> PostPre(Flash flash);
        Task<Flash> PostFre(Flash flash);
        Task<Flash> PostTr(Flash flash);
        Task<Flash> PostRerA(Flash flash);
        Task<Flash> PostSla(Flash flash);
        Task<Flash> PostFc(Flash flash);
        Task<Flash> PostCl(Flash flash);
        /// <summary>
        /// flashTypeIds arrives as one string rather than a list. searchText is optional here but
        /// required in GetFlashTypesPaginated below.
        /// </summary>
        Task<DtoPaginated<FlashItem>> GetByFlashTypesEquipmentIdProjectId(
            System.Guid projectId,
            System.Guid equipmentId,
            string flashTypeIds,
            int page,
            int pageSize,
            string searchText = ""
            );
        /// <summary>
        /// Takes the same parameters as the query above, but searchText has no default and the page
        /// holds full Flash objects instead of FlashItem.
        /// </summary>
        Task<DtoPaginated<Flash>> GetFlashTypesPaginated(
            System.Guid projectId,
            System.Guid equipmentId,
            string flashTypeIds,
            int page,
            int pageSize,
            string searchText
            );
        Task<Flash> GetRerByPartId(System.Guid assetId);
        /// <summary>
        /// The flash type is an int here and in GetFlashPDF, but GetFlashConsolidateReport takes it
        /// as a string.
        /// </summary>
        Task<Flash> GetFlashByIdAndType(System.Guid flashId, int type);
        Task<FlashReport> GetFlashConsolidateReport(System.Guid projectId, string type, System.Guid equipmentId);
        Task<File> GetFlashPDF(System.Guid flashId, int type);
    }
}
