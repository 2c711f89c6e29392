/*
 * Shows a collapsible panel of parts whose open state is driven both by the user and by app-wide
 * messages. A "SelectPlannedAsset" message collapses the panel and turns off tap-to-expand, and a
 * later "ShowPartList" message turns tap-to-expand back on. Expanding and collapsing change the
 * panel's shading and rotate the arrow.
 */
using System;
using Selnerex.Mobile.Core.Models;
using static Selnerex.Mobile.Core.Services.Context;
using Selnerex.Mobile.Core.ViewModels;
using Expandable;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Selnerex.Mobile.Views.Templates
{
    [XamlCompilation(XamlCompilationOptions.Compile)]

    public partial class
        PlannedAssetFavoritesTemplateViewCell : ContentView
    {
        public PlannedAssetFavoritesTemplateViewCell()
        {
            InitializeComponent();
            expandableView.StatusChanged += ExpandableView_StatusChanged;
            // The subscriptions are keyed on this instance, so each cell gets its own messages.
            MessengerService.Subscribe<PlannedAssetTabViewModel, PlannedAsset>(this, "SelectPlannedAsset", (sender, args) =>
            {
                OnDisappearing();
            });
            MessengerService.Subscribe<string>(this, "ShowPartList", (sender) =>
            {
                expandableView.IsTouchToExpandEnabled = true;
            });

        }

        private void List_SelectionChanged(System.Object sender, SelectionChangedEventArgs e)
        {
            // The list is looked up by its XAML name, and its selection is cleared so that no item
            // stays selected.
            var item = (CollectionView)FindByName("collectionPartList");
            item.SelectedItem = null;
        }

        private void ExpandableView_StatusChanged(object sender, StatusChangedEventArgs e)
        {
            switch (e.Status)
            {
                case ExpandStatus.Expanding:
                    expandableView.BackgroundColor = Color.FromHex("#F1F3F9");
                    // Turns the arrow to point the other way over 200 milliseconds; collapsing
                    // turns it back to 0.
                    arrow.RotateTo(180, 200, Easing.CubicInOut);
                    break;
                case ExpandStatus.Collapsing:
                    expandableView.BackgroundColor = Color.FromHex("#fafafa");
                    arrow.RotateTo(0, 200, Easing.CubicInOut);
                    break;
            }
        }
        public static readonly BindableProperty ParentContextProperty = BindableProperty.Create(nameof(ParentContext), typeof(object), typeof(PlannedAssetFavoritesTemplateViewCell), null, BindingMode.OneWay, null, OnParentContextPropertyChanged, null, null, null);

        public object ParentContext
        {
            get => GetValue(ParentContextProperty);
            set => SetValue(ParentContextProperty, value);
        }
        static void OnParentContextPropertyChanged(BindableObject bindable, object oldValue, object newValue)
        {
            // A repeat of the same value is ignored, and null is never written back.
            if (newValue == oldValue)
                return;
            if (newValue != null)
            {
                var bd = (PlannedAssetFavoritesTemplateViewCell)bindable;
                bd.ParentContext = newValue;
            }
        }

        protected void OnDisappearing()
        {
            // Collapses the panel and blocks taps, so it stays closed until "ShowPartList"
            // arrives.
            expandableView.IsExpanded = false;
            expandableView.IsTouchToExpandEnabled = false;
            if (expandableView.SecondaryView != null)
                expandableView.SecondaryView.IsVisible = false;
            // Asks the panel to resize after its content was hidden.
            expandableView.ForceUpdateSize();
        }
    }
}
