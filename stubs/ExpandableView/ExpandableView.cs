// Stands in for the ExpandableView package: a card that shows PrimaryView and, while expanded, a
// SecondaryView made once from SecondaryViewTemplate. A tap on PrimaryView runs Command and, when
// IsTouchToExpandEnabled, expands or collapses the card, raising StatusChanged at the start and end.
using System;
using System.Windows.Input;
using Xamarin.Forms;

namespace Expandable
{
    /// <summary>
    /// Where an expand or collapse stands. The app's two cards name the start of expanding
    /// Expanding or Opening, and the end of collapsing Collapsed or Closed.
    /// </summary>
    public enum ExpandStatus
    {
        Expanding,
        Expanded,
        Collapsing,
        Collapsed,
        Opening = Expanding,
        Closed = Collapsed
    }

    /// <summary>
    /// The card's new status.
    /// </summary>
    public class StatusChangedEventArgs : EventArgs
    {
        public StatusChangedEventArgs(ExpandStatus status)
        {
            Status = status;
        }

        public ExpandStatus Status { get; }
    }

    /// <summary>
    /// A card that expands to show more.
    /// </summary>
    public class ExpandableView : StackLayout
    {
        public static readonly BindableProperty PrimaryViewProperty =
            BindableProperty.Create(nameof(PrimaryView), typeof(View), typeof(ExpandableView), null,
                propertyChanged: (b, o, n) => ((ExpandableView)b).SetPrimaryView((View)o, (View)n));
        public static readonly BindableProperty SecondaryViewTemplateProperty =
            BindableProperty.Create(nameof(SecondaryViewTemplate), typeof(DataTemplate), typeof(ExpandableView), null);
        public static readonly BindableProperty IsExpandedProperty =
            BindableProperty.Create(nameof(IsExpanded), typeof(bool), typeof(ExpandableView), false, BindingMode.TwoWay,
                propertyChanged: (b, o, n) => ((ExpandableView)b).OnIsExpandedChanged((bool)n));
        public static readonly BindableProperty IsTouchToExpandEnabledProperty =
            BindableProperty.Create(nameof(IsTouchToExpandEnabled), typeof(bool), typeof(ExpandableView), true);
        public static readonly BindableProperty CommandProperty =
            BindableProperty.Create(nameof(Command), typeof(ICommand), typeof(ExpandableView), null);
        public static readonly BindableProperty CommandParameterProperty =
            BindableProperty.Create(nameof(CommandParameter), typeof(object), typeof(ExpandableView), null);

        private readonly TapGestureRecognizer _tap = new TapGestureRecognizer();

        public ExpandableView()
        {
            Spacing = 0;
            _tap.Tapped += OnTapped;
        }

        public event EventHandler<StatusChangedEventArgs> StatusChanged;

        public View PrimaryView
        {
            get { return (View)GetValue(PrimaryViewProperty); }
            set { SetValue(PrimaryViewProperty, value); }
        }

        public DataTemplate SecondaryViewTemplate
        {
            get { return (DataTemplate)GetValue(SecondaryViewTemplateProperty); }
            set { SetValue(SecondaryViewTemplateProperty, value); }
        }

        /// <summary>The view shown under PrimaryView while expanded; null until the first expand.</summary>
        public View SecondaryView { get; private set; }

        public bool IsExpanded
        {
            get { return (bool)GetValue(IsExpandedProperty); }
            set { SetValue(IsExpandedProperty, value); }
        }

        public bool IsTouchToExpandEnabled
        {
            get { return (bool)GetValue(IsTouchToExpandEnabledProperty); }
            set { SetValue(IsTouchToExpandEnabledProperty, value); }
        }

        public ICommand Command
        {
            get { return (ICommand)GetValue(CommandProperty); }
            set { SetValue(CommandProperty, value); }
        }

        public object CommandParameter
        {
            get { return GetValue(CommandParameterProperty); }
            set { SetValue(CommandParameterProperty, value); }
        }

        /// <summary>
        /// Lays the card out again after its parts changed.
        /// </summary>
        public void ForceUpdateSize()
        {
            ForceLayout();
        }

        private void SetPrimaryView(View oldView, View newView)
        {
            if (oldView != null)
            {
                oldView.GestureRecognizers.Remove(_tap);
                Children.Remove(oldView);
            }
            if (newView != null)
            {
                newView.GestureRecognizers.Add(_tap);
                Children.Insert(0, newView);
            }
        }

        private void OnTapped(object sender, EventArgs e)
        {
            if (Command?.CanExecute(CommandParameter) == true)
                Command.Execute(CommandParameter);
            if (IsTouchToExpandEnabled)
                IsExpanded = !IsExpanded;
        }

        private void OnIsExpandedChanged(bool expanded)
        {
            StatusChanged?.Invoke(this, new StatusChangedEventArgs(expanded ? ExpandStatus.Expanding : ExpandStatus.Collapsing));
            if (expanded && SecondaryView == null && SecondaryViewTemplate != null)
            {
                SecondaryView = (View)SecondaryViewTemplate.CreateContent();
                Children.Add(SecondaryView);
            }
            if (SecondaryView != null)
                SecondaryView.IsVisible = expanded;
            StatusChanged?.Invoke(this, new StatusChangedEventArgs(expanded ? ExpandStatus.Expanded : ExpandStatus.Collapsed));
        }
    }
}
