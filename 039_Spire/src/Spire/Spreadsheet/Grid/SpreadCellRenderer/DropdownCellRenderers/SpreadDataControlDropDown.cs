using System;
using Spire.Windows.Controls;
using System.Windows.Controls.Primitives;
using Spire.Windows.Data;
using Spire.Windows.Interactivity;
using Spire.Spreadsheet.Cells;
using System.Windows;
using System.ComponentModel;
using System.Reflection;
using Spire.Spreadsheet.Scroll;
using Spire.Spreadsheet.Grid;

namespace Spire.Spreadsheet.Grid.SpreadCellRenderer.DropdownCellRenderers
{
	/// <summary>
	/// Represents model for the SpreadDataControldropDown cell renderer.
	/// </summary>
	internal class SpreadDataControlDropDownCellModel : SpreadCellDropDownCellModel<SpreadDataControlDropDownCellRenderer>
	{
        /// <summary>
        /// Initializes a new instance of the <see cref="SpreadDataControlDropDownCellModel"/> class.
        /// </summary>
        public SpreadDataControlDropDownCellModel()
        {
        }
	}

    /// <summary>
    /// Represents the celltype for the SpreadDataControlDropdown customcelltype.
    /// </summary>
    internal class SpreadDataControlDropDownCellRenderer : SpreadCellDropDownCellRenderer<SpreadDataControlDropDown>
    {
        /// <summary>
        /// Starts as an empty string from the constructor; OnSelectionChanged compares it with
        /// string.Empty, so a null value assigned later throws there.
        /// </summary>
        private string _displaymember;
        /// <summary>
        /// Initializes a new instance of the <see cref="SpreadDataControlDropDownCellRenderer"/> class.
        /// </summary>
        public SpreadDataControlDropDownCellRenderer() 
        {
            // Empty means the selected record's ToString() is written as-is, with no property
            // lookup.
            DisplayMember = string.Empty;
            // The cell text can only change through a choice in the dropdown grid, not by typing.
            IsEditable = false;
        }
         
