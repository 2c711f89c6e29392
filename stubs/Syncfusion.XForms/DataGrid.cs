// Stands in for Syncfusion's SfDataGrid namespaces: the grid's row-style query (its rows are drawn
// by the platform; RemainingLifeMonthResultPage's handler reads these members), and the
// Syncfusion.XForms.DataGrid namespace that SendRerFlashPage imports without using.
using System;
using Xamarin.Forms;

namespace Syncfusion.SfDataGrid.XForms
{
    /// <summary>
    /// Asks the style of one row.
    /// </summary>
    public class QueryRowStyleEventArgs : EventArgs
    {
        public QueryRowStyleEventArgs(int rowIndex, object rowData)
        {
            RowIndex = rowIndex;
            RowData = rowData;
        }

        /// <summary>The row's index, header rows counted.</summary>
        public int RowIndex { get; }
        public object RowData { get; }
        public Color BackgroundColor { get; set; }
    }

    /// <summary>
    /// A grid of records under its header rows.
    /// </summary>
    public class SfDataGrid : View
    {
#pragma warning disable CS0067 // raised by the platform as it draws each row
        public event EventHandler<QueryRowStyleEventArgs> QueryRowStyle;
#pragma warning restore CS0067

        /// <summary>The rows above the records (the column header).</summary>
        public int HeaderRowsCount { get; set; } = 1;
    }
}

namespace Syncfusion.XForms.DataGrid
{
    /// <summary>
    /// Keeps the namespace; no member of it is called.
    /// </summary>
    internal static class GridNamespace
    {
    }
}
