/*
 * Code-behind for a popup that binds to a view model built from the given parts and files, clears
 * list selection after each pick, and sends each search-text change to that view model.
 */
using System.Collections.Generic;
using Selnerex.Mobile.Core.Models;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Xamarin.Forms.PlatformConfiguration.iOSSpecific;
using System.Collections.ObjectModel;
using Rg.Plugins.Popup.Animations;
using Rg.Plugins.Popup.Enums;
using Selnerex.Mobile.Core.ViewModels;

namespace Selnerex.Mobile.Views.Popups {
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ComponentListPopupPage  {
        private ComponentListPopupViewModel _viewModel;
        public ComponentListPopupPage (ICollection<Part> parts, ObservableCollection<Core.Models.File> listFile)
        {
            InitializeComponent();
            On<Xamarin.Forms.PlatformConfiguration.iOS>().SetUseSafeArea(true);
            // The same instance is kept in the field so the text-changed handler can reach it
            // without casting BindingContext.
            BindingContext = _viewModel = new ComponentListPopupViewModel(parts,listFile);
            
        }

        /// <summary>
        /// Setting SelectedItem to null makes this handler run again with no selection, and lets
        /// the same item be tapped again.
        /// </summary>
        public void List_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            ((CollectionView)FindByName("PartListView")).SelectedItem = null;
        }

        private void InputView_OnTextChanged(object sender, TextChangedEventArgs e)
        {
            // No text is passed, so the search works from whatever the view model already holds.
            _viewModel.SearchOnTextChanged();
        }
    }
}
