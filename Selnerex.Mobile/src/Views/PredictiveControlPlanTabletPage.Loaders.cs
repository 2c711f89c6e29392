namespace Selnerex.Mobile.Views
{
    public partial class PredictiveControlPlanTabletPage
    {
        /// <summary>
        /// Loader of a plan row (.PlanTemplate): InitializeComponent (.Layout) sets the page and the parent
        /// chain its markup extensions resolve against.
        /// </summary>
        private sealed partial class cf
        {
            internal object[] parentValues;
            internal PredictiveControlPlanTabletPage root;
        }

        /// <summary>
        /// Loader of one inspection-method badge in a row's activity column (.MethodTemplates).
        /// </summary>
        private sealed class cg
        {
            internal object[] parentValues;
            internal PredictiveControlPlanTabletPage root;

            internal object LoadDataTemplate()
            {
                return root.LoadInspectionMethodTemplate();
            }
        }

        /// <summary>
        /// Loader of one method's advance text in a row's amount column (.MethodTemplates).
        /// </summary>
        private sealed class ch
        {
            internal object[] parentValues;
            internal PredictiveControlPlanTabletPage root;

            internal object LoadDataTemplate()
            {
                return root.LoadAdvanceTemplate();
            }
        }
    }
}
