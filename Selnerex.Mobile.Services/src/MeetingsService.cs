/*
 * Reads a user's commitments and a meeting, and posts notes on a commitment. Each method makes one
 * request through a new ServiceBase with a ServiceResultDeserializer. The caller's version number
 * is passed straight into each ServiceUrls builder, so all three calls need it.
 */
using Selnerex.Mobile.Core.Models;
using Selnerex.Mobile.Core.Services;
using System;
using System.Threading.Tasks;

namespace Selnerex.Mobile.Services
{
    public class MeetingsService : IMeetingsService
    {
        public async Task<DtoPaginated<CommitmentModel>> MyCommitments(int version, Guid projectId, int page, int size, string searchText)
        {
        var request = new ServiceBase<DtoPaginated<CommitmentModel>>(new ServiceResultDeserializer<DtoPaginated<CommitmentModel>>());

            // Page, size and searchText go to the URL unchanged; the paginated wrapper brings back
            // that page of commitments.
            var response = await request.Get(ServiceUrls.MyCommitments(version, projectId, page, size, searchText));

            return response;
        }

        public async Task<MeetingModel> MeetingsById(int version, Guid guid)
        {
            var request = new ServiceBase<MeetingModel>(new ServiceResultDeserializer<MeetingModel>());

            var response = await request.Get(ServiceUrls.MeetingsById(version, guid));

            return response;
        }

        public async Task<CommitmentModel> AddCommitmentNote(int version, Guid commitmentId, CommitmentModel commitment)
        {
            var request = new ServiceBase<CommitmentModel>(new ServiceResultDeserializer<CommitmentModel>());

            // The commitment id goes in the URL and the commitment object in the POST body; the
            // server's copy is returned.
            var response = await request.Post(ServiceUrls.AddCommitmentNote(version, commitmentId), commitment);

            return response;
        }

    }
}
