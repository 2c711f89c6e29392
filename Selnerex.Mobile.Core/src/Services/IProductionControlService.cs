/*
 * Production control calls: post a model and get it back, list controls filtered by project,
 * company and area ids, and fetch the files of one control.
 */
using Selnerex.Mobile.Core.Models;
using System.Threading.Tasks;
using System.Collections.Generic;
using System;

namespace Selnerex.Mobile.Core.Services
{
    public interface IProductionControlService
    {
        Task<ProductionControlModel> PostProductionControls(ProductionControlModel productionControl);
        Task <List<ProductionControlModel>> GetProductionControls(Guid projectId, Guid companyId, Guid areaId);
        Task<List<File>> GetProductionControlFiles(Guid productionControlId);
    }
}
