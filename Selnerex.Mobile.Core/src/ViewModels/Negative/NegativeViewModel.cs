/*
 * Runs the sketch page, where marks are placed on an asset's sketch and real photos are attached
 * to them. AddMarkViewModel sets SelectedAsset, InspectionMethodId, Title, zero display sizes and
 * RealPhotoMarkFiles, then calls GetSketch, which loads the sketch image from the service when
 * online or from local storage otherwise. LoadSingularities loads the asset's existing marks and
 * their text layout and sets LocalScale from the page's display size. Photos taken with
 * OnAddPhotoMark go straight to an existing discontinuity or wait in DiscontinuitiesFiles for a
 * new one. OnSaveButton then sends the drawn images and discontinuities, followed by the first
 * real photo, and returns to the main page.
 */
using Selnerex.Mobile.Core.Data;
using Selnerex.Mobile.Core.Enums;
using Selnerex.Mobile.Core.Helpers;
using Selnerex.Mobile.Core.Models;
using static Selnerex.Mobile.Core.Services.Context;
using Settings = Selnerex.Mobile.Core.Helpers.Settings;
using Selnerex.Mobile.Core.ViewModels.Base;
using Microsoft.AppCenter.Crashes;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Input;
using File = Selnerex.Mobile.Core.Models.File;

namespace Selnerex.Mobile.Core.ViewModels.Negative
{
    public class NegativeViewModel : BaseViewModel
    {
        /// <summary>
        /// Last height and width ratios worked out by MeasureSketchScale; only the smaller one
        /// becomes the returned scale.
        /// </summary>
        private double SketchScaledHeight;
        private double SketchScaledWidth;
        private bool _isSelected;
        private double _originalWidth;
        private double _originalHeight;
        private File _image;
        private int _imageHeightRequest;
        private int _imageWidthRequest;
        private string _title;
        private string _info;
        private ObservableRangeCollection<File> _realPhotoMarkFiles;
        private byte[] _bytesImage;

        /// <summary>
        /// Index of the mark chosen on the page; it is matched against a discontinuity's
        /// Observation text and stored as DiscontinuityTypeId for photos of unsaved marks.
        /// </summary>
        public int IndexSelected { get; set; }
        public double Scale { get; set; }
        /// <summary>
        /// Scale of the loaded text layout against the current display; 0 when no layout was
        /// loaded, 1 when the display size is not yet known.
        /// </summary>
        public double LocalScale { get; set; }
        public Guid SelectedAsset { get; set; }
        public int InspectionMethodId { get; set; }

        public ICommand AddPhotoMarkCommand { get; set; }

        public SingularityModel Singularity { get; set; }
        /// <summary>
        /// Photos of marks keyed by mark index in DiscontinuityTypeId, held until OnSaveButton
        /// attaches them to the matching discontinuities.
        /// </summary>
        public List<DiscontinuityTypeModel> DiscontinuitiesFiles { get; set; }

        public NegativeViewModel()
        {
            AddPhotoMarkCommand = new RelayCommand(OnAddPhotoMark);
            DiscontinuitiesFiles = new List<DiscontinuityTypeModel>();
        }

        /// <summary>
        /// Started without awaiting from AddMarkViewModel; Image stays as it was whenever no sketch
        /// is found, and the finally hides the loader on every path, early returns included.
        /// </summary>
        public async void GetSketch()
        {
            try
            {
                Toast.Loading(true);
                Toast.ShowToast(ResourceContainerService.GetString("LoadingSketch"));

                // Online, the first sketch entry that carries a File is used; offline, the first
                // file stored locally for this asset under the Asset entity name is used.
                if (Resend.Current.HasInternetConnection())
                {
                    var sketch = await SingularityService.GetSketchByAssetId(SelectedAsset);
                    if (sketch == null)
                        return;

                    var image = sketch.FirstOrDefault(f => f.File != null)?.File;
                    if (image != null)
                    {
                        Image = image;
                    }
                }
                else
                {
                    // The local query runs on a worker thread so the UI thread is not blocked.
                    var files = await Task.Run(() =>
                        FileSqlService.GetFilesByEntityIdEntity(SelectedAsset, EntityEnum.Asset.ToString()));

                    var file = files.FirstOrDefault();
                    if (file == null)
                        return;

                    Image = file;
                }
            }
            catch (Exception exception)
            {
                Console.WriteLine(exception);
            }
            finally
            {
                Toast.Loading(false);
            }
        }

