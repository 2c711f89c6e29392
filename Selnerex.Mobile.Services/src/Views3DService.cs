/*
 * Deletes, lists and saves 3D views through ServiceBase, building a new service with a matching
 * deserializer for each call. Every method catches all exceptions, logs the message to the console
 * and returns null. Callers therefore cannot tell a failure apart from an empty result without
 * checking for null.
 */
using Selnerex.Mobile.Core.Models;
using Selnerex.Mobile.Core.Services;
using System;
using System.Threading.Tasks;

namespace Selnerex.Mobile.Services
{
    public class Views3DService : IViews3DService
    {
        public Views3DService()
        {

        }

        public async Task<View3D> DeleteView3D(Guid view3D)
        {
            try
            {
                var service = new ServiceBase<View3D>(new
                NormalDeserializer<View3D>());

                // The deleted view as returned by the service is passed back to the caller.
                return await service.Delete(ServiceUrls.DeleteView3D(view3D), false);
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.Message);
                return null;
            }
        }

        public async Task<View3DResult> GetViews3D(Guid projectId, Guid assetId)
        {
            try
            {
                // Views are looked up by the pair of project and asset ids, both placed into the
                // URL.
                var service = new ServiceBase<View3DResult>(new
                NormalDeserializer<View3DResult>());

                return await service.Get(ServiceUrls.GetViews3D(projectId, assetId));
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.Message);
                return null;
            }
        }

        /// <summary>
        /// The result is typed as object, so callers must cast it to use the saved view.
        /// </summary>
        public async Task<object> SaveView3D(View3D view)
        {
            try
            {
                // Saving uses ServiceResultDeserializer, while delete and get use
                // NormalDeserializer.
                var service = new ServiceBase<View3D>(new
                ServiceResultDeserializer<View3D>());

                return await service.Post(ServiceUrls.AddView3D(), view);
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.Message);
                return null;
            }
        }
    }
}
