/*
 * Supplies a tree grid's sorting, row and column index mapping, per-cell styling and values, and
 * the selection overlay. Sorting keeps its state in the SortProperty string; ApplySort rewrites it
 * and re-sorts the root nodes, and TryGetSortState parses it back. Model_QueryCellInfo classifies
 * each row through GetRowTypeAndNode, maps grid columns to tree columns through ColumnOffset, and
 * pulls values through GetCellValue. GetCellValue reads DataRowView, DataRow or ItemProperties,
 * and falls back to UnknownPropertyHandler subscribers when the read yields null. Those
 * subscribers are added and removed with lock-free compare-and-swap loops.
 */
namespace Spire.Spreadsheet.Grid
{
    using Spire.Windows.Styles;
    using Spire.Spreadsheet.Cells;
    using System;
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.Data;
    using System.Threading;
    using System.Windows;
    using System.Windows.Media;

    internal partial class GridTreeControlImpl : GridControl, ISupportsRecordSelection<GridTreeNode>, ISupportsSortStates
    {
        /// <summary>
        /// Sorts in place with SortComparer, and only when some sort is configured; with a null or
        /// empty SortProperty the list keeps its order.
        /// </summary>
        private void SortNodes(List<GridTreeNode> nodes)
        {
            if (SortProperty != null && SortProperty.Length != 0)
            {
                nodes.Sort(this.SortComparer);
            }
        }

        /// <summary>
        /// Replaces any existing sort with a single sort on this property.
        /// </summary>
        public void SortBy(string property, ListSortDirection direction)
        {
            this.ApplySort(property, direction, true);
        }

        /// <summary>
        /// Turns sorting on and then updates SortProperty. When replaceExisting is false and a sort
        /// is already set, the new state is appended through a format string, so earlier columns
        /// stay the primary keys; otherwise the whole string is replaced.
        /// </summary>
        public void ApplySort(string property, ListSortDirection direction, bool replaceExisting)
        {
            this.SortingEnabled = true;
            if (!replaceExisting && SortProperty.Length != 0)
            {
                this.SortProperty += string.Format(XamlGeneratedNamespace.GeneratedInternalTypeHelper.DecryptString("ԁ萃包", 4), SortState.FormatSortState(property, direction));
            }
            else
            {
                this.SortProperty = SortState.FormatSortState(property, direction);
            }

            // A list of zero or one root nodes needs no sorting, but the reload below still runs,
            // so the view rebuilds either way.
            if (RootNodes.Count > 1)
            {
                this.RootNodes.Sort(this.SortComparer);
            }
            this.ReloadRootNodes();
        }

        /// <summary>
        /// Parses SortProperty anew on each call and returns the first state whose Property matches
        /// exactly; sortState stays null and the result is false when none matches.
        /// </summary>
        public bool TryGetSortState(string property, out SortState sortState)
        {
            bool found = false;
            sortState = null;
            foreach (SortState state in SortState.ParseSortStates(SortProperty))
            {
                if (state.Property == property)
                {
                    found = true;
                    sortState = state;
                    break;
                }
            }
            return found;
        }

        /// <summary>
        /// Created lazily as a NodeComparer bound to this control. Assigning null makes the next
        /// read build a fresh default comparer.
        /// </summary>
        public IComparer<GridTreeNode> SortComparer
        {
            get
            {
                if (this.CachedSortComparer == null)
                {
                    this.CachedSortComparer = new NodeComparer(this);
                }
                return this.CachedSortComparer;
            }
            set
            {
                this.CachedSortComparer = value;
            }
        }

        /// <summary>
        /// Runs the same abh/ak(true) bracket as RefreshFrom, but recomputes the whole model size
        /// instead of updating from one row.
        /// </summary>
        public void Reinitialize()
        {
            this.abh();
            this.RefreshModelSize();
            this.ak(true);
        }

        public void RefreshFrom(int rowIndex)
        {
            this.abh();
            this.UpdateGridModel(rowIndex);
            this.ak(true);
        }

        /// <summary>
        /// Maps a grid row to a node by subtracting the header rows; with HeaderRows 1, row 3 gives
        /// Nodes[2]. Header rows and rows past the node list yield null.
        /// </summary>
        public GridTreeNode GetNodeByRowIndex(int rowIndex)
        {
            if (rowIndex >= base.Model.HeaderRows && rowIndex - base.Model.HeaderRows < this.Nodes.Count)
            {
                return this.Nodes[rowIndex - base.Model.HeaderRows];
            }
            return null;
        }

