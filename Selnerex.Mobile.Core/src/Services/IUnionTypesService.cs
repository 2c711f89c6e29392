/*
 * One awaitable call that returns the whole list of union types and takes no arguments.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using Selnerex.Mobile.Core.Models;

namespace Selnerex.Mobile.Core.Services
{
    public interface IUnionTypesService
    {
        Task<List<UnionModel>> GetUnionTypes();
    }
}
