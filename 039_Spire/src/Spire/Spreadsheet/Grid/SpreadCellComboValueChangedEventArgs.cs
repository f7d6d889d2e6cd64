/*
 * Event data for a change of value in a spreadsheet combo cell, carrying the cell's row and column
 * index and the selected item; both setters are internal, so only this assembly fills them in.
 */
using System.Windows;
using Spire.Windows.ComponentModel;

namespace Spire.Spreadsheet.Grid
{
    internal class SpreadCellComboValueChangedEventArgs : GridRoutedEventArgs
    {
        private Cells.RowColumnIndex _cellRowColumnIndex;
        private object _selectedItem;
        /// <summary>
        /// Leaves CellRowColumnIndex and SelectedItem at their defaults until they are assigned.
        /// </summary>
        public SpreadCellComboValueChangedEventArgs(RoutedEvent routedEvent, object source)
            : base(routedEvent, source)
        {

        }
        /// <summary>
        /// Chains to the two-argument constructor, then stores the cell position and the selected
        /// item.
        /// </summary>
        public SpreadCellComboValueChangedEventArgs(RoutedEvent routedEvent, object source,Cells.RowColumnIndex cellRowColumnIndex, object selectedItem) : this(routedEvent, source)
        {
            CellRowColumnIndex = cellRowColumnIndex;
            SelectedItem = selectedItem;
        }
        public Cells.RowColumnIndex CellRowColumnIndex
        {
            get { return _cellRowColumnIndex; }
            internal set { _cellRowColumnIndex = value; }
        }

        public object SelectedItem
        {
            get { return _selectedItem; }
            internal set { _selectedItem = value; }
        }
    }
}
