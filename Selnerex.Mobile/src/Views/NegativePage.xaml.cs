/*
 * Shows an image and lets the user place, drag, delete and save marker bitmaps on a SkiaSharp
 * canvas drawn over it. When the image loads, its original size is stored and a scale that fits it
 * to the available area is computed. Saved marks are then loaded through the view model and added
 * again at their saved positions. Each mark is two entries in one list that share an index; the
 * list is painted in order and hit-tested from its end, and a touch-id map tracks which entry each
 * finger drags. Saving captures two views as images, resizes them to the original size and
 * converts each entry's canvas position and scale back to original-image units before handing
 * everything to the view model.
 */
using Selnerex.Mobile.Core.Helpers;
using Selnerex.Mobile.Core.Models;
using static Selnerex.Mobile.Core.Services.Context;
using Settings = Selnerex.Mobile.Core.Helpers.Settings;
using Selnerex.Mobile.Core.ViewModels.Base;
using Selnerex.Mobile.Core.ViewModels.Negative;
using Selnerex.Mobile.Helpers;
using Selnerex.Mobile.Resources;
using Selnerex.Mobile.TouchManipulations;
using FFImageLoading;
using FFImageLoading.Svg.Forms;
using ImageFromXamarinUI;
using Plugin.Badge.Abstractions;
using SkiaSharp;
using SkiaSharp.Views.Forms;
using System;
using System.Collections.Generic;
using System.Linq;
using TouchTracking;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Internals;
using Xamarin.Forms.Xaml;

namespace Selnerex.Mobile.Views
{
    public partial class NegativePage : ContentPage
    {
        #region Variables

        /// <summary>
        /// Prefix that turns a file name such as "poro.png" into an embedded resource name for
        /// LoadBitmapResource.
        /// </summary>
        private string resourcesPath;
        /// <summary>
        /// Entries drawn on the canvas, in paint order: the last one is drawn on top and is
        /// hit-tested first. Each mark adds two entries with the same Index.
        /// </summary>
        private List<TouchManipulationBitmap> bitmapCollection;
        /// <summary>
        /// Maps a touch id to the entry that touch pressed. It is filled on Pressed, used on Moved
        /// and cleared on Released or Exited.
        /// </summary>
        private Dictionary<long, TouchManipulationBitmap> bitmapDictionary;
        private NegativeViewModel _vm;
        /// <summary>
        /// Space available for the image. It comes from rootView minus margins, or from the last
        /// stored values when layout has not produced a size yet.
        /// </summary>
        private double screenHeight, screenWidth;

        /// <summary>
        /// Canvas pixels subtracted from both coordinates of every mark placed by AddBitmap.
        /// </summary>
        int pixelsToCorrect;

        #endregion Variables

        #region Constructor

        public NegativePage()
        {
            resourcesPath = "Selnerex.Mobile.Resources.";
            bitmapCollection = new List<TouchManipulationBitmap>();
            bitmapDictionary = new Dictionary<long, TouchManipulationBitmap>();

            pixelsToCorrect = 15;

            InitializeComponent();

            BindingContext = _vm = ViewModelLocator.Resolve<NegativeViewModel>();

            canvasView.PaintSurface += OnCanvasViewPaintSurface;
            // Runs once the image has loaded, because its real size is needed before the fit scale
            // and the mark positions can be worked out.
            SketchView.Success += (s, e) =>
            {
                _vm.OriginalHeight = e.ImageInformation.OriginalHeight;
                _vm.OriginalWidth = e.ImageInformation.OriginalWidth;
                SetImageHeightWidth();
            };
        }

        #endregion Constructor

        #region Methods

