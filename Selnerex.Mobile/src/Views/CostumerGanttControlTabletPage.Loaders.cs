namespace Selnerex.Mobile.Views
{
    public partial class CostumerGanttControlTabletPage
    {
        /// <summary>
        /// Loader of the activity row template that InitializeComponent (.Layout) hands to the
        /// collection view: each row is built by the page's LoadDataTemplate (.ActivityTemplate).
        /// </summary>
        private sealed class ActivityItemTemplate
        {
            internal object[] parentValues;
            internal CostumerGanttControlTabletPage root;

            internal object LoadDataTemplate()
            {
                return root.LoadDataTemplate();
            }
        }
    }
}
