using Selnerex.Mobile.Views.Templates;
using Syncfusion.TreeView.Engine;
using Xamarin.Forms;

namespace Selnerex.Mobile.Helpers
{
    /// <summary>
    /// Picks the header template for top-level tree nodes and the child template for every deeper
    /// node.
    /// </summary>
    public class TemplateSelector : DataTemplateSelector
    {
        public DataTemplate HeaderTemplate { get; set; }
        public DataTemplate ChildTemplate { get; set; }

        public TemplateSelector()
        {
            HeaderTemplate = new DataTemplate(typeof(HeaderTemplate));
            ChildTemplate = new DataTemplate(typeof(ChildTemplate));
        }

        protected override DataTemplate OnSelectTemplate(object item, BindableObject container)
        {
            // Items that are not TreeViewNode get no template.
            if (!(item is TreeViewNode node))
                return null;
            // Level 0 is the root level. For example, a node at Level 2 gets ChildTemplate.
            return node.Level == 0 ? HeaderTemplate : ChildTemplate;
        }
    }
}
