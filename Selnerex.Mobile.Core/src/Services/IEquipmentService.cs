/*
 * Lists the equipment of one branch that has a given equipment type id.
 */
using Selnerex.Mobile.Core.Models;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace Selnerex.Mobile.Core.Services
{
    public interface IEquipmentService
    {
        Task<List<Equipment>> GetEquipmentByBranchAndType(System.Guid branchId, System.Guid typeId);
    }
}