        private GridTreeRowType GetRowType(int rowIndex)
        {
            GridTreeNode node;
            return this.GetRowTypeAndNode(rowIndex, out node);
        }

        /// <summary>
        /// Checks run in order: header rows first, then rows beyond RowCount minus FooterRows as
        /// footers, then rows whose node item is a string as captions; every other row is a Node
        /// row, even when node is null.
        /// </summary>
        private GridTreeRowType GetRowTypeAndNode(int rowIndex, out GridTreeNode node)
        {
            node = this.GetNodeByRowIndex(rowIndex);
            GridTreeRowType row = GridTreeRowType.Node;
            if (rowIndex < base.Model.HeaderRows)
            {
                row = GridTreeRowType.Header;
            }
            else if (rowIndex > base.Model.RowCount - base.Model.FooterRows)
            {
                row = GridTreeRowType.Footer;
            }
            else if (node != null && node.Item is string)
            {
                row = GridTreeRowType.Caption;
            }
            return row;
        }

        /// <summary>
        /// Grid column indexes include ColumnOffset leading columns; with ColumnOffset 1, grid
        /// column 1 maps to Columns[0]. Out-of-range indexes give an empty string.
        /// </summary>
        public string GetColumnName(int columnIndex)
        {
            int index = columnIndex - this.ColumnOffset;
            if (index > -1 && index < this.Columns.Count)
            {
                return this.Columns[index].MappingName;
            }
            return "";
        }

        /// <summary>
        /// Same mapping as GetColumnName, returning the zero-based tree column index, or -1.
        /// </summary>
        public int GetColumnIndex(int columnIndex)
        {
            int index = columnIndex - this.ColumnOffset;
            if (index > -1 && index < this.Columns.Count)
            {
                return index;
            }
            return -1;
        }

        /// <summary>
        /// Reverses the mapping by adding ColumnOffset. The upper bound admits an index equal to
        /// Model.ColumnCount.
        /// </summary>
        public int ToGridColumnIndex(int columnIndex)
        {
            int index = columnIndex + this.ColumnOffset;
            if (index > -1 && index <= this.Model.ColumnCount)
            {
                return index;
            }
            return -1;
        }

        /// <summary>
        /// Returns the position of the first column with an exact MappingName match, or -1.
        /// </summary>
        public int GetColumnIndexByName(string mappingName)
        {
            int index = -1;
            bool found = false;
            foreach (GridTreeColumn item in this.Columns)
            {
                index++;
                if (item.MappingName == mappingName)
                {
                    found = true;
                    break;
                }
            }
            return found ? index : -1;
        }

