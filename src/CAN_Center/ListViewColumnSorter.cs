using System;
using System.Collections;
using System.Windows.Forms;

namespace CAN_Center
{
    /// <summary>
    /// Sorts list view items by one column, as numbers where both cells are numbers.
    /// </summary>
    public class ListViewColumnSorter : IComparer
    {
        public int SortColumn { get; set; }
        public SortOrder Order { get; set; }

        public int Compare(object x, object y)
        {
            if (Order == SortOrder.None) return 0;
            string a = Cell((ListViewItem)x), b = Cell((ListViewItem)y);
            double da, db;
            int result = double.TryParse(a, out da) && double.TryParse(b, out db) ? da.CompareTo(db) : string.Compare(a, b, StringComparison.CurrentCulture);
            return Order == SortOrder.Ascending ? result : -result;
        }

        string Cell(ListViewItem item)
        {
            return SortColumn < item.SubItems.Count ? item.SubItems[SortColumn].Text : "";
        }
    }

    public static class ListViewHelper
    {
        /// <summary>
        /// A click on a column sorts by it; a second click on the same column reverses the order.
        /// </summary>
        public static void ListView_ColumnClick(object sender, ColumnClickEventArgs e)
        {
            ListView lv = (ListView)sender;
            ListViewColumnSorter sorter = lv.ListViewItemSorter as ListViewColumnSorter;
            if (sorter == null) return;
            if (e.Column == sorter.SortColumn)
                sorter.Order = sorter.Order == SortOrder.Ascending ? SortOrder.Descending : SortOrder.Ascending;
            else
            {
                sorter.SortColumn = e.Column;
                sorter.Order = SortOrder.Ascending;
            }
            lv.Sort();
        }
    }
}
