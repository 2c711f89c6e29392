// Stands in for TouchTracking.Forms' TouchEffect and TouchTracking's event types: the platform
// reports each finger's press, moves and release through OnTouchAction, which raises TouchAction
// (the host calls it for its touches).
using System;
using TouchTracking;
using Xamarin.Forms;

namespace TouchTracking
{
    /// <summary>
    /// What a finger did.
    /// </summary>
    public enum TouchActionType
    {
        Entered,
        Pressed,
        Moved,
        Released,
        Cancelled,
        Exited
    }

    /// <summary>
    /// A point in the view's units.
    /// </summary>
    public struct TouchTrackingPoint
    {
        public TouchTrackingPoint(float x, float y)
        {
            X = x;
            Y = y;
        }

        public float X { get; set; }
        public float Y { get; set; }
    }

    /// <summary>
    /// One finger's action.
    /// </summary>
    public class TouchActionEventArgs : EventArgs
    {
        public TouchActionEventArgs(long id, TouchActionType type, TouchTrackingPoint location, bool isInContact)
        {
            Id = id;
            Type = type;
            Location = location;
            IsInContact = isInContact;
        }

        public long Id { get; }
        public TouchActionType Type { get; }
        public TouchTrackingPoint Location { get; }
        public bool IsInContact { get; }
    }

    /// <summary>
    /// Handles TouchEffect.TouchAction.
    /// </summary>
    public delegate void TouchActionEventHandler(object sender, TouchActionEventArgs args);
}

namespace TouchTracking.Forms
{
    /// <summary>
    /// Reports the touches on the view it is on.
    /// </summary>
    public class TouchEffect : RoutingEffect
    {
        public TouchEffect() : base("TouchTracking.TouchEffect")
        {
        }

        public event TouchActionEventHandler TouchAction;

        /// <summary>Whether a finger keeps reporting to this view after it leaves it.</summary>
        public bool Capture { get; set; }

        public void OnTouchAction(Element element, TouchActionEventArgs args)
        {
            TouchAction?.Invoke(element, args);
        }
    }
}
