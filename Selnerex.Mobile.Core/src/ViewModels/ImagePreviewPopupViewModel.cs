using System.Windows.Input;
using Selnerex.Mobile.Core.Models;
using static Selnerex.Mobile.Core.Services.Context;

namespace Selnerex.Mobile.Core.ViewModels
{
    /// <summary>
    /// The photo shown in the preview popup; the opener sets Image before it opens the popup.
    /// </summary>
    public class ImagePreviewPopupViewModel : BaseViewModel
    {
        private File _image;

        public ImagePreviewPopupViewModel()
        {
            CloseModalCommand = new RelayCommand(async () => await NavigationService.CloseModal());
        }

        public ICommand CloseModalCommand { get; set; }

        /// <summary>
        /// Always raises PropertyChanged, so re-assigning the same file redraws the popup.
        /// </summary>
        public File Image
        {
            get => _image;
            set
            {
                _image = value;
                OnPropertyChanged();
            }
        }
    }
}
