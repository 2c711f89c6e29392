/*
 * Remaining-life queries on TML points and measurement events, plus 3D point calculations and a 3D
 * report returned as a File.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Selnerex.Mobile.Core.Models;

namespace Selnerex.Mobile.Core.Services
{
    public interface IRemainingLifeService
    {
        Task<RemainingLifeTmlPointModel> GetRemainingLifeTmlPoint(System.Guid id);
        Task<List<Project>> GetMeasurementEvent(System.Guid id);
        /// <summary>
        /// Takes a TML point id plus a start and an end project id. extraMonth is a nullable int
        /// that defaults to null, so callers may leave it out.
        /// </summary>
        Task<RemainingPeriodModel> GetRemainingLifeMonthTmlPoint(System.Guid tmlPointId, System.Guid projectIdInit, System.Guid projectIdEnd, int? extraMonth = null);
        Task<List<Project>> GetRemainingLifeMeasurementEventByEquipmentId(System.Guid id);
        Task<RemainingLife3dModel> RemainingLife3dPoints(RemainingLife3dPointModel remainingLife3dPoint);
        Task<File> GetRemainingLife3dPointReport(RemainingLife3dPointReport remainingLife3dPointReport);
    }
}
