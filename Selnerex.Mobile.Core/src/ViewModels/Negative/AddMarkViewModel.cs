/*
 * Backs the screen where one real photo is taken for an asset's marks and is then either released
 * or handed on to the sketch page. Callers set SelectedAsset, InspectionMethodId, Asset and
 * IsRegisterMark, then call GetSingularitiesByAssetIdInspectionMethodIdAndProjectId to collect the
 * ids of the asset's existing discontinuities. Taking a photo replaces Files with a one-item
 * collection. The release command sends that photo, then marks the collected ids with status 2,
 * either online or stored for resend when offline. The other command passes Files and the asset
 * context to NegativeViewModel and navigates to the sketch page.
 */
using Selnerex.Mobile.Core.Enums;
using Selnerex.Mobile.Core.Helpers;
using Selnerex.Mobile.Core.Models;
using static Selnerex.Mobile.Core.Services.Context;
using Settings = Selnerex.Mobile.Core.Helpers.Settings;
using Selnerex.Mobile.Core.ViewModels.Base;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Input;
using File = Selnerex.Mobile.Core.Models.File;

namespace Selnerex.Mobile.Core.ViewModels.Negative
{
    public class AddMarkViewModel : BaseViewModel
    {
        private string _title;
        private ObservableRangeCollection<File> _files;
        /// <summary>
        /// Last captured image bytes; the photo that is sent or handed on is the copy held inside
        /// Files, not this field.
        /// </summary>
        private byte[] _bytesImage;
        private Asset _asset;
        /// <summary>
        /// True while the id list is being fetched; the release command refuses to run while it is
        /// set, so a release never uses a half-filled list.
        /// </summary>
        private bool _loading;

        public Guid SelectedAsset { get; set; }
        public int InspectionMethodId { get; set; }
        public bool IsRegisterMark { get; set; }
        /// <summary>
        /// Derived, not stored: a screen opened for registration is never a release, and SavePhoto
        /// uploads only when this is true.
        /// </summary>
        public bool IsRelease => !IsRegisterMark;

        /// <summary>
        /// Ids of the asset's current discontinuities, filled by
        /// GetSingularitiesByAssetIdInspectionMethodIdAndProjectId; the release sends all of them
        /// in one status update.
        /// </summary>
        public List<Guid> SingularityIds { get; set; }

        public ICommand TakePhotoCommand { get; set; }
        public ICommand OpenFileCommand { get; set; }
        public ICommand DeleteFileCommand { get; set; }
        public ICommand GoNegativePageCommand { get; set; }
        public ICommand ReleaseCommand { get; set; }

        public AddMarkViewModel()
        {
            TakePhotoCommand = new RelayCommand(async () =>
            {
                await OnTakePhotoCommand();
            });
            OpenFileCommand = new RelayCommand<File>(OnOpenFileCommand);
            DeleteFileCommand = new RelayCommand<File>(OnDeleteFileCommand);
            GoNegativePageCommand = new RelayCommand(OnGoNegativePageCommand);
            ReleaseCommand = new RelayCommand(OnReleaseCommand);

            // Files starts empty, so the count checks in the commands see zero photos rather than
            // null.
            Files = new ObservableRangeCollection<File>();
            SingularityIds = new List<Guid>();
        }

