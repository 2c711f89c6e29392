/*
 * Single awaitable call that returns the list of material models, with no filter arguments.
 */
using Selnerex.Mobile.Core.Models;
using System.Threading.Tasks;
using System.Collections.Generic;

namespace Selnerex.Mobile.Core.Services
{
    public interface IPipemaxService
    {
        Task<List<MaterialModel>> GetMaterial();
    }
}
