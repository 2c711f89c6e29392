// Stands in for Rg.Plugins.Popup's animations (Animations, Enums): the settings the popups'
// XAML gives. Nothing is drawn here, so they are only kept.
using Rg.Plugins.Popup.Enums;
using Xamarin.Forms;

namespace Rg.Plugins.Popup.Enums
{
    /// <summary>
    /// Where a popup moves in from or out to.
    /// </summary>
    public enum MoveAnimationOptions
    {
        Center,
        Left,
        Right,
        Top,
        Bottom
    }
}

namespace Rg.Plugins.Popup.Animations
{
    /// <summary>
    /// The animation a PopupPage opens and closes with.
    /// </summary>
    public interface IPopupAnimation
    {
        uint DurationIn { get; set; }
        uint DurationOut { get; set; }
    }

    /// <summary>
    /// Moves the popup in from PositionIn and out to PositionOut.
    /// </summary>
    public class MoveAnimation : IPopupAnimation
    {
        public uint DurationIn { get; set; } = 300;
        public uint DurationOut { get; set; } = 300;
        public Easing EasingIn { get; set; } = Easing.Linear;
        public Easing EasingOut { get; set; } = Easing.Linear;
        public bool HasBackgroundAnimation { get; set; } = true;
        public MoveAnimationOptions PositionIn { get; set; } = MoveAnimationOptions.Bottom;
        public MoveAnimationOptions PositionOut { get; set; } = MoveAnimationOptions.Bottom;
    }

    /// <summary>
    /// Moves the popup and scales it from ScaleIn to 1 on opening, and to ScaleOut on closing.
    /// </summary>
    public class ScaleAnimation : MoveAnimation
    {
        public double ScaleIn { get; set; } = 0.8;
        public double ScaleOut { get; set; } = 0.8;
    }
}
