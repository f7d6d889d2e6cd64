/*
 * Builds a grid strip of three rows where grouped columns appear as header-styled captions, or,
 * when nothing is grouped, a single placeholder text is shown. Initialize fixes the layout of 3
 * rows and 100 columns, and all content is produced on demand. RaiseQueryCellInfo fills the row 1
 * cells, and OnCoveredRangeQuery merges the placeholder cell across the strip. IsDropAreaColumn
 * and CountGroupedColumnsBefore map an even visual column from 4 upward to an index into
 * TableProperties.GroupedColumns, which is read through the owning SpreadDataTableModel each time.
 * ToVisualColumnIndex and ToModelColumnIndex shift column indexes by the extra columns the table
 * shows for plus/minus buttons and the row header.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Media;
using Spire.Spreadsheet.Cells;
using Spire.Spreadsheet.Scroll;

namespace Spire.Spreadsheet.Grid
{
    internal class SpreadDataGroupDropAreaModel : GridModel, ISpreadDataGroupDropAreaModel
    {
        /// <summary>
        /// Equals the first visual column that can hold drop area content, the same 4 that
        /// IsDropAreaColumn, CountGroupedColumnsBefore and OnCoveredRangeQuery use as a literal.
        /// </summary>
        public const int MinimumDataColumn = 4;
        /// <summary>
        /// Owning table model given at construction; Table, TableProperties and every styling call
        /// go through it, so those members dereference it on each query.
        /// </summary>
        private SpreadDataTableModel _ownerTableMeasures;
        private string _groupDropAreaText;

        public SpreadDataGroupDropAreaModel(SpreadDataTableModel ownerTableMeasures)
        {
            // Cells in this strip cannot be selected, and no current cell is activated or drawn;
            // these options are set before Initialize builds the layout.
            Options.AllowSelection = GridSelectionFlags.None;
            Options.ActivateCurrentCellBehavior = SpreadCellActivateAction.None;
            Options.ShowCurrentCell = false;
            Initialize(ownerTableMeasures);
        }

        private void Initialize(SpreadDataTableModel ownerTableMeasures)
        {
            _ownerTableMeasures = ownerTableMeasures;
            HeaderRows = 0;
            FrozenRows = 0;
            FrozenColumns = 0;
            // Flow direction is copied from the owner grid, so the strip lays out in the same
            // direction as the table.
            TableStyle.FlowDirection = ownerTableMeasures.Grid.FlowDirection;
            RowCount = 3;
            ColumnCount = 100;

            RowHeights[0] = 10; // top space 
            RowHeights[1] = 30; // drop area content
            RowHeights[2] = 10; // bottom space

            ColumnWidths[0] = 0; // first column must have 0 width

            FrozenRows = 0;
            FrozenColumns = 0;
            // columns 1 to 3 are narrow spaces in front of the drop area (size = 5 px)
            for (int iCol = 1; iCol < ColumnCount; iCol++)
                if (iCol % 2 != 0)
                    ColumnWidths[iCol] = 5;
                else if (iCol >= 4)
                    break;
                else
                {
                    // Only column 2 reaches this branch, because the loop stops at column 4;
                    // columns 4 to 99 get no explicit width and fall back to DefaultLineSize.
                    ColumnWidths[iCol] = 5;
                }

            // Each drop area column from 4 onward is therefore 120 wide, e.g. captions in columns
            // 4 and 6.
            ColumnWidths.DefaultLineSize = 120;

            // This cell type is the same key under which the header cell model is registered
            // below, so default cells draw with that model.
            TableStyle.CellType = "";
            TableStyle.Borders.All = new Pen();
            UpdateCellSpanBackgrounds();
            GroupDropAreaText = SpreadDataResourceWrapper.DragDropText;

            // header cell model without filter and column options buttons
            var cellModel = new SpreadDataHeaderCellModel();
            cellModel.CanShowFilterButton = false;
            cellModel.CanShowColumnOptionsButton = false;
            // RaiseQueryCellInfo assigns this same key to drop area cells, so they also render
            // through this header model.
            CellModels.Add("", cellModel);
        }

        /// <summary>
        /// Replaces any existing span backgrounds with one span from cell 0,0 to RowCount and
        /// ColumnCount - 1, filled with the group area background and drawn with a zero-width pen;
        /// clearing first keeps repeated calls from stacking spans.
        /// </summary>
        internal void UpdateCellSpanBackgrounds()
        {
            if (SpreadDataTableModelHelper.IsInDesignMode)
            {
                CellSpanBackgrounds.Clear();
                var cellSpan = new CellSpanBackgroundInfo(0, 0, RowCount, ColumnCount - 1);
                cellSpan.Background = TableProperties.Model.GetGroupAreaBackground();
                cellSpan.Border = new Pen(null, 0);
                CellSpanBackgrounds.Add(cellSpan);
            }
            else
            {
                CellSpanBackgrounds.Clear();
                var cellSpan = new CellSpanBackgroundInfo(0, 0, RowCount, ColumnCount - 1);
                cellSpan.Background = TableProperties.Model.GetGroupAreaBackground();
                cellSpan.Border = new Pen(null, 0);
                CellSpanBackgrounds.Add(cellSpan);
            }
        }

        protected override void DisposeComponents(bool disposing)
        {
            base.DisposeComponents(disposing);
        }

        #region ISpreadDataGroupDropAreaModel

        /// <summary>
        /// Placeholder shown while no columns are grouped; Initialize sets it from
        /// SpreadDataResourceWrapper.DragDropText.
        /// </summary>
        public string GroupDropAreaText
        {
            get { return _groupDropAreaText; }
            set { _groupDropAreaText = value; }
        }

        public SpreadDataTableModel TableModel
        {
            get { return _ownerTableMeasures; }
        }

        public SpreadDataTable Table
        {
            get { return TableModel.Table; }
        }

        public SpreadDataTableProperties TableProperties
        {
            get { return TableModel.TableProperties; }
        }

        #endregion ISpreadDataGroupDropAreaModel

        // even columns are used to display drag drop area
        // odd columns are used for separators between header cell captions and drop area captions
        public bool
            IsDropAreaColumn(int col)
        {
            // Example: with 2 grouped columns, 4/2-2=0 and 6/2-2=1 pass but 8/2-2=2 does not, so
            // only columns 4 and 6 qualify; with none, the floor of 1 still admits column 4 for
            // the placeholder.
            if (col < 4)
                return false;

            if (col % 2 != 0)
                return false;

            return col / 2 - 2 < Math.Max(1, TableProperties.GroupedColumns.Count);
        }

        public int
            CountGroupedColumnsBefore(int count)
        {
            // The argument holds a visual column index: clamping to 4 maps lower columns to 0, and
            // integer division gives an odd column the index of the even column before it, e.g.
            // 7/2-2=1 like 6; the result never exceeds GroupedColumns.Count.
            count = Math.Max(4, count);
            int neededGroupColumns = Math.Max(0, Math.Min(TableProperties.GroupedColumns.Count, count / 2 - 2));
            return neededGroupColumns;
        }

        // Conversion from logical to visual column

        public int
            ToVisualColumnIndex(int columnIndex)
        {
            // Adds one for the nested-table record plus/minus column, the group model's left
            // offset, and one for the row header; with all three on and an offset of 2, logical 3
            // becomes 3+1+2+1=7.
            if (TableProperties == null)
                return -1;
            if (Table.HasNestedTables && TableProperties.ShowRecordPlusMinus)
                columnIndex = columnIndex + 1;
            if (Table.HasGroups && TableProperties.ShowGroupCaptionPlusMinus)
                columnIndex = columnIndex + Table.GroupModel.GetLogicalGridLeftColumnOffset();
            if (TableProperties.ShowRowHeader)
                columnIndex++;
            return columnIndex;
        }

        // Conversion from visual to logical column

        public int
            ToModelColumnIndex(int columnIndex)
        {
            // Subtracts the same amounts under the same conditions as ToVisualColumnIndex, so 7
            // maps back to 3 while the table settings stay unchanged between calls.
            if (TableProperties == null)
                return -1;
            if (Table.HasNestedTables && TableProperties.ShowRecordPlusMinus)
                columnIndex--;
            if (Table.HasGroups && TableProperties.ShowGroupCaptionPlusMinus)
                columnIndex = columnIndex - Table.GroupModel.GetLogicalGridLeftColumnOffset();
            if (TableProperties.ShowRowHeader)
                columnIndex--;
            return columnIndex;
        }

        internal override void RaiseQueryCellInfo(GridQueryCellInfoEventArgs e)
        {
            // Only row 1 carries content; padding rows, columns below 4 and odd columns keep their
            // default style.
            if (IsDropAreaColumn(e.Cell.ColumnIndex) && e.Cell.RowIndex == 1) //drop area content
            {
                int dropAreaColumnIndex = CountGroupedColumnsBefore(e.Cell.ColumnIndex);
                var tp = e.Style;
                // With groups present, every drop area column has an index below Count and takes
                // this branch; the placeholder branch runs only for column 4 when nothing is
                // grouped.
                if (dropAreaColumnIndex < TableProperties.GroupedColumns.Count)
                {
                    var groupColumn = TableProperties.GroupedColumns[dropAreaColumnIndex];
                    // The caption is the HeaderText of the visible column whose MappingName
                    // matches, or the group's ColumnName when no visible column matches.
                    var group = TableProperties.VisibleColumns.Where(p => p.MappingName == groupColumn.ColumnName).FirstOrDefault();

                    // cell must be marked as DragDrop area
                    tp.CellType = "";
                    {
                        var headerCell = group != null
                            ? group.HeaderText
                            : groupColumn.ColumnName;

                        tp.CellValue = headerCell;
                    }

                    var sort = TableProperties.GetSortColumnByGroupColumn(groupColumn);
                    // Tag carries the sort direction only when a sort column belongs to this
                    // group; otherwise Tag is left as it was.
                    if (sort != null)
                        tp.Tag = sort.SortDirection;

                    tp.VerticalAlignment = VerticalAlignment.Center;
                    // Font, borders, margins and foreground come from the table model only when a
                    // visual style is set; otherwise those style values stay unchanged.
                    if (TableModel.GridVisualStyle != null)
                    {
                        tp.Font = TableModel.ResolveHeaderFont();
                        tp.Borders = TableModel.GetGroupCellBorders();
                        tp.TextMargins = TableModel.ResolveHeaderTextMargins();
                        tp.Foreground = TableModel.GetHeaderForeground();
                    }
                }
                else if (dropAreaColumnIndex == 0 && TableProperties.GroupedColumns.Count == 0)
                {
                    tp.Text = GroupDropAreaText;
                    tp.CellType = "";
                    if (TableModel.GridVisualStyle != null)
                    {
                        tp.Foreground = TableModel.GetGroupAreaForeground();
                        tp.Font = TableModel.GetValueFont();
                    }
                    tp.VerticalAlignment = VerticalAlignment.Center;
                }
            }

            // The base call runs after the style is filled, so its handling sees the drop area
            // values.
            base.RaiseQueryCellInfo(e);
        }

        internal override void OnCoveredRangeQuery(GridQueryCoveredRangeEventArgs e)
        {
            if (IsDropAreaColumn(e.CellRowColumnIndex.ColumnIndex) && e.CellRowColumnIndex.RowIndex == 1)
            {
                int dropAreaColumnIndex = CountGroupedColumnsBefore(e.CellRowColumnIndex.ColumnIndex);
                // Among drop area columns, the index equals Count only for column 4 with no
                // grouped columns, so the placeholder in row 1 is merged from column 4 through
                // column 99 and marked handled, while captions stay one cell each.
                if (dropAreaColumnIndex == TableProperties.GroupedColumns.Count)
                {
                    e.Range = new CoveredCellInfo(e.CellRowColumnIndex.RowIndex, 4, e.CellRowColumnIndex.RowIndex, ColumnCount - 1);
                    e.Handled = true;
                }
            }

            base.OnCoveredRangeQuery(e);
        }
    }
}
