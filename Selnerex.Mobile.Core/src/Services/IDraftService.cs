/*
 * Sends one Draft and returns a Draft; Resend treats a null result as not sent.
 */
using Selnerex.Mobile.Core.Models;
using System.Threading.Tasks;

namespace Selnerex.Mobile.Core.Services
{
    public interface IDraftService
    {
        Task<Draft> SendDraft(Draft favoriteAsset);
    }
}