        /// <summary>
        /// Fills styles in layers. A level style for the node's depth goes on first, and each later
        /// branch overrides it for header, first tree, row-header and data cells. Each branch
        /// returns, so a cell gets at most one of them.
        /// </summary>
        internal void Model_QueryCellInfo(object sender, GridQueryCellInfoEventArgs e)
        {
            GridTreeNode node;
            GridTreeRowType type = this.GetRowTypeAndNode(e.Cell.RowIndex, out node);
            if (node != null && node.Level > -1 && node.Level < this.LevelStyles.Count && !e.h())
            {
                e.Style.rd(this.LevelStyles[node.Level], StyleModifyType.Override);
            }

            // Since the row is a header row, this holds only for the last header row, which
            // carries the column captions; earlier header rows fall through to the row-header
            // style.
            if (type == GridTreeRowType.Header
                && e.Cell.ColumnIndex >= this.ColumnOffset
                && e.Cell.RowIndex >= base.Model.HeaderRows - 1)
            {
                GridTreeColumn column = this.Columns[e.Cell.ColumnIndex - this.ColumnOffset];
                e.Style.rd(this.ColumnHeaderStyle, StyleModifyType.Override);
                GridStyleInfo cellStyle = e.Style;
                string mappingName;
                // HeaderText is shown when non-empty; otherwise the column's MappingName serves as
                // the caption.
                if (column.HeaderText != null && column.HeaderText.Length > 0)
                {
                    mappingName = column.HeaderText;
                }
                else
                {
                    mappingName = column.MappingName;
                }
                cellStyle.Text = mappingName;
                e.Style.CellType = this.CellRendererKey;

                if (this.SortProperty == null || this.SortProperty.Length <= 0)
                {
                    return;
                }
                // Stores the sort direction in Tag only for columns present in SortStates2, so
                // unsorted headers keep whatever Tag they had.
                int index = this.GetSortStateIndex(this.GetColumnName(e.Cell.ColumnIndex));
                if (index > -1)
                {
                    e.Style.Tag = this.SortStates2[index].Direction;
                }
                return;
            }

            // The first tree column holds the key column with its tree indentation. Header and
            // footer rows leave this column untouched.
            if (e.Cell.ColumnIndex == this.ColumnOffset)
            {
                if (type != GridTreeRowType.Caption && type != GridTreeRowType.Node)
                {
                    return;
                }
                GridTreeColumn keyColumn = this.Columns[0];
                if (!e.h())
                {
                    e.Style.rd(keyColumn.StyleInfo, StyleModifyType.Override);
                }
                e.Style.CellValue = this.GetCellValue(keyColumn.MappingName, node);
                e.Style.CellType = this.DataCellType;
                e.Style.Tag = node;
                // The left margin grows with the node's depth, so the text clears the indent and
                // expand glyph drawn for that level.
                double num = this.GetIndentWidth(node.Level);
                e.Style.TextMargins.Left = num;
                if (!base.ShowExpandColumnBorders)
                {
                    e.Style.Borders.Bottom = null;
                    e.Style.Borders.Top = null;
                }
                return;
            }

            // Anything left of the tree columns, or in a header row, gets the row-header style.
            if (e.Cell.ColumnIndex <= this.ColumnOffset || e.Cell.RowIndex <= base.Model.HeaderRows - 1)
            {
                e.Style.rd(this.RowHeaderStyle, StyleModifyType.Override);
                return;
            }

            // Data cells take the matching column's style, unless e.h() holds, and the value comes
            // from the node's item.
            if (type == GridTreeRowType.Caption
                || (type == GridTreeRowType.Node && e.Cell.ColumnIndex - this.ColumnOffset < this.Columns.Count))
            {
                GridTreeColumn column = this.Columns[e.Cell.ColumnIndex - this.ColumnOffset];
                if (!e.h())
                {
                    e.Style.rd(column.StyleInfo, StyleModifyType.Override);
                }
                e.Style.CellValue = this.GetCellValue(column.MappingName, node);
            }
        }

        /// <summary>
        /// A cell counts as selected when its column's mapping name is listed in the node's
        /// SelectedColumns.
        /// </summary>
        private bool IsCellSelected(GridTreeNode node, int columnIndex)
        {
            return (node.SelectedColumns.IndexOf(this.GetColumnName(columnIndex)) > -1);
        }

        /// <summary>
        /// After normal rendering, overlays a translucent highlight on selected cells, but only
        /// with AlphaBlend drawing enabled. With EnableNodeSelection on, the node's whole row is
        /// shaded; otherwise only the columns in its SelectedColumns.
        /// </summary>
        internal override void qu(DrawingContext drawingContext, RenderCellArgs args)
        {
            base.qu(drawingContext, args);
            if ((Model.Options.DrawSelectionOptions & GridDrawSelectionOptions.AlphaBlend) == 0)
            {
                return;
            }
            GridTreeNode node = null;
            this.GetRowTypeAndNode(args.CellRowColumnIndex.RowIndex, out node);
            if (args.CellRowColumnIndex.ColumnIndex <= 0 || node == null || !node.IsSelected)
            {
                return;
            }
            if (!this.EnableNodeSelection && !this.IsCellSelected(node, args.CellRowColumnIndex.ColumnIndex))
            {
                return;
            }

            Rect cellRect = args.CellRect;
            // The rectangle is grown by the table border margins, so the overlay also covers the
            // cell borders.
            Point topLeft = new Point(cellRect.Left - Model.TableStyle.BorderMargins.Left, cellRect.Top - Model.TableStyle.BorderMargins.Top);
            Point bottomRight = new Point(cellRect.Right + Model.TableStyle.BorderMargins.Right, cellRect.Bottom + Model.TableStyle.BorderMargins.Bottom);
            Rect rect = new Rect(topLeft, bottomRight);
            drawingContext.DrawRectangle(Model.Options.HighlightSelectionAlphaBlend, null, rect);
        }

        /// <summary>
        /// Returns the zero-based position of the property within SortStates2, its rank among the
        /// sort keys, or -1 if it is not sorted.
        /// </summary>
        public int GetSortStateIndex(string property)
        {
            int index = 0;
            bool found = false;
            foreach (SortState state in this.SortStates2)
            {
                if (state.Property == property)
                {
                    found = true;
                    break;
                }
                index++;
            }
            if (!found)
            {
                index = -1;
            }
            return index;
        }

