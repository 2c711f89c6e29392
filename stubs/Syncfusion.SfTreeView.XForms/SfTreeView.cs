// Stands in for Syncfusion's SfTreeView and its engine's TreeViewNode: ItemsSource's items become
// Nodes, their children read through ChildPropertyName; the rows of the expanded nodes are made
// from ItemTemplate (a selector gets the node) with the node as BindingContext. Tapping a row
// selects its item (SelectedItem) and expands or collapses it.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Linq;
using Syncfusion.TreeView.Engine;
using Xamarin.Forms;

namespace Syncfusion.TreeView.Engine
{
    /// <summary>
    /// One item of the tree.
    /// </summary>
    public class TreeViewNode
    {
        public TreeViewNode(object content, int level, TreeViewNode parentNode)
        {
            Content = content;
            Level = level;
            ParentNode = parentNode;
        }

        public object Content { get; }
        /// <summary>0 for the root items.</summary>
        public int Level { get; }
        public TreeViewNode ParentNode { get; }
        public List<TreeViewNode> ChildNodes { get; } = new List<TreeViewNode>();
        public bool HasChildNodes => ChildNodes.Count > 0;
        public bool IsExpanded { get; set; }
    }
}

namespace Syncfusion.XForms.TreeView
{
    /// <summary>
    /// Which nodes start expanded.
    /// </summary>
    public enum AutoExpandMode
    {
        None,
        RootNodesExpanded,
        AllNodesExpanded
    }

    /// <summary>
    /// Whether a row's height is fixed or asked for through QueryNodeSize.
    /// </summary>
    public enum TreeViewNodeSizeMode
    {
        None,
        Fixed,
        AutoFit
    }

    /// <summary>
    /// What the template of a row is given.
    /// </summary>
    public enum ItemTemplateContextType
    {
        Item,
        Node
    }

    /// <summary>
    /// Asks the height of a node's row.
    /// </summary>
    public class QueryNodeSizeEventArgs : EventArgs
    {
        private readonly double _actualHeight;

        public QueryNodeSizeEventArgs(TreeViewNode node, double height, double actualHeight)
        {
            Node = node;
            Height = height;
            _actualHeight = actualHeight;
        }

        public TreeViewNode Node { get; }
        public double Height { get; set; }
        public bool Handled { get; set; }

        /// <summary>The row's height; no platform measures rows here, so it is ItemHeight.</summary>
        public double GetActualNodeHeight()
        {
            return _actualHeight;
        }
    }

    /// <summary>
    /// A tree of expandable rows.
    /// </summary>
    public class SfTreeView : ContentView
    {
        public static readonly BindableProperty ItemsSourceProperty =
            BindableProperty.Create(nameof(ItemsSource), typeof(IEnumerable), typeof(SfTreeView), null,
                propertyChanged: (b, o, n) => ((SfTreeView)b).OnItemsSourceChanged((IEnumerable)o, (IEnumerable)n));
        public static readonly BindableProperty SelectedItemProperty =
            BindableProperty.Create(nameof(SelectedItem), typeof(object), typeof(SfTreeView), null, BindingMode.TwoWay);
        public static readonly BindableProperty ItemTemplateProperty =
            BindableProperty.Create(nameof(ItemTemplate), typeof(DataTemplate), typeof(SfTreeView), null,
                propertyChanged: (b, o, n) => ((SfTreeView)b).ShowRows());

        private readonly StackLayout _rows = new StackLayout { Spacing = 0 };
        private string _childPropertyName;

        public SfTreeView()
        {
            Content = _rows;
        }

        public event EventHandler<QueryNodeSizeEventArgs> QueryNodeSize;

        public IEnumerable ItemsSource
        {
            get { return (IEnumerable)GetValue(ItemsSourceProperty); }
            set { SetValue(ItemsSourceProperty, value); }
        }

        public object SelectedItem
        {
            get { return GetValue(SelectedItemProperty); }
            set { SetValue(SelectedItemProperty, value); }
        }

