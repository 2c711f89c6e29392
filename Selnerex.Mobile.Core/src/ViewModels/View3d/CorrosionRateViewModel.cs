/*
 * Lets the user choose a start and an end project for the TML point twice, once for TCC and once
 * for TCL, then fetches a result for each pair and opens a result page with both. The constructor
 * fills four picker lists from the point's Projects and preselects the first project as start and
 * the last as end. OnGoToNextPage, bound to GoToNextPageCommand, checks the four selections,
 * awaits the two service calls one after the other, and picks a tablet or phone page from the
 * device idiom.
 */
using Selnerex.Mobile.Core.Enums;
using Selnerex.Mobile.Core.Models;
using static Selnerex.Mobile.Core.Services.Context;
using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Text;
using System.Windows.Input;
using Xamarin.Forms;
using Xamarin.Essentials;

namespace Selnerex.Mobile.Core.ViewModels.View3d
{
    public class CorrosionRateViewModel : BaseViewModel
    {
        #region Properties
        /// <summary>
        /// Holds the point passed to the constructor; its TmlPointId goes into both service calls
        /// and into the result model.
        /// </summary>
        private RemainingLifeTmlPointModel _remainingLifeTML;
        public RemainingLifeTmlPointModel RemainingLifeTML
        {
            get => _remainingLifeTML;
            set => Set(ref _remainingLifeTML, value);
        }

        /// <summary>
        /// Each of the four pickers gets its own collection, but all four are copied from the same
        /// Projects list, so they hold the same Project references.
        /// </summary>
        private ObservableCollection<Models.Project> _tccInitProjects;
        public ObservableCollection<Models.Project> TCCInitProjects
        {
            get => _tccInitProjects;
            set => Set(ref _tccInitProjects, value);
        }

        private ObservableCollection<Models.Project> _tccEndProjects;
        public ObservableCollection<Models.Project> TCCEndProjects
        {
            get => _tccEndProjects;
            set => Set(ref _tccEndProjects, value);
        }

        private ObservableCollection<Models.Project> _tclInitProjects;
        public ObservableCollection<Models.Project> TCLInitProjects
        {
            get => _tclInitProjects;
            set => Set(ref _tclInitProjects, value);
        }

        private ObservableCollection<Models.Project> _tclEndProjects;
        public ObservableCollection<Models.Project> TCLEndProjects
        {
            get => _tclEndProjects;
            set => Set(ref _tclEndProjects, value);
        }

        private Models.Project _selectedTCCInitProject;
        public Models.Project SelectedTCCInitProject
        {
            get => _selectedTCCInitProject;
            set => Set(ref _selectedTCCInitProject, value);
        }

        private Models.Project _selectedTCCEndProject;
        public Models.Project SelectedTCCEndProject
        {
            get => _selectedTCCEndProject;
            set => Set(ref _selectedTCCEndProject, value);
        }

        private Models.Project _selectedTCLInitProject;
        public Models.Project SelectedTCLInitProject
        {
            get => _selectedTCLInitProject;
            set => Set(ref _selectedTCLInitProject, value);
        }

        private Models.Project _selectedTCLEndProject;
        public Models.Project SelectedTCLEndProject
        {
            get => _selectedTCLEndProject;
            set => Set(ref _selectedTCLEndProject, value);
        }

        private bool _loading;
        public bool Loading
        {
            get => _loading;
            set => Set(ref _loading, value);
        }

        public ICommand GoToNextPageCommand { get; set; }
        #endregion

        public CorrosionRateViewModel(RemainingLifeTmlPointModel remainingLifeTmlPoint)
        {
            RemainingLifeTML = remainingLifeTmlPoint;
            GoToNextPageCommand = new RelayCommand(OnGoToNextPage);

            // The constructor needs a non-null point with a non-null Projects list, because the
            // ObservableCollection constructor throws ArgumentNullException on a null source.
            TCCInitProjects = new ObservableCollection<Models.Project>(remainingLifeTmlPoint.Projects);
            TCCEndProjects = new ObservableCollection<Models.Project>(remainingLifeTmlPoint.Projects);
            TCLInitProjects = new ObservableCollection<Models.Project>(remainingLifeTmlPoint.Projects);
            TCLEndProjects = new ObservableCollection<Models.Project>(remainingLifeTmlPoint.Projects);

            // With projects [A, B, C] the start is A and the end is C. With a single project [A]
            // both are A, so the distinct-events check rejects the defaults. With no projects
            // every selection is null and the first required-field check fires.
            SelectedTCCInitProject = TCCInitProjects.FirstOrDefault();
            SelectedTCLInitProject = TCLInitProjects.FirstOrDefault();

            SelectedTCCEndProject = TCCEndProjects.LastOrDefault();
            SelectedTCLEndProject = TCLEndProjects.LastOrDefault();
        }