        private async void SetImageHeightWidth()
        {
            try
            {
                // 50 and 70 are kept free of the root view's height and width. A size of 1 or less
                // means the layout has not been measured, so the last good values stored in
                // Settings are used instead.
                screenHeight = rootView.Height - 50;
                screenWidth = rootView.Width - 70;

                if (screenHeight > 1 && screenWidth > 1)
                {
                    Settings.FitHeight = screenHeight;
                    Settings.FitWidth = screenWidth;
                }
                else
                {
                    screenHeight = Settings.FitHeight;
                    screenWidth = Settings.FitWidth;

                    System.Console.WriteLine("::::SetImageHeightWidth FitHeight or FitWidth Error");
                }

                // One ratio per axis. The smaller one is kept so the whole image fits. E.g. an
                // original 2000 high and 1000 wide in 600 by 400 gives s1 = 0.3 and s2 = 0.4, so
                // s1 is used and the display size is 600 by 300 with Scale 0.3.
                var s1 = screenHeight / _vm.OriginalHeight;
                var s2 = screenWidth / _vm.OriginalWidth;

                if (s1 > s2)
                {
                    _vm.ScaleImageHeight = Convert.ToInt32(_vm.OriginalHeight * s2);
                    _vm.ScaleImageWidth = Convert.ToInt32(_vm.OriginalWidth * s2);
                    _vm.Scale = s2;
                }
                else
                {
                    _vm.ScaleImageHeight = Convert.ToInt32(_vm.OriginalHeight * s1);
                    _vm.ScaleImageWidth = Convert.ToInt32(_vm.OriginalWidth * s1);
                    _vm.Scale = s1;
                }

                // Marks are added only after the saved data is loaded and Scale is set, because
                // AddBitmap multiplies saved positions by Scale. Adding runs on the main thread
                // since it invalidates the canvas.
                await _vm.LoadSingularities();

                Device.BeginInvokeOnMainThread(() => _vm_LoadMarks());
            }
            catch (Exception)
            {
            }
        }
        /// <summary>
        /// Re-creates each saved mark through the Draw method for its type id and passes its saved
        /// index, so the mark keeps its number. Ids other than 1 to 7 are skipped.
        /// </summary>
        private void _vm_LoadMarks()
        {
            try
            {
                if (_vm.Singularity == null)
                {
                    return;
                }

                foreach (var item in _vm.Singularity.FormatTextImageModel)
                {
                    switch (item.DiscontinuityTypeId)
                    {
                        case 1:
                            DrawHorizontal(item.LocalX, item.LocalY, (float)item.Scale, item.Index);
                            break;

                        case 2:
                            DrawVertical(item.LocalX, item.LocalY, (float)item.Scale, item.Index);
                            break;

                        case 3:
                            DrawObliqueRight(item.LocalX, item.LocalY, (float)item.Scale, item.Index);
                            break;

                        case 4:
                            DrawObliqueLeft(item.LocalX, item.LocalY, (float)item.Scale, item.Index);
                            break;

                        case 5:
                            DrawStar(item.LocalX, item.LocalY, (float)item.Scale, item.Index);
                            break;

                        case 7:
                            DrawBreak(item.LocalX, item.LocalY, (float)item.Scale, item.Index);
                            break;

                        case 6:
                            DrawPore(item.LocalX, item.LocalY, (float)item.Scale, item.Index);
                            break;
                    }
                }
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Clears the canvas and paints every entry in list order, so entries later in
        /// bitmapCollection cover earlier ones.
        /// </summary>
        void OnCanvasViewPaintSurface(object sender, SKPaintSurfaceEventArgs args)
        {
            try
            {
                SKSurface surface = args.Surface;
                SKCanvas canvas = surface.Canvas;

                canvas.Clear();

                foreach (var bitmap in bitmapCollection)
                {
                    bitmap.Paint(canvas);
                }
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Moves marks with the finger. From Pressed until Released or Exited, each touch id is
        /// tied to at most one entry.
        /// </summary>
        void TouchEffect_TouchAction(object sender, TouchActionEventArgs args)
        {
            TouchTrackingPoint touchPoint = args.Location;
            // The touch location is in view units. It is scaled into canvas pixels, taking the
            // view as ScaleImageWidth by ScaleImageHeight.
            SKPoint point = new SKPoint(ConvertXToCanvasSize(touchPoint.X), ConvertYToCanvasSize(touchPoint.Y));

            if (bitmapDictionary.ContainsKey(args.Id))
            {
                var button = bitmapDictionary[args.Id];

                // While a tracked entry's current position is on or past any canvas edge, a toast
                // is shown on every event of that touch, moves included.
                if (button.CurrentX <= 0 ||
                    button.CurrentX >= canvasView.CanvasSize.Width ||
                    button.CurrentY <= 0 ||
                    button.CurrentY >= canvasView.CanvasSize.Height)
                {
                    Toast.ShowToast(ResourceContainerService.GetString("MarkOutsideOfCanvas"));
                }
            }

            switch (args.Type)
            {
                case TouchActionType.Pressed:
                    // Walks from the top-most entry down, so the entry drawn on top wins the hit.
                    for (int i = bitmapCollection.Count - 1; i >= 0; i--)
                    {
                        TouchManipulationBitmap bitmap = bitmapCollection[i];
                        if (bitmap.HitTest(point))
                        {
                            // Moving the hit entry to the end draws it on top and makes it the
                            // first to be tested next time.
                            bitmapCollection.Remove(bitmap);
                            bitmapCollection.Add(bitmap);
                            bitmap.Pressed = _vm.IsSelected = true;

                            // A touch id that is already tracked is pointed at the hit bitmap.
                            bitmapDictionary[args.Id] = bitmap;
                            bitmap.ProcessTouchEvent(args.Id, args.Type, point);
                            canvasView.InvalidateSurface();
                            _vm.IndexSelected = bitmap.Index;
                            break;
                        }
                        else
                        {
                            // Each entry above the hit one that misses clears any existing
                            // selection. Tapping empty canvas therefore deselects everything,
                            // while a hit further down selects again.
                            if (bitmapCollection.Any(f => f.Pressed))
                            {
                                _vm.IsSelected = false;
                                _vm.IndexSelected = 0;

                                bitmapCollection.Where(d => d.Pressed).ForEach(b => b.Pressed = false);
                                canvasView.InvalidateSurface();
                            }
                        }
                    }
                    break;

                case TouchActionType.Moved:
                    // Only touches that started on an entry move anything.
                    if (bitmapDictionary.ContainsKey(args.Id))
                    {
                        bitmapDictionary[args.Id].ProcessTouchEvent(args.Id, args.Type, point);
                        canvasView.InvalidateSurface();
                    }
                    break;

                case TouchActionType.Released:
                case TouchActionType.Exited:
                    if (bitmapDictionary.ContainsKey(args.Id))
                    {
                        bitmapDictionary[args.Id].ProcessTouchEvent(args.Id, args.Type, point);
                        // The id is dropped, so a reused id starts fresh on its next press.
                        bitmapDictionary.Remove(args.Id);
                        canvasView.InvalidateSurface();
                    }
                    break;
            }
        }

        /// <summary>
        /// Converts view units to canvas pixels along x. E.g. with a canvas 900 px wide and
        /// ScaleImageWidth 300, x 100 gives 300.
        /// </summary>
        private float ConvertXToCanvasSize(float x)
        {
            return (canvasView.CanvasSize.Width * x) / _vm.ScaleImageWidth;
        }

        private float ConvertYToCanvasSize(float y)
        {
            return (canvasView.CanvasSize.Height * y) / _vm.ScaleImageHeight;
        }

        /// <summary>
        /// Inverse of ConvertXToCanvasSize: with the sizes above, canvas pixel 300 maps back to 100
        /// display units.
        /// </summary>
        private float ConvertXToImageSize(float xCanvas)
        {
            return (xCanvas * _vm.ScaleImageWidth) / canvasView.CanvasSize.Width;
        }

        private float ConvertYToImageSize(float yCanvas)
        {
            return (yCanvas * _vm.ScaleImageHeight) / canvasView.CanvasSize.Height;
        }

        /// <summary>
        /// Clears Pressed on every entry and the view model's selection flag. IndexSelected is left
        /// unchanged.
        /// </summary>
        private void SetPresedAsFalse()
        {
            try
            {
                for (int i = bitmapCollection.Count - 1; i >= 0; i--)
                {
                    bitmapCollection[i].Pressed = _vm.IsSelected = false;
                }
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Adds one mark as two entries with the same position and index: one with the given type
        /// and scale, and one with type 99 and scale 1. Defaults of 0, 0, 1 and 0 for x, y, scale
        /// and index place a new mark at the canvas centre; other values restore a saved one.
        /// </summary>
        void AddBitmap(SKBitmap _bitmap, int discontinuityType, double x = 0, double y = 0, float scale = 1, int index = 0)
        {
            double xCanvas = 0, yCanvas = 0;
            double xImage = 0, yImage = 0;

            int totalmark = bitmapCollection.Count;

            // Zero means a new mark, numbered as the current entry count plus one. Each mark adds
            // two entries, so after two marks the count is 4 and the next new mark gets index 5.
            // If that index is already in use, it is moved on by two until it is free.
            if (index == 0)
            {
                index = totalmark + 1;
                while (bitmapCollection.Any(b => b.Index == index))
                {
                    index += 2;
                }
            }
            // A saved scale other than 1 is relative to the original image, so it is brought
            // back to display size.
            scale = scale == 1 ? 1 : (float)(scale * _vm.Scale);
            // Saved coordinates are in original-image units. Multiplying by Scale gives display
            // units, which are then converted to canvas pixels. E.g. x 100 with Scale 0.3 gives
            // 30, which becomes 90 on a 900 px canvas over 300 display units. If either coordinate
            // is 0, the mark goes to the centre.
            if (x != 0 && y != 0)
            {
                xImage = x * _vm.Scale;
                yImage = y * _vm.Scale;

                xCanvas = ConvertXToCanvasSize((float)xImage);
                yCanvas = ConvertYToCanvasSize((float)yImage);
            }
            else
            {
                xCanvas = canvasView.CanvasSize.Width / 2;
                yCanvas = canvasView.CanvasSize.Height / 2;
            }

            // Both entries get the same shifted point, 15 pixels up and left of the computed one.
            xCanvas = xCanvas - pixelsToCorrect;
            yCanvas = yCanvas - pixelsToCorrect;

            bitmapCollection.Add(new TouchManipulationBitmap(
                _bitmap,
                index,
                discontinuityType,
                xCanvas, yCanvas,
                (int)xCanvas, (int)yCanvas,
                scale));

            // This type-99 entry shares the index, so deleting by index removes both entries, and
            // saving writes both.
            bitmapCollection.Add(new TouchManipulationBitmap(
                 _bitmap,
                 index,
                 99,
                 xCanvas, yCanvas,
                (int)xCanvas, (int)yCanvas,
                 1));

            canvasView.InvalidateSurface();
        }

        #endregion Methods

        #region Click Events

        /// <summary>
        /// Each tap handler adds a new mark of one type at the canvas centre with a fresh index.
        /// </summary>
        private void TapGestureRecognizer_Tapped(object sender, EventArgs e)
        {
            DrawHorizontal();
        }

        private void TapGestureRecognizer_Tapped_1(object sender, EventArgs e)
        {
            DrawVertical();
        }

        private void TapGestureRecognizer_Tapped_2(object sender, EventArgs e)
        {
            DrawObliqueRight();
        }

        private void TapGestureRecognizer_Tapped_3(object sender, EventArgs e)
        {
            DrawObliqueLeft();
        }

        private void TapGestureRecognizer_Tapped_4(object sender, EventArgs e)
        {
            DrawPore();
        }

        private void TapGestureRecognizer_Tapped_5(object sender, EventArgs e)
        {
            DrawBreak();
        }

        private void TapGestureRecognizer_Tapped_6(object sender, EventArgs e)
        {
            DrawStar();
        }

        /// <summary>
        /// Each Draw method loads its embedded PNG and passes its fixed type id to AddBitmap:
        /// horizontal 1, vertical 2, oblique right 3, oblique left 4, star 5, pore 6, break 7.
        /// These ids match the switch in _vm_LoadMarks.
        /// </summary>
        void DrawHorizontal(double x = 0, double y = 0, float scale = 1, int index = 0)
        {
            SKBitmap bitmap = BitmapExtensions.LoadBitmapResource(GetType(), resourcesPath + "lineal1.png");
            AddBitmap(bitmap, 1, x, y, scale, index);
        }

        void DrawVertical(double x = 0, double y = 0, float scale = 1, int index = 0)
        {
            SKBitmap bitmap = BitmapExtensions.LoadBitmapResource(GetType(), resourcesPath + "lineal2.png");
            AddBitmap(bitmap, 2, x, y, scale, index);
        }

        void DrawObliqueRight(double x = 0, double y = 0, float scale = 1, int index = 0)
        {
            SKBitmap bitmap = BitmapExtensions.LoadBitmapResource(GetType(), resourcesPath + "lineal3.png");
            AddBitmap(bitmap, 3, x, y, scale, index);
        }

        void DrawObliqueLeft(double x = 0, double y = 0, float scale = 1, int index = 0)
        {
            SKBitmap bitmap = BitmapExtensions.LoadBitmapResource(GetType(), resourcesPath + "lineal4.png");
            AddBitmap(bitmap, 4, x, y, scale, index);
        }

        void DrawPore(double x = 0, double y = 0, float scale = 1, int index = 0)
        {
            SKBitmap bitmap = BitmapExtensions.LoadBitmapResource(GetType(), resourcesPath + "poro.png");
            AddBitmap(bitmap, 6, x, y, scale, index);
        }

        void DrawBreak(double x = 0, double y = 0, float scale = 1, int index = 0)
        {
            SKBitmap bitmap = BitmapExtensions.LoadBitmapResource(GetType(), resourcesPath + "rotura.png");
            AddBitmap(bitmap, 7, x, y, scale, index);
        }

        void DrawStar(double x = 0, double y = 0, float scale = 1, int index = 0)
        {
            SKBitmap bitmap = BitmapExtensions.LoadBitmapResource(GetType(), resourcesPath + "soldadura.png");
            AddBitmap(bitmap, 5, x, y, scale, index);
        }

        private void Button_Pressed(object sender, EventArgs e)
        {
            // Both entries that share the pressed entry's index are removed.
            if (bitmapCollection.Any(f => f.Pressed))
            {
                // Only the first pressed entry is used, and IndexSelected is left as it was.
                var bitmap = bitmapCollection.FirstOrDefault(d => d.Pressed);

                bitmapCollection.RemoveAll(b => b.Index == bitmap.Index);
                _vm.IsSelected = false;
                canvasView.InvalidateSurface();
            }
        }

        private async void Button_Clicked(object sender, EventArgs e)
        {
            try
            {
                // Each permission is requested only when its status is Denied. The save goes ahead
                // whatever the answer.
                if (await Permissions.CheckStatusAsync<Permissions.StorageRead>() == PermissionStatus.Denied)
                {
                    await Permissions.RequestAsync<Permissions.StorageRead>();
                }

                if (await Permissions.CheckStatusAsync<Permissions.Photos>() == PermissionStatus.Denied)
                {
                    await Permissions.RequestAsync<Permissions.Photos>();
                }

                if (await Permissions.CheckStatusAsync<Permissions.StorageWrite>() == PermissionStatus.Denied)
                {
                    await Permissions.RequestAsync<Permissions.StorageWrite>();
                }

                // Runs before both captures, so they are taken with no entry pressed.
                SetPresedAsFalse();

                // NegativeView and CanvasRootView are captured separately, and each stream is
                // copied into its own byte array.
                var stream = await NegativeView.CaptureImageAsync();

                byte[] allBytes;
                using (var memoryStream = new System.IO.MemoryStream())
                {
                    stream.CopyTo(memoryStream);
                    allBytes = memoryStream.ToArray();
                }

                var btream = await CanvasRootView.CaptureImageAsync();

                byte[] cBytes;
                using (var memoryStream = new System.IO.MemoryStream())
                {
                    btream.CopyTo(memoryStream);
                    cBytes = memoryStream.ToArray();
                }

                // Both captures are resized to the original image size, the same units the mark
                // coordinates below are written in.
                allBytes = MediaService.ResizeImage(allBytes, (float)_vm.OriginalWidth, (float)_vm.OriginalHeight);
                cBytes = MediaService.ResizeImage(cBytes, (float)_vm.OriginalWidth, (float)_vm.OriginalHeight);

                List<DiscontinuityTypeModel> disconinuity = new List<DiscontinuityTypeModel>();
                List<FormatTextImageDetail> image = new List<FormatTextImageDetail>();

                // Every entry is saved, including the type-99 twin of each mark, so each mark
                // yields two items in both lists with the same Index. Observation holds the index
                // as text.
                foreach (var mark in bitmapCollection.ToArray())
                {
                    disconinuity.Add(new DiscontinuityTypeModel()
                    {
                        DiscontinuityTypeId = mark.DiscontinuityTypeId,
                        Observation = mark.Index.ToString()
                    });
                    
                    // Reverse of the scale step in AddBitmap: a matrix scale of 1 stays 1, and any
                    // other value is made relative to the original image. E.g. ScaleX 0.6 with
                    // Scale 0.3 saves 2.
                    var scale = mark.Matrix.ScaleX == 1 ?
                        1 :
                        mark.Matrix.ScaleX / _vm.Scale;

                    FormatTextImageDetail detail = new FormatTextImageDetail()
                    {
                        Width = mark.Width,
                        Height = mark.Height,
                        ScaleX = scale,
                        ScaleY = scale,
                        Scale = scale,

                        DiscontinuityTypeId = mark.DiscontinuityTypeId,
                        Index = mark.Index,
                        OriginalWidth = _vm.OriginalWidth,
                        OriginalHeight = _vm.OriginalHeight
                    };

                    // A point of (0,0) is taken as never moved. The position saved for the same
                    // index is reused. If no saved mark has that index, the current position is
                    // used.
                    if (mark.CurrentPoint.X == 0 && mark.CurrentPoint.Y == 0)
                    {
                        // With no saved data there is no saved position to reuse.
                        var res = _vm.Singularity?
                            .FormatTextImageModel
                            .FirstOrDefault(f =>
                                Convert.ToInt32(f.Index) == mark.Index
                            );

                        if (res == null)
                        {
                            // Converts canvas pixels to display units, then divides by Scale to
                            // get original-image units. E.g. with a canvas 900 px over 300 display
                            // units and Scale 0.3, CurrentX 300 gives 100, then about 333.3.
                            detail.X = ConvertXToImageSize(mark.CurrentX) / _vm.Scale;
                            detail.Y = ConvertYToImageSize(mark.CurrentY) / _vm.Scale;
                        }
                        else
                        {
                            detail.X = res.LocalX;
                            detail.Y = res.LocalY;
                        }
                    }
                    else
                    {
                        detail.X = ConvertXToImageSize(mark.CurrentX) / _vm.Scale;
                        detail.Y = ConvertYToImageSize(mark.CurrentY) / _vm.Scale;
                    }
                    image.Add(detail);
                }

                // The view model receives the two resized captures and the two parallel lists,
                // with one item per entry.
                _vm.OnSaveButton(allBytes, cBytes, disconinuity, image);
            }
            catch (Exception)
            {
                // Any exception from permissions, capture, resizing, conversion or the view model
                // call ends here with a toast.
                Toast.ShowToast(ResourceContainerService.GetString("SomethingWentWrong_TryAgain"));
            }
        }
        #endregion Click Events
    }
}