        public DataTemplate ItemTemplate
        {
            get { return (DataTemplate)GetValue(ItemTemplateProperty); }
            set { SetValue(ItemTemplateProperty, value); }
        }

        /// <summary>The property of an item that holds its children.</summary>
        public string ChildPropertyName
        {
            get { return _childPropertyName; }
            set
            {
                _childPropertyName = value;
                OnCollectionChanged(null, null);
            }
        }

        public double ItemHeight { get; set; } = 40;
        public SelectionMode SelectionMode { get; set; } = SelectionMode.Single;
        public ItemTemplateContextType ItemTemplateContextType { get; set; }
        public AutoExpandMode AutoExpandMode { get; set; }
        public TreeViewNodeSizeMode NodeSizeMode { get; set; } = TreeViewNodeSizeMode.Fixed;

        /// <summary>The root nodes, one per item of ItemsSource.</summary>
        public List<TreeViewNode> Nodes { get; } = new List<TreeViewNode>();

        /// <summary>The nodes shown: the roots, and the children of each expanded node, in order.</summary>
        public IEnumerable<TreeViewNode> VisibleNodes => Nodes.SelectMany(Visible);

        /// <summary>
        /// Taps the node's row: selects its item and expands or collapses it.
        /// </summary>
        public void Tap(TreeViewNode node)
        {
            if (SelectionMode != SelectionMode.None)
                SelectedItem = node.Content;
            if (node.HasChildNodes)
            {
                node.IsExpanded = !node.IsExpanded;
                ShowRows();
            }
        }

        private static IEnumerable<TreeViewNode> Visible(TreeViewNode node)
        {
            var shown = new[] { node };
            return node.IsExpanded ? shown.Concat(node.ChildNodes.SelectMany(Visible)) : shown;
        }

        private void OnItemsSourceChanged(IEnumerable oldItems, IEnumerable newItems)
        {
            if (oldItems is INotifyCollectionChanged oldCollection)
                oldCollection.CollectionChanged -= OnCollectionChanged;
            if (newItems is INotifyCollectionChanged newCollection)
                newCollection.CollectionChanged += OnCollectionChanged;
            OnCollectionChanged(null, null);
        }

        private void OnCollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            Nodes.Clear();
            foreach (var item in ItemsSource?.Cast<object>() ?? Enumerable.Empty<object>())
                Nodes.Add(MakeNode(item, 0, null));
            ShowRows();
        }

        private TreeViewNode MakeNode(object item, int level, TreeViewNode parent)
        {
            var node = new TreeViewNode(item, level, parent)
            {
                IsExpanded = AutoExpandMode == AutoExpandMode.AllNodesExpanded || (level == 0 && AutoExpandMode == AutoExpandMode.RootNodesExpanded)
            };
            var children = string.IsNullOrEmpty(ChildPropertyName) ? null
                : item?.GetType().GetProperty(ChildPropertyName)?.GetValue(item) as IEnumerable;
            foreach (var child in children?.Cast<object>() ?? Enumerable.Empty<object>())
                node.ChildNodes.Add(MakeNode(child, level + 1, node));
            return node;
        }

        private void ShowRows()
        {
            _rows.Children.Clear();
            if (ItemTemplate == null)
                return;
            foreach (var node in VisibleNodes.ToList())
            {
                var template = ItemTemplate is DataTemplateSelector selector ? selector.SelectTemplate(node, this) : ItemTemplate;
                var content = template?.CreateContent();
                var row = content is ViewCell cell ? cell.View : content as View;
                if (row == null)
                    continue;
                row.BindingContext = node;
                var size = new QueryNodeSizeEventArgs(node, ItemHeight, ItemHeight);
                if (NodeSizeMode != TreeViewNodeSizeMode.None)
                    QueryNodeSize?.Invoke(this, size);
                row.HeightRequest = size.Handled ? size.Height : ItemHeight;
                var tap = new TapGestureRecognizer();
                tap.Tapped += (s, e) => Tap(node);
                row.GestureRecognizers.Add(tap);
                _rows.Children.Add(row);
            }
        }
    }
}