        /// <summary>
        /// Returns a Task, unlike the async void handlers here, so the page can await it before
        /// drawing. Online it asks the service, offline the local database, for the same asset,
        /// project and inspection method; a null result keeps the previous Singularity.
        /// </summary>
        public async Task LoadSingularities()
        {
            try
            {
                SingularityModel singularityResponse;

                if (Resend.Current.HasInternetConnection())
                {
                    singularityResponse =
                        await SingularityService.GetSingularitiesByAssetAndProject(SelectedAsset,
                            Settings.ProjectSelected,
                            InspectionMethodId);
                }
                else
                {
                    singularityResponse = await Task.Run(() =>
                        SingularitySqlService.GetByAssetProjectInspectionMethod(SelectedAsset,
                            Settings.ProjectSelected,
                            InspectionMethodId));
                }

                if (singularityResponse == null) return;

                Singularity = singularityResponse;
                // Reset so that a singularity without a text layout leaves LocalScale at 0 rather
                // than an earlier value.
                LocalScale = 0;

                if (!string.IsNullOrEmpty(Singularity.FormatTextImage))
                {
                    var formatTextImageResponse = JsonConvert
                        .DeserializeObject<List<FormatTextImageDetail>>(Singularity.FormatTextImage);

                    var firstFormatText = formatTextImageResponse.FirstOrDefault();
                    // The first entry's original size is the reference for the whole layout.
                    if (firstFormatText != null)
                        LocalScale = MeasureSketchScale(firstFormatText.OriginalHeight,
                            firstFormatText.OriginalWidth);

                    var valuesToReview = new List<FormatTextImageDetail>();
                    var dict = new Dictionary<int, FormatTextImageDetail>();

                    // TryAdd keeps the first entry for each Index and drops the later ones:
                    // entries with Index 1, 2, 1 yield two items, the first 1 and the 2.
                    formatTextImageResponse.ForEach(m => dict.TryAdd(m.Index, m));

                    foreach (var item in dict)
                    {
                        var ft = item.Value;
                        // LocalX and LocalY start as copies of the stored positions; the entries
                        // are the same objects as in the parsed list, changed in place.
                        ft.LocalX = ft.X;
                        ft.LocalY = ft.Y;
                        valuesToReview.Add(ft);
                    }

                    Singularity.FormatTextImageModel = valuesToReview;
                }
                else
                {
                    Singularity.FormatTextImageModel = new List<FormatTextImageDetail>();
                }
            }
            catch (Exception exception)
            {
                // Errors here go to App Center crash reporting rather than to the console.
                Crashes.TrackError(exception);
            }
        }

        /// <summary>
        /// Gives the factor that fits a sketch of the original size into the display box. Example:
        /// a display 600 wide by 400 high and an original 1200 wide by 1000 high give 0.4 for
        /// height and 0.5 for width, and the smaller, 0.4, is returned so both sides fit.
        /// </summary>
        private double MeasureSketchScale(double originalH = 0, double originalW = 0)
        {
            // Sizes of 0 or 1, such as the zeros AddMarkViewModel sets before navigating, mean the
            // display is not measured yet, so scale 1 is used.
            if (ScaleImageWidth <= 1 || ScaleImageHeight <= 1)
                return 1;

            // Only when both arguments are 0 does it fall back to the OriginalHeight and
            // OriginalWidth properties.
            if (originalH == 0 && originalW == 0)
            {
                SketchScaledHeight = ScaleImageHeight / OriginalHeight;
                SketchScaledWidth = ScaleImageWidth / OriginalWidth;
            }
            else
            {
                SketchScaledHeight = ScaleImageHeight / originalH;
                SketchScaledWidth = ScaleImageWidth / originalW;
            }


            return SketchScaledHeight > SketchScaledWidth ? SketchScaledWidth : SketchScaledHeight;
        }

