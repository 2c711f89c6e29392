/*
 * Holds one captured file for a caption page that six different view models can open by sending
 * "NavigateToFileCaptionPage". The received file is kept in File, and the user can rotate its
 * image in 90-degree steps. Confirming re-encodes the image if it was rotated, sends the file back
 * as "UpdateFile" and closes the page. Cancelling closes the page without sending anything.
 */
using Selnerex.Mobile.Core.Enums;
using Selnerex.Mobile.Core.Models;
using static Selnerex.Mobile.Core.Services.Context;
using Selnerex.Mobile.Core.ViewModels.ProductionControl;
using System;
using System.Windows.Input;

namespace Selnerex.Mobile.Core.ViewModels.FlashViewModels
{
    public class FileCaptionViewModel : BaseViewModel
    {
        public ICommand UpdateFileCommand { get; set; }
        public ICommand CancelUpdateFileCommand { get; set; }
        public ICommand ChangeRotationImage { get; set; }

        private File _file;
        private double _rotationImage;

        public File File
        {
            get => _file;
            set => Set(ref _file, value);
        }

        public double RotationImage
        {
            get => _rotationImage;
            set => Set(ref _rotationImage, value);
        }

        public FileCaptionViewModel()
        {
            UpdateFileCommand = new RelayCommand(OnUpdateFileTapped);
            CancelUpdateFileCommand = new RelayCommand(OnCancelUpdateFileTapped);
            ChangeRotationImage = new RelayCommand(OnChangeRotationImage);
            MessengerService.Subscribe<SendRerFlashViewModel, File>(this, "NavigateToFileCaptionPage", FileAdded);
            MessengerService.Subscribe<SendSimpleFlashViewModel, File>(this, "NavigateToFileCaptionPage", FileAdded);
            MessengerService.Subscribe<SendRerAFlashViewModel, File>(this, "NavigateToFileCaptionPage", FileAdded);
            MessengerService.Subscribe<SLACloseOrKeepViewModel, File>(this, "NavigateToFileCaptionPage", FileAdded);
            MessengerService.Subscribe<SendFcFlashViewModel, File>(this, "NavigateToFileCaptionPage", FileAdded);
            MessengerService.Subscribe<ProductionControlViewModel, File>(this, "NavigateToFileCaptionPage", FileAdded);
        }

        /// <summary>
        /// Cycles through 0, 90, 180, 270 and back to 0. The exact comparison with 270 holds as
        /// long as the value starts at a multiple of 90 and changes only here.
        /// </summary>
        private void OnChangeRotationImage()
        {
            if (RotationImage == 270.0d)
            {
                RotationImage = 0.0d;
                return;
            }

            RotationImage = RotationImage + 90;
        }

        private async void OnUpdateFileTapped()
        {
            try
            {
                var imageOrientation = ImageOrientation.Normal;

                // At 0 the bytes are sent untouched. Any other angle re-orients BytesImage and
                // rebuilds Data as its Base64 text, so the two forms still match. An angle outside
                // the three cases keeps the Normal orientation.
                if (RotationImage != 0.0d)
                {
                    switch (RotationImage)
                    {
                        case 90.0d:
                            imageOrientation = ImageOrientation.Rotate90;
                            break;
                        case 180.0d:
                            imageOrientation = ImageOrientation.Rotate180;
                            break;
                        case 270.0d:
                            imageOrientation = ImageOrientation.Rotate270;
                            break;
                    }

                    File.BytesImage = await MediaService.ChangeOrientation(File.BytesImage, imageOrientation);

                    File.Data = Convert.ToBase64String(File.BytesImage);
                }

                MessengerService.Send(this, "UpdateFile", File);
                // Cleared only after the message has gone out, so receivers get the file before
                // this view model lets go of it.
                File = null;
                await NavigationService.PopAsync();
            }
            catch (Exception e)
            {
                Console.WriteLine(e);
            }
        }

        private void OnCancelUpdateFileTapped()
        {
            try
            {
                NavigationService.PopAsync();
            }
            catch (Exception e)
            {
                Console.WriteLine(e);
            }
        }

        /// <summary>
        /// Shared by all six subscriptions; a null file leaves the current one in place.
        /// </summary>
        private void FileAdded(object viewModel, File obj)
        {
            if (obj == null)
                return;

            File = obj;
        }
    }
}