        private async void OnReleaseCommand()
        {
            try
            {
                if (Loading)
                {
                    Toast.ShowToast(ResourceContainerService.GetString("WaitAMoment"));
                    return;
                }

                if (Files?.Count <= 0)
                {
                    Toast.ShowToast(ResourceContainerService.GetString("TakePhotoFirst"));
                    return;
                }

                var confirmDelete = await Toast.ShowConfirmDialog(ResourceContainerService.GetString("Release"),
                    ResourceContainerService.GetString("AreYouSureRelease") + " " + Title + "?");
                if (!confirmDelete) return;

                // The photo is saved before the status change; SavePhoto handles its own errors
                // and queues a failed upload locally, so the release goes on either way.
                await SavePhoto();

                // The ids go out both as a list and as a JSON string of the same list.
                var singularityStatus = new SetSingularityStatusModel
                {
                    SingularityIds = SingularityIds,
                    Status = 2,
                    SingularityIdsString = JsonConvert.SerializeObject(SingularityIds)
                };

                Toast.Loading(true);

                // Online, a false result ends here without the success toast or navigation, and
                // the finally hides the loader; offline, the update is stored, the resend queue is
                // triggered, and the screen treats the release as done.
                if (InternetConnection.CheckForInternetConnection())
                {
                    var singularityResult = await SingularityService.SetSingularityStatus(singularityStatus);
                    if (!singularityResult) return;
                }
                else
                {
                    await SingularityStatusSqlService.SaveLocally(singularityStatus);
                    ResendHelper.Current.Queue();
                }

                Toast.ShowToast(ResourceContainerService.GetString("AllMarksReleased"));
                NavigationService.GoToMainPage();
            }
            catch (Exception ex)
            {
                // Failures are only written to the console; the finally still turns the loader
                // off.
                Console.WriteLine(ex);
            }
            finally
            {
                Toast.Loading(false);
            }
        }

        /// <summary>
        /// Resets SingularityIds first, so ids from an earlier asset never carry over, and leaves
        /// the list empty when Asset is null. Declared async void, so callers cannot await it;
        /// Loading is the only sign that it is still running.
        /// </summary>
        public async void GetSingularitiesByAssetIdInspectionMethodIdAndProjectId()
        {
            try
            {
                SingularityIds = new List<Guid>();

                if (Asset == null)
                    return;

                Loading = true;
                Toast.Loading(Loading);

                var sResponse =
                    await SingularityService.GetSingularitiesByAssetAndProject(SelectedAsset, Settings.ProjectSelected,
                        InspectionMethodId);

                // A missing response or missing list just leaves the ids empty; the finally still
                // clears Loading.
                if (sResponse?.Discontinuities == null) return;

                foreach (var item in sResponse.Discontinuities)
                {
                    SingularityIds.Add(item.DiscontinuityId);
                }
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex);
            }
            finally
            {
                Loading = false;
                Toast.Loading(Loading);
            }
        }

        /// <summary>
        /// A null byte array, meaning no photo came back, leaves Files unchanged.
        /// </summary>
        private async Task OnTakePhotoCommand()
        {
            try
            {
                var bytesImage = await CrossMediaService.TakePhotoAsync("images", 80, Settings.CompressionQuality, "singularity.png");
                if (bytesImage == null) return;

                BytesImage = bytesImage;

                ProcessFile(BytesImage);
            }
            catch (Exception exception)
            {
                Console.WriteLine(exception);
            }
        }

        /// <summary>
        /// Assigns a new one-item collection instead of adding to the old one, so only the latest
        /// photo is ever kept.
        /// </summary>
        private void ProcessFile(byte[] bytesImage)
        {
            try
            {
                // Data carries the Base64 text of the bytes for upload, while BytesImage keeps the
                // raw bytes that the preview command checks for.
                var fileUpload = new File()
                {
                    App = Settings.AppId,
                    Name = DateTime.Now.ToString("G") + ".jpg",
                    Date = DateTime.Now,
                    Data = Convert.ToBase64String(bytesImage),
                    BytesImage = bytesImage,
                    MimeType = "image/jpg",
                };

                Files = new ObservableRangeCollection<File>()
                {
                    fileUpload
                };
            }
            catch (Exception exception)
            {
                Console.WriteLine(exception);
            }
        }

