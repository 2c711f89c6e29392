namespace Selnerex.Mobile.Controls
{
    /// <summary>
    /// Bordered frame holding a multi-line Editor, which sets its own height.
    /// </summary>
    public class BorderedEditorControl : BorderedFrameControl
    {
    }
}
