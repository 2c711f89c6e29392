/*
 * Versioned meeting calls in which every method takes an int version before its ids. They return a
 * page of commitments, one meeting, or a commitment after a note is added.
 */
using System;
using System.Threading.Tasks;
using Selnerex.Mobile.Core.Models;

namespace Selnerex.Mobile.Core.Services
{
    public interface IMeetingsService
    {
        Task<DtoPaginated<CommitmentModel>> MyCommitments(int version, Guid projectId, int page, int size, string searchText);
        Task<MeetingModel> MeetingsById(int version, Guid guid);
        Task<CommitmentModel> AddCommitmentNote(int version, Guid commitmentId, CommitmentModel commitment);
    }
}