        /// <summary>
        /// Files without raw bytes are ignored; the preview view model gets the file before the
        /// modal opens, so the popup has it on first display.
        /// </summary>
        private async void OnOpenFileCommand(File file)
        {
            try
            {
                if (file?.BytesImage == null)
                    return;

                ViewModelLocator.Resolve<ImagePreviewPopupViewModel>().Image = file;
                await NavigationService.OpenModal(AppPages.ImagePreviewPopupPage);
            }
            catch (Exception exception)
            {
                Console.WriteLine(exception);
            }
        }

        private async void OnDeleteFileCommand(File file)
        {
            try
            {
                var confirm = await Toast.ShowConfirmDialog(ResourceContainerService.GetString("DeletePhoto"),
                    ResourceContainerService.GetString("ConfirmDeleteThisMark"));

                if (!confirm)
                    return;

                // After the last photo is removed, the count checks block release and navigation
                // until a new photo is taken.
                Files.Remove(file);
            }
            catch (Exception exception)
            {
                Console.WriteLine(exception);
            }
        }

        private async void OnGoNegativePageCommand()
        {
            if (Files?.Count <= 0)
            {
                Toast.ShowToast(ResourceContainerService.GetString("TakePhotoFirst"));
                return;
            }

            // Without an Asset there is no navigation, even when a photo exists.
            if (Asset == null) return;

            // The target view model is filled and its sketch load started before navigating;
            // GetSketch is async void, so the page may open before the sketch arrives.
            var viewModel = ViewModelLocator.Resolve<NegativeViewModel>();
            viewModel.SelectedAsset = SelectedAsset;
            viewModel.Title = Title;
            viewModel.InspectionMethodId = InspectionMethodId;
            // Zero sizes make MeasureSketchScale return 1 until the page supplies its real image
            // size.
            viewModel.ScaleImageHeight = 0;
            viewModel.ScaleImageWidth = 0;
            // The same collection instance is passed on, and NegativeViewModel.SavePhoto later
            // uploads its first item as the mark photo.
            viewModel.RealPhotoMarkFiles = Files;
            viewModel.GetSketch();

            await NavigationService.NavigateTo(AppPages.NegativePage, false, true);
        }

        /// <summary>
        /// Uploads only the first photo, and only for a release; for a registration it just shows
        /// and hides the loader.
        /// </summary>
        private async Task SavePhoto()
        {
            try
            {
                var imageFile = Files.First();
                if (imageFile == null)
                {
                    Toast.ShowToast(ResourceContainerService.GetString("TakePhotoFirst"));
                    return;
                }

                Toast.Loading(true);

                var singularityPhoto = new AddSingularityPhoto()
                {
                    ProjectId = Settings.ProjectSelected,
                    AssetId = SelectedAsset,
                    InspectionMethodId = InspectionMethodId,
                    File = imageFile,
                    FileString = JsonConvert.SerializeObject(imageFile),
                    IsRelease = IsRelease,
                };

                // An upload failure, whether a false result or an exception, falls back to local
                // storage plus the resend queue.
                if (IsRelease)
                {
                    var result = false;
                    try
                    {
                        result = await SingularityService.AddRealPhotoRelease(singularityPhoto);
                    }
                    catch (Exception exception)
                    {
                        Console.WriteLine(exception);
                    }
                    if (!result)
                    {
                        await SingularityPhotoSqlService.SaveLocally(singularityPhoto);
                        ResendHelper.Current.Queue();
                    }
                }
            }
            catch (Exception)
            {
            }
            finally
            {
                Toast.Loading(false);
            }
        }

        public string Title
        {
            get => _title;
            set => Set(ref _title, value);
        }

        public ObservableRangeCollection<File> Files
        {
            get => _files;
            set => Set(ref _files, value);
        }

        public byte[] BytesImage
        {
            get => _bytesImage;
            set => Set(ref _bytesImage, value);
        }

        public Asset Asset
        {
            get => _asset;
            set => Set(ref _asset, value);
        }

        public bool Loading
        {
            get => _loading;
            set => Set(ref _loading, value);
        }
    }
}