        /// <summary>
        /// Gets the cellmodel of the current cellrenderer.
        /// </summary>
        public SpreadDataControlDropDownCellModel SpreadDataControlDropDownCellModel
        {
            get
            {
                return CellModel as SpreadDataControlDropDownCellModel;
            }
        }
        /// <summary>
        /// Copies the properties of colmodel from the source to Destination.
        /// </summary>
        /// <param name="dest">The destination object.</param>
        /// <param name="source">The source object.</param>
        protected virtual void CopyTableProperties(SpreadDataTableProperties dest, SpreadDataTableProperties source)
        {
            // Each property is copied one by one into the dropdown's own TableProperties object,
            // which stays the same instance.
            dest.AllowDragColumns = source.AllowDragColumns;
            dest.AllowResizeColumns = source.AllowResizeColumns;
            dest.AllowResizeRows = source.AllowResizeRows;
            dest.AllowSort = source.AllowSort;
            dest.AlternatingRowBackground = source.AlternatingRowBackground;
            dest.AlternatingRowCount = source.AlternatingRowCount;
            dest.AlternatingRowForeground = source.AlternatingRowForeground;
            dest.AutoFocusCurrentItem = source.AutoFocusCurrentItem;
            dest.AutoPopulateColumns = source.AutoPopulateColumns;
            dest.DefaultColumnWidth = source.DefaultColumnWidth;
            dest.DefaultHeaderRowHeight = source.DefaultHeaderRowHeight;
            dest.DragIndicatorInnerBrush = source.DragIndicatorInnerBrush;
            dest.FooterColumns = source.FooterColumns;
            dest.FooterRows = source.FooterRows;
            dest.FrozenColumns = source.FrozenColumns;
            dest.FrozenRows = source.FrozenRows;
            dest.HeaderColumns = source.HeaderColumns;
            dest.HeaderRows = source.HeaderRows;
            dest.RowBackground = source.RowBackground;
            dest.RowForeground = source.RowForeground;
            dest.ShowRowHeader = source.ShowRowHeader;
            dest.ShowRowHeaderArrow = source.ShowRowHeaderArrow;
            dest.ShowTableSummaries = source.ShowTableSummaries;
            // With AutoPopulateColumns on, the target builds its own columns, so copying
            // VisibleColumns would be overwritten or clash with them.
            if (source.AutoPopulateColumns == false)
                dest.VisibleColumns = source.VisibleColumns;
            dest.VisualStyle = source.VisualStyle;
            dest.SummaryRows = source.SummaryRows;
            dest.TableSummaryRows = source.TableSummaryRows;
            dest.TableSummaryPosition = source.TableSummaryPosition;
            dest.DragIndicatorOuterBrush = source.DragIndicatorOuterBrush;
            dest.SortClickAction = source.SortClickAction;
        }
       /// <summary>
        /// Initialize the predefined properties of the control instance.
        /// </summary>
        /// <param name="dataInfo">The arrange cell event argument.</param>
        /// <param name="uiElement">SpreadDataControlDropDown instance.</param>
        /// <param name="style">The Style info.</param>
        protected override void ArrangeDropDownCell(ArrangeCellArgs dataInfo, SpreadDataControlDropDown uiElement, GridRenderStyleInfo style)
        {
            // The base arrange runs first so the popup exists before DropDownGrid is touched.
            base.ArrangeDropDownCell(dataInfo, uiElement, style);
            var tableProperties = style.CellValue2 as SpreadDataTableProperties;

            // The reference check skips the copy when the cell's style already holds the
            // dropdown's own properties object.
            if (tableProperties != null && uiElement.DropDownGrid.TableProperties != tableProperties)
                CopyTableProperties(uiElement.DropDownGrid.TableProperties, tableProperties);

            // A null ItemsSource in the style leaves the grid's current source in place rather
            // than clearing it.
            if (style.ItemsSource != null && style.ItemsSource != uiElement.DropDownGrid.ItemsSource)
                uiElement.DropDownGrid.ItemsSource = style.ItemsSource;

            // ChildRelationalColumn from the style names the property whose value is written into
            // the cell.
            if (DisplayMember != style.ChildRelationalColumn)
                DisplayMember = style.ChildRelationalColumn;
        }

        /// <summary>
        /// An application calls this method to attach event handler for this cell type.
        /// </summary>
        /// <param name="dropDown">The target UI element.</param>
        protected override void Attach(SpreadDataControlDropDown dropDown)
        {
            base.Attach(dropDown);
            dropDown.DropDownGrid.SelectionChanged += new SpreadDataRecordsSelectionChangedEventHandler(OnSelectionChanged);
        }
        /// <summary>
        /// An application calls this method to Detach event handler for this cell type.
        /// </summary>
        /// <param name="dropDown">The target UI element.</param>
        protected override void Detach(SpreadDataControlDropDown dropDown)
        {
            // Unsubscribing before the base detach stops a reused dropdown from firing into this
            // renderer twice.
            dropDown.DropDownGrid.SelectionChanged -= new SpreadDataRecordsSelectionChangedEventHandler(OnSelectionChanged);
            base.Detach(dropDown);
        }

