/*
 * Flash type store that saves one flash type or a list, each returning an int, and reads all of
 * them.
 */
using Selnerex.Mobile.Core.Models;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace Selnerex.Mobile.Core.Services.IServicesSql
{
    public interface IFlashTypeSqlService
    {
        Task<int> SaveFlashType(FlashType flash);
        Task<int> SaveFlashTypes(List<FlashType> flashes);
        Task<List<FlashType>> GetAllFlashType();
    }
}