        /// <summary>
        /// Computes the left indent for a node level. With IndentStep 20 and level 2, the default
        /// is 3*20+1 = 61. PlusMinus glyphs give 3*(20-9)+10 = 43, and Custom or Themed give 3*20+5
        /// = 65.
        /// </summary>
        internal double GetIndentWidth(int level)
        {
            double num2 = (((double) (level + 1)) * this.IndentStep) + 1.0;
            switch (this.ExpandGlyphType)
            {
                case GridTreeExpandGlyph.PlusMinus:
                case GridTreeExpandGlyph.PlusMinusLines:
                    num2 = (((double) (level + 1)) * (this.IndentStep - 9.0)) + 10.0;
                    break;

                case GridTreeExpandGlyph.Custom:
                    num2 = (((double) (level + 1)) * this.IndentStep) + 5.0;
                    break;

                case GridTreeExpandGlyph.Themed:
                    num2 = (((double) (level + 1)) * this.IndentStep) + 5.0;
                    break;
            }
            return num2;
        }

        /// <summary>
        /// The fallback runs whenever the direct read gives null, either because the property is
        /// missing or because its value is null. A DataRow column holding DBNull.Value returns that
        /// non-null value and skips the handlers.
        /// </summary>
        public object GetCellValue(string mappingName, GridTreeNode node)
        {
            object obj2 = this.GetPropertyValue(mappingName, node.Item);
            if (obj2 == null)
            {
                obj2 = this.OnQueryUnknownProperty(node, mappingName);
            }
            return obj2;
        }

        /// <summary>
        /// DataRowView and DataRow are read by column name; other items go through ItemProperties,
        /// and an unknown name yields null instead of an error.
        /// </summary>
        private object GetPropertyValue(string mappingName, object item)
        {
            if (item is DataRowView)
            {
                return ((DataRowView) item)[mappingName];
            }
            if (item is DataRow)
            {
                return ((DataRow) item)[mappingName];
            }
            if (ItemProperties[mappingName] == null)
            {
                return null;
            }
            return ItemProperties[mappingName].GetValue(item);
        }

        /// <summary>
        /// Combines the handler into the current delegate and publishes it with CompareExchange. If
        /// another thread changed the field after it was read, the loop retries with the newer
        /// value, so no concurrent addition is lost.
        /// </summary>
        public void AddUnknownPropertyHandler(GridTreeQueryUnknownPropertyHandler handler)
        {
            GridTreeQueryUnknownPropertyHandler comparand = this.UnknownPropertyHandler;
            GridTreeQueryUnknownPropertyHandler handler2;
            do
            {
                handler2 = comparand;
                GridTreeQueryUnknownPropertyHandler value = (GridTreeQueryUnknownPropertyHandler) Delegate.Combine(handler2, handler);
                comparand = Interlocked.CompareExchange<GridTreeQueryUnknownPropertyHandler>(ref this.UnknownPropertyHandler, value, handler2);
            }
            while (!ReferenceEquals(comparand, handler2));
        }

        /// <summary>
        /// Same retry loop as AddUnknownPropertyHandler, using Delegate.Remove.
        /// </summary>
        public void RemoveUnknownPropertyHandler(GridTreeQueryUnknownPropertyHandler handler)
        {
            GridTreeQueryUnknownPropertyHandler comparand = this.UnknownPropertyHandler;
            GridTreeQueryUnknownPropertyHandler handler2;
            do
            {
                handler2 = comparand;
                GridTreeQueryUnknownPropertyHandler value = (GridTreeQueryUnknownPropertyHandler) Delegate.Remove(handler2, handler);
                comparand = Interlocked.CompareExchange<GridTreeQueryUnknownPropertyHandler>(ref this.UnknownPropertyHandler, value, handler2);
            }
            while (!ReferenceEquals(comparand, handler2));
        }

        /// <summary>
        /// Raises the query to every subscriber with shared event args and returns the Value left
        /// on them; with no subscribers the result is null.
        /// </summary>
        protected virtual object OnQueryUnknownProperty(GridTreeNode node, string property)
        {
            if (this.UnknownPropertyHandler != null)
            {
                GridTreeQueryUnknownPropertyEventArgs e = new GridTreeQueryUnknownPropertyEventArgs(node, property);
                this.UnknownPropertyHandler(this, e);
                return e.Value;
            }
            return null;
        }
    }
}
