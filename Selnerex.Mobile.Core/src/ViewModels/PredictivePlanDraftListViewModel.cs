/*
 * Lists the drafts recorded for one planned asset method and routes the user to the draft page to
 * create a draft or view one. SelectedShiftMethodDetail must be set before LoadData runs, since
 * the drafts are fetched by its PlannedAssetMethodId. Drafts sent from
 * PredictivePlanDraftViewModel arrive through the "newDraft" message and are appended without a
 * reload. Both navigation paths pass the same SelectedShiftMethodDetail and signal the mode
 * through its DraftInViewMode.
 */
using System;
using System.Collections.ObjectModel;
using System.Threading.Tasks;
using System.Windows.Input;
using Selnerex.Mobile.Core.Enums;
using Selnerex.Mobile.Core.Models;
using Selnerex.Mobile.Core.Services;

namespace Selnerex.Mobile.Core.ViewModels
{
    public class PredictivePlanDraftListViewModel : BaseViewModel
    {
        private ObservableCollection<Draft> _drafts;
        public ObservableCollection<Draft> Drafts
        {
            get => _drafts;
            set => Set(ref _drafts, value);
        }

        private bool _isRefreshing;
        public bool IsRefreshing
        {
            get => _isRefreshing;
            set
            {
                _isRefreshing = value;
                OnPropertyChanged(nameof(IsRefreshing));
            }
        }

        public MyShiftInspectionMethodDetail SelectedShiftMethodDetail { get; set; }

        private ICommand _refreshCommand;
        public ICommand RefreshCommand
        {
            get
            {
                // Created on first access and then reused. The refresh runs on a background task
                // and is not awaited.
                return _refreshCommand ??
                       (_refreshCommand = new RelayCommand(() =>
                       {
                           var task = Task.Run(RefreshData);
                       }));
            }
        }

        public ICommand NewDraftCommand { get; set; }
        public ICommand DraftDetailCommand { get; set; }

        private Draft _selectedDraft;

        public Draft SelectedDraft
        {
            get => _selectedDraft;
            // Choosing a draft opens it straight away in view mode, the same as
            // DraftDetailCommand.
            set => Set(ref _selectedDraft, value, async () =>
            {
                await OnDraftDetailCommand();
            });
        }

        public PredictivePlanDraftListViewModel()
        {
            IsRefreshing = false;
            NewDraftCommand = new RelayCommand(async () =>
            {
                await OnNewDraftCommand();
            });

            DraftDetailCommand = new RelayCommand(async () =>
            {
                await OnDraftDetailCommand();
            });

            // Appends the draft broadcast by the draft page after a successful send. Drafts must
            // already be assigned, which LoadData does before its first await.
            Context.MessengerService.Subscribe<string, Draft>(this, "newDraft", (s, args) =>
            {
                Drafts.Add(args);
            });
        }

        private async void RefreshData()
        {
            await Task.Run(LoadData).ConfigureAwait(false);
        }

        public async Task LoadData()
        {
            try
            {
                IsRefreshing = true;
                // Cleared first, so a null result or an error leaves an empty list.
                Drafts = new ObservableCollection<Draft>();
                var result =
                    await Context.PlannedAssetMethodService.GetPlannedAssetMethodDetailById(SelectedShiftMethodDetail.PlannedAssetMethodId);
                if (result == null)
                {
                    return;
                }

                Drafts = new ObservableCollection<Draft>(result.Drafts);
            }
            catch (Exception e)
            {
                // ignored
            }
            finally
            {
                IsRefreshing = false;
            }
        }

        private async Task OnNewDraftCommand()
        {
            // With DraftInViewMode null, the draft page's OnViewMode skips its view setup and the
            // page stays in creation mode.
            SelectedShiftMethodDetail.DraftInViewMode = null;
            await Context.NavigationService.NavigateToWithParam(AppPages.PredictivePlanDraftPage, SelectedShiftMethodDetail, true);
        }

        private async Task OnDraftDetailCommand()
        {
            // A non-null draft makes the draft page show that draft's evaluation and files.
            // Editing stays enabled only when the current user wrote the draft.
            SelectedShiftMethodDetail.DraftInViewMode = SelectedDraft;
            await Context.NavigationService.NavigateToWithParam(AppPages.PredictivePlanDraftPage, SelectedShiftMethodDetail, true);
        }
    }
}
