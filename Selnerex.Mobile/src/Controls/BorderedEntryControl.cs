namespace Selnerex.Mobile.Controls
{
    /// <summary>
    /// Bordered frame holding a single-line input (an Entry or a picker).
    /// </summary>
    public class BorderedEntryControl : BorderedFrameControl
    {
    }
}
