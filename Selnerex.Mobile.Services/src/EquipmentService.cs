/*
 * Lists the equipment of one branch that has a given type. Both ids go into the ServiceUrls route,
 * and the reply is decoded by ServiceDeserializer into a list.
 */
using Selnerex.Mobile.Core.Models;
using Selnerex.Mobile.Core.Services;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace Selnerex.Mobile.Services
{
    public class EquipmentService : IEquipmentService
    {
        public async Task<List<Equipment>> GetEquipmentByBranchAndType(Guid branchId, Guid typeId)
        {
            var request = new ServiceBase<List<Equipment>>(new ServiceDeserializer<List<Equipment>>());
            var response = await request.Get(ServiceUrls.GetEquipmentByBranchAndType(branchId, typeId));
            return response;
        }
    }
}