        /// <summary>
        /// Called by the page with the sketch-plus-marks image, the marks-only image, the drawn
        /// discontinuities and their text layout; it is async void, so the page does not wait for
        /// the send.
        /// </summary>
        public async void OnSaveButton(byte[] bytesNegative, byte[] bytesOnlyMarks,
            List<DiscontinuityTypeModel> discontinuities, List<FormatTextImageDetail> formatTextImage)
        {
            try
            {
                // bytesNegative becomes FileCroquisAndDiscontinuity and bytesOnlyMarks becomes
                // FileDiscontinuity; both are PNG files tied to the asset under the Discontinuity
                // entity name.
                var pdfFile = new File
                {
                    App = (short)Settings.AppId,
                    Name = "discontinuity.png",
                    EntityId = SelectedAsset,
                    Entity = EntityEnum.Discontinuity.ToString(),
                    Detail = EntityEnum.Discontinuity.ToString(),
                    Date = DateTime.Now,
                    Data = Convert.ToBase64String(bytesNegative),
                    MimeType = "image/png"
                };

                var pdfFileOriginal = new File
                {
                    App = (short)Settings.AppId,
                    Name = "discontinuity.png",
                    EntityId = SelectedAsset,
                    Entity = EntityEnum.Discontinuity.ToString(),
                    Detail = EntityEnum.Discontinuity.ToString(),
                    Date = DateTime.Now,
                    Data = Convert.ToBase64String(bytesOnlyMarks),
                    MimeType = "image/png"
                };

                // The photos taken of new marks go out with them.
                discontinuities = SetDiscontinuitiesFiles(discontinuities);
                // The Text fields are lower-camel-case JSON of the same objects, serialized after
                // the photos are attached, so DiscontinuitiesText includes them.
                var singularity = new SingularityModel
                {
                    ProjectId = Settings.ProjectSelected,
                    AssetId = SelectedAsset,
                    FileDiscontinuity = pdfFileOriginal,
                    FileCroquisAndDiscontinuity = pdfFile,
                    Discontinuities = discontinuities,
                    FormatTextImage = JsonFormatter.SerializeLowerCamelCase(formatTextImage),
                    InspectionMethodId = InspectionMethodId,
                    DiscontinuitiesText = JsonFormatter.SerializeLowerCamelCase(discontinuities),
                    FileDiscontinuityText = JsonFormatter.SerializeLowerCamelCase(pdfFileOriginal),
                    FileCroquisAndDiscontinuityText = JsonFormatter.SerializeLowerCamelCase(pdfFile)
                };

                Toast.Loading(true);

                // Online, a null reply shows a toast and stops before the mark photo is sent or
                // the page is left; offline, the singularity is stored and queued for resend, and
                // the flow goes on as if it had been sent.
                if (InternetConnection.CheckForInternetConnection())
                {
                    var sResponse = await SingularityService.CreateSingularity(singularity);
                    if (sResponse == null)
                    {
                        Toast.ShowToast(ResourceContainerService.GetString("IssueSendingSingularity"));
                        return;
                    }
                }
                else
                {
                    await SingularitySqlService.SaveLocally(singularity);
                    ResendHelper.Current.Queue();
                }

                // The real photo is sent after the singularity, on both the online and the offline
                // path.
                await SavePhoto();
                NavigationService.GoToMainPage();
            }
            catch (Exception exception)
            {
                Console.WriteLine(exception);
            }
            finally
            {
                Toast.Loading(false);
            }
        }

