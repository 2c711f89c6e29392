/*
 * Uploads records that were kept in local SQLite queues, which are notices, flashes, drafts and
 * production controls, along with their attached files. TaskToResendQueue loops every two minutes
 * and starts a pass of TryToResendItemsInQueue whenever the device has full internet access. It
 * stops once HasQueue finds all four queues empty. Each pass walks the queues in a fixed order and
 * sends each item through its web service. The local row is deleted only after the server returns
 * a non-null result, so failed items stay queued for the next pass. SaveNotification, SaveFlash
 * and SaveFile catch exceptions and report them as null or false.
 */
using Selnerex.Mobile.Core.Models;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using System.Linq;
using Selnerex.Mobile.Core.Enums;
using static Selnerex.Mobile.Core.Services.Context;
using Xamarin.Essentials;

namespace Selnerex.Mobile.Core.Data
{
    public class Resend
    {
        /// <summary>
        /// Backing field for Current: created on the first read and reused afterwards.
        /// </summary>
        private static Resend _resend;

        public static Resend Current => _resend ?? (_resend = new Resend());

        /// <summary>
        /// Set true at the start of every loop pass and set false only when TaskToResendQueue finds
        /// no queued item.
        /// </summary>
        public static bool ResendIsRunning;

        /// <summary>
        /// Check if everything is ok with the connection
        /// </summary>
        public bool HasInternetConnection()
        {
            // Only full internet access counts; constrained, local-only, none or unknown access
            // all skip the pass.
            return Connectivity.NetworkAccess == NetworkAccess.Internet;
        }

        /// <summary>
        /// Async void, so callers cannot await it or observe its exceptions. The body runs at least
        /// once even when every queue is already empty, because the queue check comes after the
        /// first wait.
        /// </summary>
        public async void TaskToResendQueue()
        {
            var isWithQueue = true;
            while (isWithQueue)
            {
                ResendIsRunning = true;
                // TryToResendItemsInQueue returns void, so the loop starts the pass and goes
                // straight on to the delay without waiting for the pass to finish.
                if (HasInternetConnection())
                    TryToResendItemsInQueue();

                // 120000 ms is two minutes. The queues are checked after the wait, so what the
                // callers save without awaiting is there; the loop ends when all four are empty.
                await Task.Delay(120000);

                // A false result ends the loop and clears ResendIsRunning; anything queued after
                // that needs another call to this method.
                isWithQueue = await HasQueue();
            }

            ResendIsRunning = false;
        }

        /// <summary>
        /// True when any of the four local queues (notices, flashes, drafts, production controls)
        /// holds an item.
        /// </summary>
        public async Task<bool> HasQueue()
        {
            var notTask = NotificationSqlService.HasNotificationQueue();
            var flashTask = FlashSqlService.HasFlashQueue();
            var draftTask = DraftSqlService.HasDraftQueue();
            var productionControlTask = ProductionControlSqlService.HasQueue();
            // The four checks run concurrently and are all awaited before their Result values are
            // read, so reading Result does not block.
            await Task.WhenAll(notTask, flashTask, draftTask, productionControlTask);

            return notTask.Result || flashTask.Result || draftTask.Result || productionControlTask.Result;
        }

        public async void TryToResendItemsInQueue()
        {
            var allNotificationQueue = await NotificationSqlService.GetAllNotificationQueue();
            if (allNotificationQueue != null && allNotificationQueue.Any())
            {
                // Notices are sent one at a time in list order. An attached file is sent only
                // after SaveNotification has succeeded and removed the local row. A false file
                // result breaks out of the loop, leaving the remaining notices for a later pass.
                foreach (var notificationSql in allNotificationQueue)
                {
                    var saveNotificationResult = await SaveNotification(notificationSql);
                    if (saveNotificationResult != null && notificationSql.HasFile)
                    {
                        var result = await GetSaveFile(saveNotificationResult, notificationSql);
                        if (!result)
                            break;
                    }
                }
            }

            // Sent after the notice loop whether or not anything was uploaded, with an empty
            // Activity as the payload.
            MessengerService.Send(this,
                "ReloadActivitiesInTab",
                new Activity());

            // Flashes, drafts and production controls are handled in this order, and each step is
            // awaited so its queue is settled before the file check below.
            await HandleFlashesInQueue();
            await HandleDraftsInQueue();
            await HandleProductionControlInQueue();

            // The notice, flash and draft queues, whose files are queued, decide whether queued
            // files are deleted; production controls keep theirs in their own rows.
            var hasQueue = await NotificationSqlService.HasNotificationQueue();
            if (!hasQueue)
                hasQueue = await FlashSqlService.HasFlashQueue();
            if (!hasQueue)
                hasQueue = await DraftSqlService.HasDraftQueue();

            if (!hasQueue)
                CheckAndDeleteFiles();
        }

