/*
 * Fetches remaining-life data for TML points, measurement events and 3D points from the platform
 * API. Every method builds its own ServiceBase paired with a ServiceResultDeserializer of the same
 * result type. It asks ServiceUrls for the endpoint, then awaits a GET, or a POST when the method
 * sends a body. No state is kept between calls, so the methods can be called in any order.
 */
using Selnerex.Mobile.Core.Models;
using Selnerex.Mobile.Core.Services;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace Selnerex.Mobile.Services
{
    /// <summary>
    /// Remaining-life analyses of TML points from the platform API, read through the result
    /// wrapper.
    /// </summary>
    public class RemainingLifeService : IRemainingLifeService
    {
        /// <summary>
        /// The point id only shapes the URL that ServiceUrls builds; the awaited Get supplies the
        /// whole result.
        /// </summary>
        public async Task<RemainingLifeTmlPointModel> GetRemainingLifeTmlPoint(Guid id)
        {
            var request = new ServiceBase<RemainingLifeTmlPointModel>(new ServiceResultDeserializer<RemainingLifeTmlPointModel>());
            return await request.Get(ServiceUrls.GetRemainingLifeTmlPoint(id));
        }

        /// <summary>
        /// The response is read as a list of Project, so each measurement event comes back as a
        /// Project.
        /// </summary>
        public async Task<List<Project>> GetMeasurementEvent(Guid id)
        {
            var request = new ServiceBase<List<Project>>(new ServiceResultDeserializer<List<Project>>());
            return await request.Get(ServiceUrls.GetMeasurementEvent(id));
        }

        /// <summary>
        /// The two project ids and the optional extraMonth are all handed to ServiceUrls, which
        /// decides how a null extraMonth appears in the URL.
        /// </summary>
        public async Task<RemainingPeriodModel> GetRemainingLifeMonthTmlPoint(Guid tmlPointId, Guid projectIdInit, Guid projectIdEnd, int? extraMonth = null)
        {
            var request = new ServiceBase<RemainingPeriodModel>(new ServiceResultDeserializer<RemainingPeriodModel>());
            return await request.Get(ServiceUrls.GetRemainingLifeMonthTmlPoint(tmlPointId, projectIdInit, projectIdEnd, extraMonth));
        }

        public async Task<List<Project>> GetRemainingLifeMeasurementEventByEquipmentId(Guid id)
        {
            var request = new ServiceBase<List<Project>>(new ServiceResultDeserializer<List<Project>>());
            return await request.Get(ServiceUrls.GetRemainingLifeMeasurementEventByEquipmentId(id));
        }

        /// <summary>
        /// A POST rather than a GET, because the 3D point model travels as the request body.
        /// </summary>
        public async Task<RemainingLife3dModel> RemainingLife3dPoints(RemainingLife3dPointModel remainingLife3dPoint)
        {
            var request = new ServiceBase<RemainingLife3dModel>(new ServiceResultDeserializer<RemainingLife3dModel>());
            return await request.Post(ServiceUrls.RemainingLife3dPoints(), remainingLife3dPoint);
        }

        /// <summary>
        /// Also a POST; the report request goes in the body and the report comes back as a File
        /// model.
        /// </summary>
        public async Task<File> GetRemainingLife3dPointReport(RemainingLife3dPointReport remainingLife3dPointReport)
        {
            var request = new ServiceBase<File>(new ServiceResultDeserializer<File>());
            return await request.Post(ServiceUrls.RemainingLife3dPointReport(), remainingLife3dPointReport);
        }
    }
}
