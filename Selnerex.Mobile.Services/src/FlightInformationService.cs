/*
 * Fetches flight-information data for a project. It reads the equipment for a contract's shift and
 * the RER summary for one piece of equipment, each through one stateless Get decoded by a
 * ServiceResultDeserializer.
 */
using Selnerex.Mobile.Core.Models;
using Selnerex.Mobile.Core.Services;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace Selnerex.Mobile.Services
{
    public class FlightInformationService : IFlightInformationsService
    {
        /// <summary>
        /// Returns equipment, not shift records: the project and contract ids go into
        /// ServiceUrls.GetMyShiftData, and the reply is decoded as a list of Equipment.
        /// </summary>
        public async Task<List<Equipment>> GetMyShiftInformation(Guid projectId, Guid contractId)
        {
            var request = new ServiceBase<List<Equipment>>(new ServiceResultDeserializer<List<Equipment>>());
            var response = await request.Get(ServiceUrls.GetMyShiftData(projectId, contractId));
            return response;
        }

        public async Task<FlightInformationRERModel> GetRers(Guid projectId, Guid equipmentId)
        {
            var request = new ServiceBase<FlightInformationRERModel>(new ServiceResultDeserializer<FlightInformationRERModel>());
            var response = await request.Get(ServiceUrls.GetFlightInformationRerByProjectIdAndEquipment(projectId, equipmentId));
            return response;
        }
    }
}