        /// <summary>
        /// Sends only the first of RealPhotoMarkFiles, flagged as not a release; an empty
        /// collection sends nothing.
        /// </summary>
        private async Task SavePhoto()
        {
            try
            {
                if (RealPhotoMarkFiles?.Count <= 0)
                    return;

                Toast.Loading(true);

                var fileMark = RealPhotoMarkFiles.First();
                var singularityPhoto = new AddSingularityPhoto()
                {
                    ProjectId = Settings.ProjectSelected,
                    AssetId = SelectedAsset,
                    InspectionMethodId = InspectionMethodId,
                    File = fileMark,
                    FileString = JsonConvert.SerializeObject(fileMark),
                    IsRelease = false,
                };

                // The upload is tried without checking the connection; a false result and an
                // exception from the call both fall back to local storage and the resend queue.
                var resultGallery = false;
                try
                {
                    resultGallery = await SingularityService.AddRealPhotoMarks(singularityPhoto);
                }
                catch (Exception exception)
                {
                    Console.WriteLine(exception);
                }
                if (!resultGallery)
                {
                    await SingularityPhotoSqlService.SaveLocally(singularityPhoto);
                    ResendHelper.Current.Queue();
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

        /// <summary>
        /// A mark must be selected first, because IndexSelected decides which discontinuity the
        /// photo joins; a null photo result ends without change.
        /// </summary>
        private async void OnAddPhotoMark()
        {
            try
            {
                if (IsSelected == false)
                {
                    Toast.ShowToast(ResourceContainerService.GetString("SelectSingularity"));
                    return;
                }

                var bytesImage = await CrossMediaService.TakePhotoAsync("images", 50, Settings.CompressionQuality, "singularity.png");
                if (bytesImage == null)
                    return;

                BytesImage = bytesImage;

                await ProcessFile(BytesImage);
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Wraps the bytes as a JPEG file, with Base64 data and raw bytes and a name taken from the
        /// current local time, and hands it to SendDiscontinuity.
        /// </summary>
        private async Task ProcessFile(byte[] bytesImage)
        {
            try
            {
                var fileUpload = new File()
                {
                    App = (short)Settings.AppId,
                    Name = DateTime.Now.ToString("G") + ".jpg",
                    Date = DateTime.Now,
                    Data = Convert.ToBase64String(bytesImage),
                    BytesImage = bytesImage,
                    MimeType = "image/jpg",
                };

                await SendDiscontinuity(fileUpload);
            }
            catch (Exception exception)
            {
                Console.WriteLine(exception);
            }
        }

        /// <summary>
        /// Routes a mark photo by whether the selected mark is already saved. Any exception is
        /// swallowed.
        /// </summary>
        private async Task SendDiscontinuity(File file)
        {
            try
            {
                DiscontinuityTypeModel discontinuity = null;

                // A saved mark is a discontinuity whose Observation equals the selected index as
                // text, ignoring case: IndexSelected 3 matches Observation "3".
                if (Singularity?.Discontinuities?.Count > 0)
                {
                    discontinuity = Singularity.Discontinuities.FirstOrDefault(d =>
                        d.Observation.ToLower().Equals(IndexSelected.ToString().ToLower()));
                }

                // For an unsaved mark the photo waits in DiscontinuitiesFiles, replacing any
                // earlier photo for the same index, until OnSaveButton attaches it.
                if (discontinuity == null)
                {
                    var discontinuityFile =
                        DiscontinuitiesFiles.FirstOrDefault(f => f.DiscontinuityTypeId == IndexSelected);

                    if (discontinuityFile != null)
                    {
                        discontinuityFile.RealImage = file;
                    }
                    else
                    {
                        DiscontinuitiesFiles.Add(new DiscontinuityTypeModel()
                        {
                            DiscontinuityTypeId = IndexSelected,
                            RealImage = file,
                        });
                    }
                    return;
                }

                // For a saved mark the photo is sent against that mark's DiscontinuityId.
                var imageDiscontinuity = new AddImageMarks()
                {
                    SingularityId = discontinuity.DiscontinuityId,
                    Image = file,
                    ImageString = JsonFormatter.SerializeLowerCamelCase(file)
                };

                // Online success also records the photo in DiscontinuitiesFiles, adding a new
                // entry even when one for that index already exists; offline, the request is
                // stored and queued, and DiscontinuitiesFiles is left as it was.
                if (InternetConnection.CheckForInternetConnection())
                {
                    var sResponse =
                        await SingularityService.AddImageMarksInSingularity(imageDiscontinuity);
                    if (!sResponse)
                    {
                        Toast.ShowToast(ResourceContainerService.GetString("IssueSendingSingularity"));
                        return;
                    }

                    DiscontinuitiesFiles.Add(new DiscontinuityTypeModel()
                    {
                        DiscontinuityTypeId = IndexSelected,
                        RealImage = file,
                    });
                }
                else
                {
                    await SingularityImageMarksService.SaveLocally(imageDiscontinuity);
                    ResendHelper.Current.Queue();
                }
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Copies each kept photo (its mark's index held in DiscontinuityTypeId) onto the first
        /// discontinuity of that mark (its index in Observation), plus its serialized text for local
        /// storage; on any error the list is returned as far as it was filled.
        /// </summary>
        private List<DiscontinuityTypeModel> SetDiscontinuitiesFiles(List<DiscontinuityTypeModel> discontinuities)
        {
            try
            {
                // Entries are applied in list order, so when several exist for one index the last
                // one's photo ends up on the discontinuity; the match here is exact string
                // equality with Observation.
                foreach (var disFile in DiscontinuitiesFiles)
                {
                    var discontinuity =
                        discontinuities.FirstOrDefault(d => d.Observation == disFile.DiscontinuityTypeId.ToString());
                    if (discontinuity != null)
                    {
                        discontinuity.RealImage = disFile.RealImage;
                        discontinuity.RealImageText = JsonFormatter.SerializeLowerCamelCase(disFile.RealImage);
                    }
                }
                return discontinuities;
            }
            catch (Exception)
            {
                return discontinuities;
            }
        }

        public bool IsSelected
        {
            get => _isSelected;
            set => Set(ref _isSelected, value);
        }

        /// <summary>
        /// Fallback original sketch size for MeasureSketchScale when no layout entry provides one.
        /// </summary>
        public double OriginalWidth
        {
            get => _originalWidth;
            set => Set(ref _originalWidth, value);
        }

        public double OriginalHeight
        {
            get => _originalHeight;
            set => Set(ref _originalHeight, value);
        }

        public File Image
        {
            get => _image;
            set => Set(ref _image, value);
        }

        /// <summary>
        /// Displayed sketch size, set by the page; values of 0 or 1 make MeasureSketchScale return
        /// 1.
        /// </summary>
        public int ScaleImageHeight
        {
            get => _imageHeightRequest;
            set => Set(ref _imageHeightRequest, value);
        }

        public int ScaleImageWidth
        {
            get => _imageWidthRequest;
            set => Set(ref _imageWidthRequest, value);
        }

        public string Title
        {
            get => _title;
            set => Set(ref _title, value);
        }

        /// <summary>
        /// The notice line over the sketch (NegativePage shows it in red); empty unless set.
        /// </summary>
        public string Info
        {
            get => _info;
            set => Set(ref _info, value);
        }

        /// <summary>
        /// The photo collection handed over from AddMarkViewModel; only its first item is sent, by
        /// SavePhoto.
        /// </summary>
        public ObservableRangeCollection<File> RealPhotoMarkFiles
        {
            get => _realPhotoMarkFiles;
            set => Set(ref _realPhotoMarkFiles, value);
        }

        public byte[] BytesImage
        {
            get => _bytesImage;
            set => Set(ref _bytesImage, value);
        }
    }
}
