/*
 * Lists, filters, saves and deletes the 3D views of one asset. The constructor stores the asset
 * id, wires the commands, starts loading views in the background and subscribes to "newView"
 * messages. ListViews holds every loaded view, and ViewsToShow holds the name-sorted subset
 * matching SearchText; delete and save update both. Saving takes two steps: OnGetView prompts for
 * a name, keeps it in ViewName and sends "GetView", and a View3D later received on "newView" goes
 * to SaveView, which stamps it with that name, the asset and the project. IsBusy makes GetViews
 * and SaveView return without work while either one is running.
 */
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Input;
using Selnerex.Mobile.Core.Helpers;
using Selnerex.Mobile.Core.Models;
using static Selnerex.Mobile.Core.Services.Context;
using Settings = Selnerex.Mobile.Core.Helpers.Settings;
using Xamarin.Forms;

namespace Selnerex.Mobile.Core.ViewModels
{
    #region Clase View3DViewModel

    /// <summary>
    /// Class that handles View 3D Model
    /// </summary>
    public class Views3DViewModel : BaseViewModel
    {
        #region Proidades de la clase View3DViewModel

        private ObservableRangeCollection<View3D> _viewsToShow;
        private ObservableRangeCollection<View3D> _listViews;

        public Guid SelectedAssetId;

        private string _searchText;

        public ObservableRangeCollection<View3D> ViewsToShow
        {
            get => _viewsToShow;
            set => Set(ref _viewsToShow, value);
        }

        public ObservableRangeCollection<View3D> ListViews
        {
            get => _listViews;
            set => Set(ref _listViews, value);
        }

        public ICommand OnSaveView { get; set; }

        public ICommand OnDeleteCommand { get; set; }

        public ICommand OnSearchCommand { get; set; }

        public string ViewName { get; set; }

        public string SearchText
        {
            get { return _searchText; }
            set { Set(ref _searchText, value); }
        }

        #endregion

        #region Constructor de la cla View3DViewModel

        /// <summary>
        /// Construcctor of the class View3DViewModel
        /// </summary>
        public Views3DViewModel(Guid assetId)
        {
            SelectedAssetId = assetId;   
            
            OnSaveView = new RelayCommand(OnGetView);
            OnSearchCommand = new RelayCommand(Searching);
            OnDeleteCommand = new RelayCommand<object>(OnDelete);
            
            ViewsToShow = new ObservableRangeCollection<View3D>();
            ListViews = new ObservableRangeCollection<View3D>();

            // The constructor does not wait for this load, so the lists start empty and fill once
            // the service answers.
            Task.Run(GetViews);
            
            // The handler hands SaveView to the main thread, where it changes the bound
            // collections and shows toasts.
            MessengerService.Subscribe<string, View3D>(this, "newView", (sender, args) => { Device.BeginInvokeOnMainThread(async () => await SaveView(args)); } );
        }

        #endregion

        #region Metodos de la clase View3DViewModel

        /// <summary>
        ///     Filters the list of views by given text
        /// </summary>
        private void Searching()
        {
            // Any exception is swallowed, and ViewsToShow keeps its previous contents.
            try
            {
                // An empty or null search text shows every loaded view again, sorted by name.
                if (string.IsNullOrEmpty(SearchText))
                {
                    ViewsToShow = new ObservableRangeCollection<View3D>(ListViews.OrderBy(p => p.name));
                    return;
                }

                // Matching ignores case because both sides are upper-cased, so "vista" matches
                // "Vista 1". Views with a null or empty name never match.
                var result = ListViews.Where(a =>
                    !string.IsNullOrEmpty(a.name) &&
                    a.name.ToUpper().Contains(SearchText.ToUpper()));

                // A new collection is assigned rather than edited in place, so Set raises a change
                // for the whole ViewsToShow property.
                ViewsToShow = new ObservableRangeCollection<View3D>(result.OrderBy(p => p.name));
            }
            catch (Exception e)
            {
            }
        }

