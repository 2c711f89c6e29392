using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Input;
using Microsoft.AppCenter.Analytics;
using Selnerex.Mobile.Core.Enums;
using Selnerex.Mobile.Core.Models;
using Selnerex.Mobile.Core.ViewModels.Base;
using static Selnerex.Mobile.Core.Services.Context;
using Settings = Selnerex.Mobile.Core.Helpers.Settings;

namespace Selnerex.Mobile.Core.ViewModels
{
    /// <summary>
    /// One SLA of the user with its attachments, followed by the follow-ups (FC) sent on it. Its
    /// FC and CL buttons open the keep or close form for the SLA. The list sets the SLA through
    /// SetSla before it opens the page.
    /// </summary>
    public class SlaNotificationDetailViewModel : BaseViewModel
    {
        private ObservableCollection<SlaNotificationItem> _flashes;
        private File _selectedAttachment;

        public SlaNotificationDetailViewModel()
        {
            Flashes = new ObservableCollection<SlaNotificationItem>();
            ShowImagesCommand = new RelayCommand(ShowImages);
            OnFCPressedCommand = new RelayCommand(async () => await OpenCloseOrKeep(FlashTypeEnum.Fc));
            OnCLPressedCommand = new RelayCommand(async () => await OpenCloseOrKeep(FlashTypeEnum.Cl));
        }

        public ICommand ShowImagesCommand { get; set; }
        public ICommand OnFCPressedCommand { get; set; }
        public ICommand OnCLPressedCommand { get; set; }

        public SlaNotificationItem Sla { get; private set; }

        public ObservableCollection<SlaNotificationItem> Flashes
        {
            get => _flashes;
            set => Set(ref _flashes, value);
        }

        public File SelectedAttachment
        {
            get => _selectedAttachment;
            set => Set(ref _selectedAttachment, value);
        }

        /// <summary>
        /// Shows the SLA first, then each of its follow-ups as a sent flash, and loads the
        /// attachments of all of them.
        /// </summary>
        public Task SetSla(SlaNotificationItem sla)
        {
            Sla = sla;
            var flashes = new List<SlaNotificationItem>();
            if (sla != null)
            {
                flashes.Add(sla);
                sla.FollowingAndControls?.ForEach(fc => flashes.Add(new SlaNotificationItem
                {
                    FlashId = fc.FlashId,
                    Number = fc.Number,
                    Title = fc.Title,
                    Observation = fc.Observations,
                    Date = fc.CreatedAt,
                    EquipmentTag = sla.EquipmentTag,
                    EquipmentName = sla.EquipmentName,
                    Ambit = sla.Ambit
                }));
            }
            Flashes = new ObservableCollection<SlaNotificationItem>(flashes);
            return LoadAttachments();
        }

        private async Task LoadAttachments()
        {
            var flashes = Flashes.ToList();
            try
            {
                IsBusy = true;
                foreach (var flash in flashes)
                {
                    var files = await FileService.GetFileByEntityId(flash.FlashId, EntityEnum.Flash.ToString(), Settings.AppId);
                    flash.Attachments = new ObservableCollection<File>(files ?? new List<File>());
                }
            }
            catch (UnauthorizedAccessException)
            {
                NavigationService.GoToLoginPage();
            }
            catch (Exception e)
            {
                Console.WriteLine(e);
            }
            finally
            {
                IsBusy = false;
                // The items do not raise changes, so the list is set again to show the attachments.
                if (Sla != null && flashes.FirstOrDefault() == Sla)
                    Flashes = new ObservableCollection<SlaNotificationItem>(flashes);
            }
        }

        /// <summary>
        /// The page opens the tapped attachment itself; this records which one was looked at.
        /// </summary>
        private void ShowImages()
        {
            if (SelectedAttachment == null)
                return;
            Analytics.TrackEvent("SlaAttachmentOpened", new Dictionary<string, string>
            {
                { "Sla", Sla?.Number },
                { "File", SelectedAttachment.Name }
            });
        }

        private async Task OpenCloseOrKeep(FlashTypeEnum flashType)
        {
            if (Sla == null)
                return;
            ViewModelLocator.Resolve<SLACloseOrKeepViewModel>().SetSla(Sla, flashType);
            await NavigationService.NavigateTo(AppPages.SLACloseOrKeepPage);
        }
    }
}
