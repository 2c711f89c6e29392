using System;
using System.Collections.Generic;
using System.Linq;
using SkiaSharp;
using TouchTracking;

namespace Selnerex.Mobile.TouchManipulations
{
    /// <summary>
    /// A mark on the sketch's canvas (NegativePage), in canvas pixels: its bitmap drawn at Matrix,
    /// dragged by one finger and resized by two. Type 99 is the mark's number label, drawn beside
    /// the mark in place of the bitmap and never resized.
    /// </summary>
    public class TouchManipulationBitmap
    {
        private const int LabelType = 99;
        private const float LabelSize = 20;
        private readonly SKBitmap bitmap;
        private readonly Dictionary<long, SKPoint> touches = new Dictionary<long, SKPoint>();

        public TouchManipulationBitmap(SKBitmap bitmap, int index, int discontinuityTypeId, double x, double y,
            int currentX, int currentY, float scale)
        {
            this.bitmap = bitmap;
            Index = index;
            DiscontinuityTypeId = discontinuityTypeId;
            Matrix = SKMatrix.CreateScaleTranslation(scale, scale, (float)x, (float)y);
            CurrentX = currentX;
            CurrentY = currentY;
        }

        public int Index { get; }
        public int DiscontinuityTypeId { get; }
        public bool Pressed { get; set; }
        public SKMatrix Matrix { get; private set; }
        public int Width => bitmap.Width;
        public int Height => bitmap.Height;

        /// <summary>
        /// Where the mark is: its top-left corner on the canvas.
        /// </summary>
        public float CurrentX { get; private set; }
        public float CurrentY { get; private set; }

        /// <summary>
        /// The same corner once a finger has moved the mark; (0,0) while it was never moved.
        /// </summary>
        public SKPoint CurrentPoint { get; private set; }

        /// <summary>
        /// The area the mark covers before Matrix: its bitmap, or for the label the square beside it.
        /// </summary>
        private SKRect Bounds => DiscontinuityTypeId == LabelType
            ? new SKRect(Width, 0, Width + LabelSize, LabelSize)
            : new SKRect(0, 0, Width, Height);

        public void Paint(SKCanvas canvas)
        {
            canvas.Save();
            var matrix = Matrix;
            canvas.Concat(ref matrix);
            var bounds = Bounds;
            if (DiscontinuityTypeId == LabelType)
            {
                using (var fill = new SKPaint { Color = SKColors.Red, IsAntialias = true })
                using (var text = new SKPaint { Color = SKColors.White, TextSize = 14, IsAntialias = true, TextAlign = SKTextAlign.Center })
                {
                    canvas.DrawCircle(bounds.MidX, bounds.MidY, LabelSize / 2, fill);
                    canvas.DrawText(Index.ToString(), bounds.MidX, bounds.MidY + 5, text);
                }
            }
            else
            {
                canvas.DrawBitmap(bitmap, 0, 0);
            }
            if (Pressed)
            {
                using (var frame = new SKPaint { Color = SKColors.Blue, Style = SKPaintStyle.Stroke, StrokeWidth = 2 })
                    canvas.DrawRect(bounds, frame);
            }
            canvas.Restore();
        }

        public bool HitTest(SKPoint location)
        {
            return Matrix.TryInvert(out var inverse) && Bounds.Contains(inverse.MapPoint(location));
        }

        /// <summary>
        /// One finger moves the mark by its own move; with two, the moving one scales the mark
        /// about the other (marks only). Each move updates the mark's position.
        /// </summary>
        public void ProcessTouchEvent(long id, TouchActionType type, SKPoint location)
        {
            switch (type)
            {
                case TouchActionType.Pressed:
                    touches[id] = location;
                    break;

                case TouchActionType.Moved:
                    if (!touches.TryGetValue(id, out var previous))
                        break;

                    var other = touches.Where(t => t.Key != id).Select(t => t.Value).ToList();
                    if (other.Count == 0)
                    {
                        Matrix = Matrix.PostConcat(SKMatrix.CreateTranslation(location.X - previous.X, location.Y - previous.Y));
                    }
                    else if (DiscontinuityTypeId != LabelType)
                    {
                        var pivot = other[0];
                        var before = SKPoint.Distance(previous, pivot);
                        if (before > 0)
                        {
                            var scale = SKPoint.Distance(location, pivot) / before;
                            Matrix = Matrix.PostConcat(SKMatrix.CreateScale(scale, scale, pivot.X, pivot.Y));
                        }
                    }

                    touches[id] = location;
                    CurrentX = Matrix.TransX;
                    CurrentY = Matrix.TransY;
                    CurrentPoint = new SKPoint(CurrentX, CurrentY);
                    break;

                case TouchActionType.Released:
                case TouchActionType.Cancelled:
                case TouchActionType.Exited:
                    touches.Remove(id);
                    break;
            }
        }
    }
}