        /// <summary>
        ///     Delete the view passed as parameter
        /// </summary>
        /// <param name="o"></param>
        private async void OnDelete(object o)
        {
            var viewToDelete = o as View3D;

            // The prompt appends the view's name to the translated question. Declining leaves both
            // lists and the server untouched.
            if (!await Toast.ShowConfirmDialog(GetTranslate("DeleteView"), GetTranslate("AskDeleteView") + " " + viewToDelete.name))
            {
                return;
            }

            // A null result from ExecuteAsync counts as failure, and neither list changes.
            var result = await ExecuteAsync(this, () => Views3DService.DeleteView3D(viewToDelete.view3dId));

            if (result != null)
            {
                //Remove from ViewsToShow
                var queryAssetDetails = ViewsToShow.FirstOrDefault(s => s.view3dId == viewToDelete.view3dId);
                // Each list is searched by view3dId, so the entry is removed even if the two lists
                // hold different instances.
                ViewsToShow.Remove(queryAssetDetails);

                //Remove from ListViews
                var queryListAssetDetails = ListViews.FirstOrDefault(s => s.view3dId == viewToDelete.view3dId);
                ListViews.Remove(queryListAssetDetails);

                Toast.ShowToast(ResourceContainerService.GetString("ViewDeletedSuccessfully"));
            }
            else
            {
                Toast.ShowToast(ResourceContainerService.GetString("SomethingWentWrong_TryAgain"));
            }
        }

        /// <summary>
        /// Asks for a name and requests the current 3D view
        /// </summary>
        private async void OnGetView()
        {
            // The dialog suggests "Vista 1". The entered name waits in ViewName until SaveView
            // uses it.
            ViewName = await Toast.ShowPrompt(ResourceContainerService.GetString("Name"),
                ResourceContainerService.GetString("EnterValidName"), "Vista 1");

            // A blank or whitespace-only name stops the flow before any "GetView" request is sent.
            if (string.IsNullOrWhiteSpace(ViewName))
            {
                Toast.ShowToast(ResourceContainerService.GetString("MustBeValidName"));
                return;
            }

            // This only requests the current view. The view itself comes back through the
            // "newView" subscription.
            MessengerService.Send("GetView", "GetView");
        }

        /// <summary>
        /// Gets all views and add that to the list
        /// </summary>
        /// <returns></returns>
        public async Task GetViews()
        {
            try
            {
                if (IsBusy)
                {
                    return;
                }

                // The displayed list is cleared before fetching, so it stays empty if the service
                // returns null or throws.
                ViewsToShow.Clear();
                IsBusy = true;

                // Views are fetched for the selected project and this asset.
                var views = await Views3DService.GetViews3D(Settings.ProjectSelected, SelectedAssetId);

                if (views == null)
                {
                    IsBusy = false;
                    return;
                }

                // Both lists receive the same results, sorted by name.
                ListViews.AddRange(views.result.OrderBy(v => v.name), NotifyCollectionChangedAction.Add);

                ViewsToShow.AddRange(views.result.OrderBy(v => v.name), NotifyCollectionChangedAction.Add);
                IsBusy = false;
            }
            catch (Exception e)
            {
                // Resetting IsBusy here keeps a failed load from blocking later loads and saves.
                IsBusy = false;
            }
        }

        /// <summary>
        /// Save a 3D View
        /// </summary>
        /// <param name="view"></param>
        /// <returns></returns>
        public async Task SaveView(View3D view)
        {
            try
            {
                if (IsBusy)
                {
                    // A view that arrives while busy is dropped without any message.
                    return;
                }

                IsBusy = true;

                // These assignments overwrite whatever asset, project and name the incoming view
                // carried.
                view.assetId = SelectedAssetId;
                view.projectId = Settings.ProjectSelected;
                view.name = ViewName;

                object result = await Views3DService.SaveView3D(view);

                IsBusy = false;

                if (result != null)
                {
                    // ViewName is cleared only on success. After a failure it keeps the entered
                    // name.
                    ViewName = string.Empty;

                    // The saved view is appended at the end of both lists. It is neither re-sorted
                    // nor checked against the current search text.
                    ViewsToShow.Add(result as View3D);
                    ListViews.Add(result as View3D);

                    Toast.ShowToast(ResourceContainerService.GetString("ViewSavedSuccessfully"));
                }
                else
                {
                    Toast.ShowToast(ResourceContainerService.GetString("SomethingWentWrong_TryAgain"));
                }
            }
            catch (Exception e)
            {
                // Resetting IsBusy lets the user retry after an exception.
                IsBusy = false;
                Toast.ShowToast(ResourceContainerService.GetString("SomethingWentWrong_TryAgain"));
            }
        }

        private string GetTranslate(string s)
        {
            return ResourceContainerService.GetString(s);
        }

        #endregion
    }

    #endregion
}
