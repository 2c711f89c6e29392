/*
 * Local store for color model 3D types; saving and deleting return an int, and reading returns the
 * full list.
 */
using Selnerex.Mobile.Core.Models;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace Selnerex.Mobile.Core.Services
{
    public interface IColorModel3DSqlService
    {
        Task<int> SaveColorModel3dTypes(List<ColorModel3DType> list);
		Task<int> DeleteAll();
        Task<List<ColorModel3DType>> GetAllColorModel3dTypes();
    }
}
