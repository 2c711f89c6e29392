/*
 * Retries sending work that was stored locally: TML points, TML updates, planned TMLs,
 * observations, and singularities with their statuses, photos and image marks. Queue sets the
 * Settings flag and starts TaskToResend, which loops while that flag is set. Each round runs the
 * eight senders at once when there is internet access, then waits five minutes and recomputes the
 * flag from the local stores. Each sender posts its items one by one and deletes the local copy
 * only after the service reports success, so unsent items stay for a later round.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Threading.Tasks;
using Selnerex.Mobile.Core.Models;
using static Selnerex.Mobile.Core.Services.Context;
using Newtonsoft.Json;
using Xamarin.Essentials;

namespace Selnerex.Mobile.Core.Helpers
{
    public class ResendHelper
    {
        /// <summary>
        /// The single instance returned by Current. IsRunning lives on it, so everyone who goes
        /// through Current shares that state.
        /// </summary>
        static ResendHelper resend;

        public static ResendHelper Current => resend ?? (resend = new ResendHelper());

        /// <summary>
        /// Set true by the loop and by each sender when it starts, and set false in each sender's
        /// finally block. Queue reads it to decide whether to start the loop.
        /// </summary>
        public bool IsRunning;

        /// <summary>
        /// Called after saving into one of its queues: marks the queue as holding elements and
        /// starts the loop unless it is running.
        /// </summary>
        public void Queue()
        {
            Settings.HasElementInQueue = true;
            if (!IsRunning)
            {
                TaskToResend();
            }
        }

        /// <summary>
        /// Because the method is async void, Queue returns at the first await and the loop
        /// continues in the background. The loop stops once Settings.HasElementInQueue reads false
        /// at the top of a round.
        /// </summary>
        public async void TaskToResend()
        {
            while (Settings.HasElementInQueue)
            {
                IsRunning = true;
                // Without internet access the senders are skipped for this round, but the wait and
                // the recheck still run.
                if (Connectivity.NetworkAccess == NetworkAccess.Internet)
                {
                    // WhenAll goes on only after every sender has ended.
                    await Task.WhenAll(RunTaskCheckTmlPointToSend(), RunTaskCheckTmlUpdatedToSend(), RunTaskObservationsToSend(),
                        RunTaskPlannedTmlToSend(),RunTaskSingularitiesToSend(), RunTaskSingularitiesStatusToSend(),
                        RunTaskSingularitiesPhotoToSend(),RunTaskSingularitiesImageMarksToSend());
                }
                // Waits 300000 ms, five minutes, between rounds.
                await Task.Delay(300000);
                HasMoreElements();
            }
        }
        /// <summary>
        /// Reads the four inspection plan lists and the four singularity queue flags one after
        /// another. It then writes the combined answer to Settings.HasElementInQueue, which the
        /// loop tests.
        /// </summary>
        private async void HasMoreElements()
        {
            var tml = await InspectionPlanSqlService.SelectAllTmlPointsFromDb();
            var updates = await InspectionPlanSqlService.SelectAllTmlUpdatesFromDb();
            var plannedTml = await InspectionPlanSqlService.SelectPlannedTMLFromDb();
            var observations = await InspectionPlanSqlService.GetObservationsFromDb();
            var singularity = await SingularitySqlService.HasInQueue();
            var singularityStatus = await SingularityStatusSqlService.HasInQueue();
            var singularityPhoto = await SingularityPhotoSqlService.HasInQueue();
            var singularityImageMarks = await SingularityImageMarksService.HasInQueue();
            // The queue counts as not empty when any of the eight local stores still holds an
            // item.
            var result = tml.Any() || updates.Any() || plannedTml.Any() || singularity || singularityStatus || singularityPhoto || singularityImageMarks;
            // Observations may come back null. With ?? false a null list counts as empty instead
            // of throwing.
            result = result || (observations?.Any() ?? false);
            if (result)
            {
                Settings.HasElementInQueue = true;
            }
            else
            {
                Settings.HasElementInQueue = false;
            }
        }
        
        /// <summary>
        /// Sends each stored TML point by its TmlId. A null result leaves the point stored; a
        /// non-null result deletes it locally and shows a toast.
        /// </summary>
        private async Task RunTaskCheckTmlPointToSend()
        {
            try
            {
                IsRunning = true;
                var measurements = await InspectionPlanSqlService.SelectAllTmlPointsFromDb();
                foreach (var tmlPoint in measurements)
                {
                    var result = await InspectionPlanService.SetTmlPointById(tmlPoint, tmlPoint.TmlId);

                    if (result == null)
                        continue;

                    await InspectionPlanSqlService.DeleteTmlPointsFromDb(tmlPoint.Id);
                    Toast.ShowToast(ResourceContainerService.GetString("LocalTMLStoredSent"));
                }

            }
            catch (Exception e)
            {
                // An exception ends the rest of this store's pass for the round, and only its
                // message is written to the console.
                Console.WriteLine(e.Message);
            }
            finally
            {
                IsRunning = false ;
            }

        }
        /// <summary>
        /// For each row from SelectAllTmlUpdatesFromDb, the inner loop walks every row from
        /// GetAllTmlUpdates. Each row's Data holds a JSON list of PatchModel, which is sent as a
        /// patch to the point whose id is parsed from TmlPointId.
        /// </summary>
        private async Task RunTaskCheckTmlUpdatedToSend()
        {
            try
            {
                IsRunning = true; 
                var tmlUpdated = await InspectionPlanSqlService.SelectAllTmlUpdatesFromDb();
                foreach (var tmlPoint in tmlUpdated)
                {
                    var LocalTmlPoints = await InspectionPlanSqlService.GetAllTmlUpdates();
                    foreach (var point in LocalTmlPoints)
                    {
                        var patchPoint = JsonConvert.DeserializeObject<List<PatchModel>>(point.Data);
                        // new Guid throws on a malformed TmlPointId, and the catch then ends the
                        // whole pass.
                        var result = await InspectionPlanService.UpdateTmlPointById(patchPoint, new Guid(point.TmlPointId));

                        if (result == null)
                            continue;

                        await InspectionPlanSqlService.DeleteTmlUpdate(point.Id);
                        Toast.ShowToast(ResourceContainerService.GetString("UpdateStoredSent"));
                    }
                }

            }
            catch (Exception e)
            {
                Console.WriteLine(e.Message);
            }
            finally
            {
                IsRunning = false;
            }
        }
        /// <summary>
        /// Here the service answers with a bool, and false keeps the planned TML. On success the
        /// item is deleted by PlannedTmlId and the same toast as for a TML update is shown.
        /// </summary>
        private async Task RunTaskPlannedTmlToSend()
        {
            try
            {
                IsRunning = true;
                var plannedTmls = await InspectionPlanSqlService.SelectPlannedTMLFromDb();
                foreach (var item in plannedTmls)
                {
                    var result = await InspectionPlanService.SetMeasurementEquipment(item);

                    if (result == false)
                        continue;

                    await InspectionPlanSqlService.DeletePlannedTMLFromDb(item.PlannedTmlId);
                    Toast.ShowToast(ResourceContainerService.GetString("UpdateStoredSent"));

                }

            }
            catch (Exception e)
            {
                Console.WriteLine(e.Message);
            }
            finally
            {
                IsRunning = false;
            }
        }
        /// <summary>
        /// Unlike the TML senders, this one shows no toast after a send.
        /// </summary>
        private async Task RunTaskObservationsToSend()
        {
            try
            {
                IsRunning = true;
                var observations = await InspectionPlanSqlService.GetObservationsFromDb();
                foreach (var observation in observations)
                {
                    // A null result keeps the observation for a later round.
                    var result = await InspectionPlanService.AddObservation(observation, observation.PlannedAssetMethodId);
                    if (result == null)
                        continue;

                    await InspectionPlanSqlService.DeleteObservationFromDb(observation.Id);
                }
            }
            catch (Exception e)
            {
                Console.WriteLine(e.Message);
            }
            finally
            {
                IsRunning = false;
            }
        }
        /// <summary>
        /// Each queued singularity stores its discontinuities and two files as JSON text. These are
        /// deserialized back into objects before CreateSingularity, and the row is deleted by
        /// SingularitySqlId when the result is non-null.
        /// </summary>
        private async Task RunTaskSingularitiesToSend()
        {
            try
            {
                IsRunning = true;
                var singularities = await SingularitySqlService.GetAllInQueue();
                foreach (var singularity in singularities)
                {
                    singularity.Discontinuities = JsonConvert.DeserializeObject<List<DiscontinuityTypeModel>>(singularity.DiscontinuitiesText);
                    singularity.FileDiscontinuity = JsonConvert.DeserializeObject<File>(singularity.FileDiscontinuityText);
                    singularity.FileCroquisAndDiscontinuity = JsonConvert.DeserializeObject<File>(singularity.FileCroquisAndDiscontinuityText);
                    
                    var result = await SingularityService.CreateSingularity(singularity);

                    if (result == null)
                        continue;

                    await SingularitySqlService.DeleteById(singularity.SingularitySqlId);
                }

            }
            catch (Exception e)
            {
                // Here an exception ends the pass with nothing logged, unlike the inspection plan
                // senders.
                return;
            }
            finally
            {
                IsRunning = false;
            }
        }
        /// <summary>
        /// SingularityIdsString holds a JSON list of Guids, which is restored before the status is
        /// sent. A false result keeps the row.
        /// </summary>
        private async Task RunTaskSingularitiesStatusToSend()
        {
            try
            {
                IsRunning = true;
                var singularityStatuses = await SingularityStatusSqlService.GetAllInQueue();
                foreach (var singularityStatus in singularityStatuses)
                {
                    singularityStatus.SingularityIds = JsonConvert.DeserializeObject<List<Guid>>(singularityStatus.SingularityIdsString);

                    var result = await SingularityService.SetSingularityStatus(singularityStatus);

                    if (result == false)
                        continue;

                    await SingularityStatusSqlService.DeleteById(singularityStatus.Id);
                }

            }
            catch (Exception e)
            {
                return;
            }
            finally
            {
                IsRunning = false;
            }
        }
        /// <summary>
        /// IsRelease decides which of the two photo endpoints gets the photo. Either way, false
        /// keeps the row and true deletes it by Id.
        /// </summary>
        private async Task RunTaskSingularitiesPhotoToSend()
        {
            try
            {
                IsRunning = true;
                var singularityPhotos = await SingularityPhotoSqlService.GetAllInQueue();
                foreach (var singularityPhoto in singularityPhotos)
                {
                    singularityPhoto.File = JsonConvert.DeserializeObject<File>(singularityPhoto.FileString);
                    var result = false;
                    if (singularityPhoto.IsRelease)
                    {
                        result = await SingularityService.AddRealPhotoRelease(singularityPhoto);
                    }
                    else
                    {
                        result = await SingularityService.AddRealPhotoMarks(singularityPhoto);
                    }

                    if (result == false)
                        continue;

                    await SingularityPhotoSqlService.DeleteById(singularityPhoto.Id);
                }

            }
            catch (Exception e)
            {
                return;
            }
            finally
            {
                IsRunning = false;
            }
        }
        
        /// <summary>
        /// The image is restored from ImageString before sending. On success the stored row is
        /// removed by its SingularityId.
        /// </summary>
        private async Task RunTaskSingularitiesImageMarksToSend()
        {
            try
            {
                IsRunning = true;
                var singularityImageMarks = await SingularityImageMarksService.GetAllInQueue();
                foreach (var marksTmlPoint in singularityImageMarks)
                {
                    marksTmlPoint.Image = JsonConvert.DeserializeObject<File>(marksTmlPoint.ImageString);
                    var result = await SingularityService.AddImageMarksInSingularity(marksTmlPoint);

                    if (result == false)
                        continue;

                    await SingularityImageMarksService.DeleteById(marksTmlPoint.SingularityId);

                }
            }
            catch (Exception e)
            {
                return;
            }
            finally
            {
                IsRunning = false;
            }
        }
    }
}