        /// <summary>
        /// Posts each flash through SaveFlash. When that succeeds and the flash has files, the
        /// queued files carrying its FlashSqlId are sent. File results do not stop the loop.
        /// </summary>
        private async Task HandleFlashesInQueue()
        {
            var allFlashInQueue = await FlashSqlService.GetAllFlashesInQueue();
            if (allFlashInQueue != null && allFlashInQueue.Any())
            {
                foreach (var flash in allFlashInQueue)
                {
                    var saveFlash = await SaveFlash(flash);

                    if (saveFlash != null && flash.HasFile)
                        await SaveFileFlash(flash);
                }
            }
        }

        /// <summary>
        /// Sends each draft first and then posts all its queued files as one collection. The draft
        /// row and its file rows are removed only if that collection post returns non-null. Any
        /// exception ends the whole method, so the rest of the queue waits for the next pass.
        /// </summary>
        private async Task HandleDraftsInQueue()
        {
            try
            {
                var allDraftsInQueue = await DraftSqlService.GetAllDraftsInQueue();

                if (allDraftsInQueue != null && allDraftsInQueue.Any())
                {
                    foreach (var draftSql in allDraftsInQueue)
                    {
                        var saveDraft = await DraftService.SendDraft(draftSql);
                        if (saveDraft != null)
                        {
                            var filesInQueue = await FileSqlService.GetFileByEntityId(draftSql.DraftId);
                            // Returns from the whole method rather than skipping this one draft,
                            // so later drafts wait for the next pass.
                            if (filesInQueue == null)
                                return;

                            var files = await FileService.PostCollection(filesInQueue.ToList());
                            if (files != null)
                            {
                                // The draft row is deleted first, and then all of its file rows
                                // are deleted concurrently.
                                await DraftSqlService.DeleteById(draftSql.DraftId);

                                var deleteTasks = new List<Task>();
                                foreach (var file in filesInQueue)
                                {
                                    deleteTasks.Add(FileSqlService.DeleteFile(file.FileSqlId));
                                }

                                await Task.WhenAll(deleteTasks);
                            }
                        }
                    }
                }
            }
            catch (Exception) { }
        }

        /// <summary>
        /// Files travel inside each production control here, so there is no separate file-queue
        /// step; a row is deleted only when the post returns a result.
        /// </summary>
        private async Task HandleProductionControlInQueue()
        {
            try
            {
                var pControlsInQueue = await ProductionControlSqlService.GetAllInQueue();
                if (pControlsInQueue != null && pControlsInQueue.Any())
                {
                    foreach (var pControl in pControlsInQueue)
                    {
                        if (!string.IsNullOrEmpty(pControl.FilesString))
                        {
                            // FilesString holds the file list as JSON and is turned back into File
                            // objects before the post. A null or empty string leaves Files
                            // untouched.
                            pControl.Files = Newtonsoft.Json.JsonConvert.DeserializeObject<List<File>>(pControl.FilesString);
                        }

                        var saved = await ProductionControlService.PostProductionControls(pControl);
                        if (saved != null)
                        {
                            await ProductionControlSqlService.DeleteById(pControl.ProductionControlId);
                        }
                    }
                }
            }
            catch (Exception) { }
        }

        /// <summary>
        /// Empties the whole file queue in one call when it has any row. It is async void, so the
        /// caller does not wait for it.
        /// </summary>
        private async void CheckAndDeleteFiles()
        {
            if (await FileSqlService.HasFileQueue())
                await FileSqlService.DeleteAll();
        }

