/*
 * Uploads and fetches file records. Single and batch uploads each post their payload and return
 * the decoded result. Lookups work either by one entity id with an entity name and app number, or
 * by a list of entity ids. Every call decodes with NormalDeserializer, and no state is kept.
 */
using Selnerex.Mobile.Core.Models;
using Selnerex.Mobile.Core.Services;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace Selnerex.Mobile.Services
{
    public class FileService : IFileService
    {
        public async Task<Core.Models.File> SendFile(Core.Models.File file)
        {
            var request = new ServiceBase<Core.Models.File>(new NormalDeserializer<Core.Models.File>());
            var response = await request.Post(ServiceUrls.PostFile(), file);
            return response;
        }
        public async Task<List<Core.Models.File>> GetFileByEntityId(Guid entityId, string entity, int app)
        {
            var request = new ServiceBase<List<Core.Models.File>>(new NormalDeserializer<List<Core.Models.File>>());
            var response = await request.Get(ServiceUrls.GetFileByEntityId(entityId, entity, app));
            return response;
        }

        /// <summary>
        /// The whole list goes in one Post, and the server's reply list is returned, not the list
        /// that was passed in.
        /// </summary>
        public async Task<List<Core.Models.File>> PostCollection(List<Core.Models.File> files)
        {
            var request = new ServiceBase<List<Core.Models.File>>(new NormalDeserializer<List<Core.Models.File>>());
            var response = await request.Post(ServiceUrls.SaveCollection(), files);
            return response;
        }

        /// <summary>
        /// The ids go to Post as its payload rather than into the URL, so this lookup is a Post
        /// even though it only reads data.
        /// </summary>
        public async Task<List<Core.Models.File>> GetFileByEntityIds(List<Guid> ids)
        {
            var request = new ServiceBase<List<Core.Models.File>>(new NormalDeserializer<List<Core.Models.File>>());
            var response = await request.Post(ServiceUrls.GetFileByEntityIds(), ids);
            return response;
        }
    }
}