        /// <summary>
        /// Gets or sets the display member name.
        /// </summary>
        public string DisplayMember
        {
            get { return _displaymember; }
            set { _displaymember = value; }
        }
        /// <summary>
        /// Called when the currently selected record or child has changed.
        /// </summary>
        /// <param name="sender">The source of this event.</param>
        /// <param name="e">The data for this event.</param>
        public virtual void OnSelectionChanged(object sender, SpreadDataRecordsSelectionChangedEventArgs e)
        {
            // Only the first added item counts; an empty selection or a change raised while
            // arranging writes nothing back to the cell.
            if (e.AddedItems.Count <= 0 || IsInArrange)
                return;

            string currentText = e.AddedItems[0].ToString();
            Type itemType = e.AddedItems[0].GetType();

            // The named property is read through TypeDescriptor; if DisplayMember names no
            // property on the item type, the indexer returns null and the call throws.
            if (PropertyValueHelper.IsSimpleType(itemType) && itemType.BaseType != typeof(Type) && !DisplayMember.Equals(string.Empty))
                currentText = TypeDescriptor.GetProperties(itemType)[DisplayMember].GetValue(e.AddedItems[0]).ToString();

            if (CurrentCellUIElement != null && !CurrentCellUIElement.Text.Equals(currentText))
            {
                // Events are suspended so setting the text here is not handled as a user edit that
                // would commit a second time.
                SuspendEvents = true;
                CurrentCellUIElement.Text = currentText;
                SuspendEvents = false;
            }

            // When the text was already changed through another path, the value is not committed
            // again.
            if (!AlreadyTextChanged)
            {
                SetTextValue(currentText);
                CommitCellValue(CellRowColumnIndex, currentText);
            }
        }
    }

    /// <summary>
    /// Dropdown control that hosts a read-only SpreadDataControl in its popup.
    /// </summary>
    internal class SpreadDataControlDropDown : SpreadCellDropDownControlBase
    {

        /// <summary>
        /// Initializes a new instance of the <see cref="SpreadDataControlDropDown"/> class.
        /// </summary>
        public SpreadDataControlDropDown()
        {
            // Exclusive style: the popup holds the grid, and the text is not typed into.
            DropDownStyle = GridDropDownStyle.Exclusive;
        }

        /// <summary>
        /// Gets the DataControl instance in the popup content.
        /// </summary>
        public SpreadDataControl DropDownGrid
        {
            get
            {
                // Returns null until a popup exists, so callers must not touch the grid before
                // then.
                if (PopupContent == null)
                    return null;

                // Anything other than a SpreadDataControl in the popup content gives null here.
                if (PopupContent.Content != null)
                    return PopupContent.Content as SpreadDataControl;

                // The grid is built lazily on first access and stored as popup content, so later
                // calls return the same instance.
                SpreadDataControl dataControl = new SpreadDataControl();
                dataControl.AllowDelete = false;
                dataControl.AllowEdit = false;
                dataControl.AllowGroup = false;
                dataControl.AutoPopulateRelations = false;
                dataControl.ShowAddNewRow = false;
                dataControl.ShowColumnOptions = false;
                dataControl.ShowRecordPlusMinus = false;
                PopupContent.Content = (object)dataControl;
                return dataControl;
            }
        }
      
        /// <summary>
        /// Handles the release of the left mouse button over the dropdown grid.
        /// </summary>
        /// <param name="e">The arguments associated with this event.</param>
        protected override void OnMouseLeftButtonUp(System.Windows.Input.MouseButtonEventArgs e)
        {
            // The point is taken relative to the grid so it maps onto the grid's own rows and
            // columns.
            Point point = e.GetPosition(DropDownGrid);
            RowColumnIndex rowColIndex = (DropDownGrid.InternalGrid as ScrollAxisControl).ConvertPointToRowCol(point);
            int rowIndex = rowColIndex.RowIndex;
            int columnIndex = rowColIndex.ColumnIndex;

            // A release over the header row (row 0) does not go to the base handler, so it cannot
            // close the popup.
            if (rowIndex == 0)
                return;

            // Column 0 is skipped only while the row header is visible; otherwise it is a data
            // column.
            if (columnIndex == 0 && DropDownGrid.ShowRowHeader)
                return;

            base.OnMouseLeftButtonUp(e);
        }

        /// <summary>
        /// Determines whether the dropdown should be closed.
        /// </summary>
        protected override bool ShouldCloseDropDown(bool isMouseDown)
        {
            return base.ShouldCloseDropDown(isMouseDown);
        }

        /// <summary>
        /// Closes the attached dropdown element.
        /// </summary>
        protected override void CloseDropDown()
        {
            base.CloseDropDown();
        }
    }
}