        /// <summary>
        /// Returns the server's NotificationSent only when the post returned non-null and the local
        /// delete removed a row. A delete count of 0, or any exception, gives null.
        /// </summary>
        private async Task<NotificationSent> SaveNotification(Notification notification)
        {
            try
            {
                var res = await NotificationService.Notify(notification);
                if (res == null)
                    return null;

                var resultDelete = await NotificationSqlService.DeleteNotification(notification.NotificationSqlId);
                if (resultDelete == 0)
                    return null;

                return res;
            }
            catch (Exception)
            {
                return null;
            }
        }

        /// <summary>
        /// Takes the first queued file whose NotificationSqlId matches the local notice. It sets
        /// that file's EntityId to the server's NotificationId so the upload attaches to the newly
        /// created notice. No match returns false, which stops the notice loop.
        /// </summary>
        private async Task<bool> GetSaveFile(NotificationSent saveNotificationResult, Notification notificationSql)
        {
            var allFilesInQueue = await FileSqlService.GetAllFileQueue();
            var fileSql = allFilesInQueue?.FirstOrDefault(f => f.NotificationSqlId == notificationSql.NotificationSqlId);
            if (fileSql == null)
                return false;

            fileSql.EntityId = saveNotificationResult.NotificationId;
            return await SaveFile(fileSql);
        }

        /// <summary>
        /// True only when the upload returned a file and its local row was then deleted. An
        /// UnauthorizedAccessException sends the user to the login page; any other exception is
        /// reported as false.
        /// </summary>
        private async Task<bool> SaveFile(File file)
        {
            try
            {
                var fileServiceResult = await FileService.SendFile(file);
                if (fileServiceResult == null)
                    return false;

                var result = await FileSqlService.DeleteFile(file.FileSqlId);
                if (result == 0)
                    return false;

                return true;
            }
            catch (UnauthorizedAccessException)
            {
                NavigationService.GoToLoginPage();
                return false;
            }
            catch (Exception)
            {
                return false;
            }
        }

        /// <summary>
        /// Chooses the post method from FlashTypeId, with one branch for each FlashTypeEnum member.
        /// An id that matches no member leaves flashResult null, so the flash stays queued. For
        /// example, FlashTypeId 2 equals (int)FlashTypeEnum.Sla and is sent with PostSla.
        /// </summary>
        private async Task<Flash> SaveFlash(Flash flash)
        {
            try
            {
                Flash flashResult = null;
                if (flash.FlashTypeId == (int)FlashTypeEnum.Gi)
                    flashResult = await FlashService.PostGi(flash);
                else if (flash.FlashTypeId == (int)FlashTypeEnum.Pre)
                    flashResult = await FlashService.PostPre(flash);
                else if (flash.FlashTypeId == (int)FlashTypeEnum.Fre)
                    flashResult = await FlashService.PostFre(flash);
                else if (flash.FlashTypeId == (int)FlashTypeEnum.Tr)
                    flashResult = await FlashService.PostTr(flash);
                else if (flash.FlashTypeId == (int)FlashTypeEnum.Sla)
                    flashResult = await FlashService.PostSla(flash);
                else if (flash.FlashTypeId == (int)FlashTypeEnum.Rer)
                    flashResult = await FlashService.PostRer(flash);
                else if (flash.FlashTypeId == (int)FlashTypeEnum.RerA)
                    flashResult = await FlashService.PostRerA(flash);
                else if (flash.FlashTypeId == (int)FlashTypeEnum.Fc)
                    flashResult = await FlashService.PostFc(flash);
                else if (flash.FlashTypeId == (int)FlashTypeEnum.Cl)
                    flashResult = await FlashService.PostCl(flash);

                if (flashResult == null)
                    return null;

                // A delete count of 0 returns null, so the caller then sends no files for this
                // flash.
                var result = await FlashSqlService.DeleteFlash(flash.FlashSqlId);
                if (result == 0)
                    return null;

                return flashResult;
            }
            catch (Exception)
            {
                return null;
            }
        }

        /// <summary>
        /// Scans the whole file queue and sends each file that carries this flash's FlashSqlId; the
        /// result of each send is ignored.
        /// </summary>
        private async Task SaveFileFlash(Flash flash)
        {
            var files = await FileSqlService.GetAllFileQueue();
            if (files == null)
                return;

            foreach (var file in files)
            {
                if (file.FlashSqlId == flash.FlashSqlId)
                    await SaveFile(file);
            }
        }
    }
}
