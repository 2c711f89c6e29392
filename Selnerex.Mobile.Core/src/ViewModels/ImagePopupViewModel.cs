namespace Selnerex.Mobile.Core.ViewModels
{
    /// <summary>
    /// The photo shown full size in ImagePopup (an attachment of a production check): the same
    /// Image and close command as the preview popup, as its own shared instance.
    /// </summary>
    public class ImagePopupViewModel : ImagePreviewPopupViewModel
    {
    }
}