        /// <summary>
        /// Being async void, nothing awaits this handler, so its own try/catch is the only place
        /// its failures are handled.
        /// </summary>
        private async void OnGoToNextPage()
        {
            try
            {
                // The checks run in a fixed order and stop at the first missing selection, so only
                // one message is shown and no service call is made.
                if (SelectedTCCInitProject == null)
                {
                    Toast.ShowDialog(ResourceContainerService.GetString("Required"), ResourceContainerService.GetString("MustSelectFromTCC")); return;
                }
                if (SelectedTCCEndProject == null)
                {
                    Toast.ShowDialog(ResourceContainerService.GetString("Required"), ResourceContainerService.GetString("MustSelectToTCC")); return;
                }
                if (SelectedTCLInitProject == null)
                {
                    Toast.ShowDialog(ResourceContainerService.GetString("Required"), ResourceContainerService.GetString("MustSelectFromTCL")); return;
                }
                if (SelectedTCLEndProject == null)
                {
                    Toast.ShowDialog(ResourceContainerService.GetString("Required"), ResourceContainerService.GetString("MustSelectToTCL")); return;
                }
                // A rate needs two different events.
                if (SelectedTCCInitProject.ProjectId == SelectedTCCEndProject.ProjectId || SelectedTCLInitProject.ProjectId == SelectedTCLEndProject.ProjectId)
                {
                    // Projects are compared by ProjectId rather than by reference, and a match in
                    // either pair blocks both requests.
                    Toast.ShowDialog(ResourceContainerService.GetString("Required"), ResourceContainerService.GetString("EventsMushBeDifferents")); return;
                }

                Toast.Loading(true);
                // The calls run one after the other. If the TCC call throws, the TCL call is
                // skipped and the catch block shows the generic toast.
                var tccResult = await RemainingLifeService.GetRemainingLifeMonthTmlPoint(RemainingLifeTML.TmlPointId, SelectedTCCInitProject.ProjectId, SelectedTCCEndProject.ProjectId);
                var tclResult = await RemainingLifeService.GetRemainingLifeMonthTmlPoint(RemainingLifeTML.TmlPointId, SelectedTCLInitProject.ProjectId, SelectedTCLEndProject.ProjectId);
                // The loading indicator is hidden before navigation. The finally block hides it
                // again, which also runs on the validation returns above.
                Toast.Loading(false);

                // Bundles both results with the point id and the four project ids that produced
                // them.
                var resultModel = new RateCorrosionModel
                {
                    TCC = tccResult,
                    TCL = tclResult,
                    TmlPoint = RemainingLifeTML.TmlPointId,
                    InitTCCProyect = SelectedTCCInitProject.ProjectId,
                    EndTCCProyect = SelectedTCCEndProject.ProjectId,
                    InitTCLProyect = SelectedTCLInitProject.ProjectId,
                    EndTCLProyect = SelectedTCLEndProject.ProjectId
                };


                // Only DeviceIdiom.Tablet gets the tablet page; every other idiom falls through to
                // RemainingLifeMonthResultPage.
                if (DeviceInfo.Idiom == DeviceIdiom.Tablet)
                {
                    await NavigationService.NavigateToWithParam(AppPages.RemainingLifeMonthResultTabletPage, resultModel, true);
                }
                else
                {
                    await NavigationService.NavigateToWithParam(AppPages.RemainingLifeMonthResultPage, resultModel, true);
                }
            }
            catch (Exception)
            {
                // Any exception from the service calls or from navigation ends here. The exception
                // itself is discarded and only the localized retry message is shown.
                Toast.ShowToast(ResourceContainerService.GetString("SomethingWentWrong_TryAgain"));
            }
            finally
            {
                Toast.Loading(false);
            }
        }
    }
}
