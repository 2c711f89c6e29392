/*
 * Two awaitable queries keyed by project: the equipment list for a contract, and a
 * FlightInformationRERModel for one equipment.
 */
using Selnerex.Mobile.Core.Models;
using System.Threading.Tasks;
using System.Collections.Generic;
using System;

namespace Selnerex.Mobile.Core.Services
{
    public interface IFlightInformationsService
    {
        Task<List<Equipment>> GetMyShiftInformation(Guid projectId, Guid contractId);
        Task<FlightInformationRERModel> GetRers(Guid projectId, Guid equipmentId);
    }
}
