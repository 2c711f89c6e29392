/*
 * Reads the 3D views of an asset within a project, saves one view returning an object, and deletes
 * one by Guid.
 */
using Selnerex.Mobile.Core.Models;
using System.Threading.Tasks;
using System;

namespace Selnerex.Mobile.Core.Services
{
    public interface IViews3DService
    {
        Task<View3DResult> GetViews3D(Guid projectId, Guid assetId);
        Task<object> SaveView3D(View3D view);
        Task<View3D> DeleteView3D(Guid view3D);
    }
}
