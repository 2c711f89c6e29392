/*
 * Drives an expandable row in a planned-asset list. It tints the row and rotates an arrow as the
 * expander opens or closes, and it listens for two messenger notifications. A "SelectPlannedAsset"
 * message from PlannedAssetTabViewModel collapses the row and blocks touch expansion. A
 * "ShowPartList" message turns touch expansion back on, so after a selection the row stays shut to
 * touch until that message arrives.
 */
using System;
using Switch = Xamarin.Forms.Switch;
using Expandable;
using FFImageLoading.Svg.Forms;
using Selnerex.Mobile.Controls;
using Selnerex.Mobile.Core.ViewModels;
using static Selnerex.Mobile.Core.Services.Context;
using Selnerex.Mobile.Core.Models;
using Syncfusion.SfChart.XForms;
using Selnerex.Mobile.Core;
using Xamarin.CommunityToolkit.Extensions;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Selnerex.Mobile.Views.Templates
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class PlannedAssetTemplateViewCell : ContentView
    {

        public static readonly BindableProperty ParentContextProperty = BindableProperty.Create (propertyName: "ParentContext",
                                                                                      returnType: typeof (object),
                                                                                      declaringType: typeof (PlannedAssetTemplateViewCell),
                                                                                      defaultValue: default(object),
                                                                                      defaultBindingMode: BindingMode.TwoWay,
                                                                                      propertyChanged: OnParentContextPropertyChanged);

    
        public PlannedAssetTemplateViewCell()
        {
            InitializeComponent();

            // Only the Opening and Closed states change anything in the handler; other expander
            // states return early.
            expandableView.StatusChanged += ExpandableView_StatusChanged;

            // Any planned-asset selection sent through the messenger collapses this row, whatever
            // the payload.
            MessengerService.Subscribe<PlannedAssetTabViewModel, PlannedAsset>(this, "SelectPlannedAsset", (sender, args) =>
            {
                OnDisappearing();

            });

            MessengerService.Subscribe<string>(this, "ShowPartList", (sender) =>
            {
                expandableView.IsTouchToExpandEnabled = true;
            });

        }

        private void List_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            var list = this.FindByName<CollectionView>("collectionPartList");
            // Clearing the selection at once leaves no highlighted part, so tapping the same part
            // again raises SelectionChanged again.
            list.SelectedItem = null;
        }


        private void ExpandableView_StatusChanged(object sender, StatusChangedEventArgs e)
        {
            // An Opening transition turns the arrow to 180 degrees and Closed turns it back to 0.
            // Intermediate states such as Closing return early, so the arrow animates once per
            // transition.
            int toAngle = 0;

            switch (e.Status)
            {
            case ExpandStatus.Opening:
                    expandableView.BackgroundColor = Color.FromHex("#F1F3F9");
                    toAngle = 180;
                    break;
            case ExpandStatus.Closed:
                    expandableView.BackgroundColor = Color.FromHex("#fafafa");
                    break;
                default:                  
                    return;
            }

                // The 200 ms animation is not awaited, so the handler returns while the arrow is
                // still turning.
                this.arrow.RotateTo(toAngle, 200, Easing.CubicInOut);
        }

        public object ParentContext
        {
            get { return (object)GetValue(ParentContextProperty); }
            set { SetValue(ParentContextProperty, value); }
        }

        private static void OnParentContextPropertyChanged (BindableObject bindable, object oldValue, object newValue)
        {
            // Null values are ignored here.
            if (newValue != oldValue && newValue != null)
            {
                (bindable as PlannedAssetTemplateViewCell).ParentContext = (object)newValue;
            }
        }


        protected void OnDisappearing()
        {
            // Collapsing comes first, then touch expansion is blocked and the secondary view is
            // hidden. ForceUpdateSize then recalculates the layout for the collapsed height.
            expandableView.IsExpanded = false;
            expandableView.IsTouchToExpandEnabled = false;
            if (expandableView.SecondaryView != null)
            {
                expandableView.SecondaryView.IsVisible = false;////Để cho view ẩn đi
            }

            expandableView.ForceUpdateSize();
        }
    }
}
