/*
 * Pushes a visual style object onto the grid's header, indent column and table styles and onto the
 * grid options, sizes columns to fit their content, and keeps the currency manager's records in
 * step when rows are inserted or moved. ApplyVisualStyle writes the style's values over most
 * existing settings, while ApplyVisualStyleChange keeps row backgrounds the user has changed and
 * restores the table's previous border on any side whose changed flag is false. OnRangeInserted2
 * and MoveCells touch records only while IsInSourceListChanged is true. MoveCells gets its record
 * state from the object that CreateMoveState builds.
 */
using System;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Media;
using Spire.Spreadsheet.Cells;
using Spire.Spreadsheet.Scroll;

namespace Spire.Spreadsheet.Grid
{
    internal partial class SpreadDataTableModel
        : GridModel,
            ISupportInitialize
    {
        /// <summary>
        /// Gates record syncing: OnRangeInserted2 and MoveCells pass changes to the currency
        /// manager only while this is true, so other code must set it around updates that come from
        /// the source list.
        /// </summary>
        public bool IsInSourceListChanged
        {
            get;
            internal set;
        }

        /// <summary>
        /// Applies every value of the style. Header background and foreground are skipped when
        /// HeaderStyle reports its own, but row backgrounds and table borders are overwritten
        /// outright. A null style skips all assignments, yet the cache reset at the end still runs.
        /// </summary>
        private void ApplyVisualStyle(ISpreadDataVisualStyle style)
        {
            if (style != null)
            {
                Brush background;
                if (!HeaderStyle.HasHeaderBackGround)
                {
                    GridStyleInfo headerStyle = HeaderStyle;
                    // The chained assignment gives the indent column and the header the same brush
                    // from a single lookup.
                    IndentColumnStyle.Background = (background = GetHeaderBackgroundOrDefault(style));
                    headerStyle.Background = background;
                }
                Brush foreground;
                if (!HeaderStyle.HasHeaderForeGround)
                {
                    GridStyleInfo headerStyle2 = HeaderStyle;
                    IndentColumnStyle.Foreground = (foreground = GetHeaderForegroundOrDefault(style));
                    headerStyle2.Foreground = foreground;
                }
                HeaderStyle.Borders = ResolveHeaderCellBorders(style);
                // The indent column takes only the top and bottom of the header borders; its left
                // and right borders are left as they were.
                IndentColumnStyle.Borders.Top = ResolveHeaderCellBorders(style).Top;
                IndentColumnStyle.Borders.Bottom = ResolveHeaderCellBorders(style).Bottom;
                GridFontInfo headerFont;
                GridStyleInfo headerStyle3 = HeaderStyle;
                IndentColumnStyle.Font = (headerFont = ResolveHeaderFont(style));
                headerStyle3.Font = headerFont;
                // ApplyFontSettings is called only after the font has been stored on the style, so
                // it sees the resolved header font.
                ApplyFontSettings(HeaderStyle.Font);
                CellMarginsInfo headerMargins;
                GridStyleInfo headerStyle4 = HeaderStyle;
                IndentColumnStyle.TextMargins = (headerMargins = ResolveHeaderTextMargins(style));
                headerStyle4.TextMargins = headerMargins;
                TableStyle.Borders = ResolveValueCellBorders(style);
                TableStyle.Font = GetValueFontOrDefault(style);
                ApplyFontSettings(TableStyle.Font);
                ApplyVisualStyle2(style);
                // Unlike ApplyVisualStyleChange, the row backgrounds are replaced even if the user
                // set them.
                TableProperties.RowBackground = style.RowBackground;
                TableProperties.AlternatingRowBackground = style.AlternateRowBackground;
                TableStyle.TextMargins = ResolveValueTextMarginsOrDefault(style);
                base.Options.CurrentCellBorder = GetCurrentCellBorderBrush(style);
                base.Options.CurrentCellBorderWidth = base.Options.CurrentCellBorderWidth == GridControlConstants.CurrentCellBorderWidth ? style.CurrentCellBorderWidth : base.Options.CurrentCellBorderWidth;
                base.Options.HighlightSelectionBackground = GetRowHighlightSelectionBackgroundOrDefault(style);
                base.Options.HighlightSelectionForeground = GetRowHighlightSelectionForegroundOrDefault(style);
                base.Options.HighlightSelectionAlphaBlend = base.Options.HighlightSelectionAlphaBlend == GridControlConstants.HighlightSelectionAlphaBlend ? style.HighlightBrush : base.Options.HighlightSelectionAlphaBlend;
                TableProperties.DragIndicatorInnerBrush = ResolveDragIndicatorInnerBrush();
            }
            // Caches are reset only when a grid is attached and the table asks for invalidation,
            // whether or not a style was given.
            if (base.Grid != null && Table.NeedsInvalidate)
            {
                ResetCaches();
            }
        }

        /// <summary>
        /// Same sequence as ApplyVisualStyle, but it keeps the user's changes. Borders go through
        /// ApplyTableBorders, row backgrounds change only if they are unset or still hold the old
        /// style's value, and the drag indicator brush is resolved from newStyle.
        /// </summary>
        private void ApplyVisualStyleChange(ISpreadDataVisualStyle oldStyle, ISpreadDataVisualStyle newStyle)
        {
            if (newStyle != null)
            {
                Brush background;
                if (!HeaderStyle.HasHeaderBackGround)
                {
                    GridStyleInfo headerStyle = HeaderStyle;
                    IndentColumnStyle.Background = (background = GetHeaderBackgroundOrDefault(newStyle));
                    headerStyle.Background = background;
                }
                Brush foreground;
                if (!HeaderStyle.HasHeaderForeGround)
                {
                    GridStyleInfo headerStyle2 = HeaderStyle;
                    IndentColumnStyle.Foreground = (foreground = GetHeaderForegroundOrDefault(newStyle));
                    headerStyle2.Foreground = foreground;
                }
                HeaderStyle.Borders = ResolveHeaderCellBorders(newStyle);
                IndentColumnStyle.Borders.Top = ResolveHeaderCellBorders(newStyle).Top;
                IndentColumnStyle.Borders.Bottom = ResolveHeaderCellBorders(newStyle).Bottom;
                GridFontInfo headerFont;
                GridStyleInfo headerStyle3 = HeaderStyle;
                IndentColumnStyle.Font = (headerFont = ResolveHeaderFont(newStyle));
                headerStyle3.Font = headerFont;
                ApplyFontSettings(HeaderStyle.Font);
                CellMarginsInfo headerMargins;
                GridStyleInfo headerStyle4 = HeaderStyle;
                IndentColumnStyle.TextMargins = (headerMargins = ResolveHeaderTextMargins(newStyle));
                headerStyle4.TextMargins = headerMargins;
                ApplyTableBorders(ResolveValueCellBorders(newStyle));
                TableStyle.Font = GetValueFontOrDefault(newStyle);
                ApplyFontSettings(TableStyle.Font);
                ApplyVisualStyle2(newStyle);
                // Example: if oldStyle's RowBackground was brush A and the table still holds A, it
                // switches to newStyle's brush; if the user set brush B, B stays. With a null
                // oldStyle, only an unset background is replaced.
                if (TableProperties.RowBackground == null || (oldStyle != null && TableProperties.RowBackground == oldStyle.RowBackground))
                {
                    TableProperties.RowBackground = newStyle.RowBackground;
                }
                if (TableProperties.AlternatingRowBackground == null || (oldStyle != null && TableProperties.AlternatingRowBackground == oldStyle.AlternateRowBackground))
                {
                    TableProperties.AlternatingRowBackground = newStyle.AlternateRowBackground;
                }
                TableStyle.TextMargins = ResolveValueTextMarginsOrDefault(newStyle);
                base.Options.CurrentCellBorder = GetCurrentCellBorderBrush(newStyle);
                base.Options.CurrentCellBorderWidth = base.Options.CurrentCellBorderWidth == GridControlConstants.CurrentCellBorderWidth ? newStyle.CurrentCellBorderWidth : base.Options.CurrentCellBorderWidth;
                base.Options.HighlightSelectionBackground = GetRowHighlightSelectionBackgroundOrDefault(newStyle);
                base.Options.HighlightSelectionForeground = GetRowHighlightSelectionForegroundOrDefault(newStyle);
                base.Options.HighlightSelectionAlphaBlend = base.Options.HighlightSelectionAlphaBlend == GridControlConstants.HighlightSelectionAlphaBlend ? newStyle.HighlightBrush : base.Options.HighlightSelectionAlphaBlend;
                TableProperties.DragIndicatorInnerBrush = ResolveDragIndicatorInnerBrush(newStyle);
            }
            if (base.Grid != null && Table.NeedsInvalidate)
            {
                ResetCaches();
            }
        }

        /// <summary>
        /// Replaces the table borders with the given ones, then puts back the previous value on
        /// each side whose Is...Changed flag is false, so only flagged sides end up with the new
        /// value.
        /// </summary>
        private void ApplyTableBorders(Spire.Spreadsheet.Cells.CellBordersInfo borders)
        {
            Spire.Spreadsheet.Cells.CellBordersInfo cellBordersInfo;
            // The snapshot must be taken before the assignment below, because that assignment
            // replaces TableStyle.Borders and the old sides would be lost.
            cellBordersInfo = new Spire.Spreadsheet.Cells.CellBordersInfo();
            ((BordersCopier)cellBordersInfo).CopyFrom((IStyleNode)TableStyle.Borders);
            TableStyle.Borders = borders;
            if (!TableStyle.IsLeftBorderChanged)
            {
                TableStyle.Borders.Left = cellBordersInfo.Left;
            }
            if (!TableStyle.IsRightBorderChanged)
            {
                TableStyle.Borders.Right = cellBordersInfo.Right;
            }
            if (!TableStyle.IsTopBorderChanged)
            {
                TableStyle.Borders.Top = cellBordersInfo.Top;
            }
            if (!TableStyle.IsBottomBorderChanged)
            {
                TableStyle.Borders.Bottom = cellBordersInfo.Bottom;
            }
        }

        /// <summary>
        /// Measures the preferred width of the cells in the range and writes the widths back to
        /// ColumnWidths. It returns false only for an empty range. Otherwise it returns true, even
        /// when an exception during measuring is swallowed, and the views are still refreshed.
        /// </summary>
        internal bool ResizeToFit2(GridRangeInfo range, GridResizeToFitOptions options)
        {
            if (range.IsEmpty)
            {
                return false;
            }
            bool resizeCoveredCells = (options & GridResizeToFitOptions.ResizeCoveredCells) != GridResizeToFitOptions.None;
            bool includeCellsWithinCoveredRange = (options & GridResizeToFitOptions.IncludeCellsWithinCoveredRange) != GridResizeToFitOptions.None;
            bool noShrinkSize = (options & GridResizeToFitOptions.NoShrinkSize) != GridResizeToFitOptions.None;
            bool includeHeaders = (options & GridResizeToFitOptions.IncludeHeaders) != GridResizeToFitOptions.None;
            bool includeHiddenCells = (options & GridResizeToFitOptions.IncludeHiddenCells) != GridResizeToFitOptions.None;
            range = range.ExpandRange(0, 0, base.RowCount, base.ColumnCount);
            using (new DisposableResource())
            {
                try
                {
                    // newWidths holds one entry per column from range.Left to range.Right, indexed
                    // by column - range.Left; the clone is kept to detect whether anything
                    // changed.
                    double[] newWidths = Spire.Spreadsheet.Scroll.LineSizeUtil.GetRange((ILineSizeHost)ColumnWidths, range.Left, range.Right);
                    double[] oldWidths = (double[])newWidths.Clone();
                    // Without NoShrinkSize every entry starts at -1, so any measured width wins
                    // and columns can shrink. With it, entries start at the current width and can
                    // only grow.
                    if (!noShrinkSize)
                    {
                        for (int index = 0; index < newWidths.Length; index++)
                        {
                            newWidths[index] = -1.0;
                        }
                    }
                    // The header row is measured first: row is forced to 0 for one pass, then
                    // reset below to range.Top - 1 so the increment resumes at range.Top. Example:
                    // range.Top = 5 visits rows 0, 5, 6, and so on.
                    bool measureHeaderRow = includeHeaders && range.Top > 0;
                    int row = range.Top;
                    while (row <= range.Bottom)
                    {
                        if (measureHeaderRow)
                        {
                            row = 0;
                        }
                        double width = 0.0;
                        for (int column = range.Left; column <= range.Right; column++)
                        {
                            Spire.Spreadsheet.Cells.CoveredCellInfo coveredCellInfo = CoveredCells.FindCoveredCell(row, column);
                            bool isCovered = coveredCellInfo != null;
                            bool measure = false;
                            // Plain cells, and every cell when IncludeCellsWithinCoveredRange is
                            // set, are measured only in rows with a height above zero. Other
                            // covered cells are measured once, at the block's top row and right
                            // column, and only if the range contains the block's left edge and
                            // bottom row.
                            if (!isCovered || includeCellsWithinCoveredRange)
                            {
                                measure = RowHeights[row] > 0.0;
                            }
                            else if (resizeCoveredCells || coveredCellInfo.Width == 1)
                            {
                                measure = row == coveredCellInfo.Top
                                    && column == coveredCellInfo.Right
                                    && range.Left <= coveredCellInfo.Left
                                    && range.Bottom >= coveredCellInfo.Bottom;
                            }
                            if (!measure)
                            {
                                // An unmeasured cell reports its current column width, which the
                                // IncludeHiddenCells branch writes back as is.
                                width = ColumnWidths[column];
                            }
                            else if (isCovered)
                            {
                                GridStyleInfo gridStyleInfo = this[coveredCellInfo.Top, coveredCellInfo.Left];
                                SpreadCellModelBase cellModel = gridStyleInfo.CellModel;
                                SpreadDataTableStyleInfoIdentity identity = (SpreadDataTableStyleInfoIdentity)gridStyleInfo.CellIdentity;
                                // Only record, unbound column, unbound column header and column
                                // header cells are measured. For any other type, width keeps the
                                // last value assigned in this row (0.0 at the start of the row).
                                if (identity.TableCellType == SpreadDataTableCellType.RecordCell || identity.TableCellType == SpreadDataTableCellType.UnboundColumnCell || identity.TableCellType == SpreadDataTableCellType.UnboundColumnHeaderCell || identity.TableCellType == SpreadDataTableCellType.ColumnHeaderCell)
                                {
                                    Size size = cellModel.GetPreferredCellSize(coveredCellInfo.Top, coveredCellInfo.Left, gridStyleInfo, GridQueryBounds.Width);
                                    if (column > coveredCellInfo.Left)
                                    {
                                        // The block's preferred width, minus the columns to the
                                        // left of this one, leaves what this column must supply.
                                        // Example: preferred 150, columns to the left totalling
                                        // 100, gives 50 here and 52 after padding.
                                        size.Width -= (int)Spire.Spreadsheet.Scroll.LineSizeUtil.GetTotal(ColumnWidths, coveredCellInfo.Left, column - 1);
                                    }
                                    // Two units are added to the preferred width, here and for
                                    // plain cells.
                                    width = size.Width + 2.0;
                                }
                            }
                            else
                            {
                                GridStyleInfo gridStyleInfo = this[row, column];
                                SpreadCellModelBase cellModel = gridStyleInfo.CellModel;
                                SpreadDataTableStyleInfoIdentity identity = (SpreadDataTableStyleInfoIdentity)gridStyleInfo.CellIdentity;
                                if (identity.TableCellType == SpreadDataTableCellType.RecordCell || identity.TableCellType == SpreadDataTableCellType.UnboundColumnCell || identity.TableCellType == SpreadDataTableCellType.UnboundColumnHeaderCell || identity.TableCellType == SpreadDataTableCellType.ColumnHeaderCell)
                                {
                                    Size size = cellModel.GetPreferredCellSize(row, column, gridStyleInfo, GridQueryBounds.Width);
                                    width = size.Width + 2.0;
                                }
                            }
                            if (isCovered && measure)
                            {
                                // A block that extends past range.Right is not recorded; the loop
                                // simply moves to the next column.
                                if (coveredCellInfo.Right > range.Right)
                                {
                                    continue;
                                }
                                // Jumping to the block's right column records its width there and
                                // resumes the scan after the block.
                                column = coveredCellInfo.Right;
                            }
                            if (measure)
                            {
                                // Keeps the widest value across all rows for each column.
                                if (width > newWidths[column - range.Left])
                                {
                                    newWidths[column - range.Left] = width;
                                }
                            }
                            else if (includeHiddenCells)
                            {
                                newWidths[column - range.Left] = width;
                            }
                        }
                        if (measureHeaderRow)
                        {
                            measureHeaderRow = false;
                            row = range.Top - 1;
                        }
                        row++;
                    }
                    // ColumnWidths is written only if at least one width differs, which avoids a
                    // needless SetRange.
                    bool unchanged = true;
                    for (int index = 0; index < newWidths.Length; index++)
                    {
                        unchanged &= newWidths[index] == oldWidths[index];
                    }
                    if (!unchanged)
                    {
                        Spire.Spreadsheet.Scroll.LineSizeUtil.SetRange((IEditableLineSizeHost)ColumnWidths, range.Left, range.Right, newWidths);
                    }
                }
                catch
                {
                }
                RefreshViews();
                return true;
            }
        }

        /// <summary>
        /// Runs the base insert first, then, only while the change comes from the source list,
        /// refreshes the record count, may hide the row after the insertion point, inserts the
        /// records into the currency manager and repaints around the new row.
        /// </summary>
        internal override void OnRangeInserted2(GridRangeInsertedEventArgs e)
        {
            base.OnRangeInserted2(e);
            if (!IsInSourceListChanged)
            {
                return;
            }
            RefreshSourceList();
            bool hideInsertedRow = true;
            if (Table.HasGroups)
            {
                // With groups, the row is hidden only when the insert index lies within the
                // top-level group's display elements.
                hideInsertedRow = e.InsertAt < Table.Model.View.TopLevelGroup.DisplayElements.Count;
            }
            if (Table.HasNestedTables && hideInsertedRow)
            {
                LineSizeCollection lineSizeCollection = (LineSizeCollection)RowHeights;
                // Hides the single row just after the insertion point, and only when the table has
                // nested tables.
                lineSizeCollection.SetHidden(e.InsertAt + 1, e.InsertAt + 1, true);
            }
            CurrencyManager.InsertRecords(e.InsertAt, e.Count, (SpreadDataCurrentRecordMoveState)null);
            InvalidateViewsForRange(GridRangeInfo.Row(e.InsertAt));
            // The row above the insertion point is repainted as well as the new row.
            InvalidateViewsForRange(GridRangeInfo.Row(e.InsertAt - 1));
        }

        internal void RefreshSourceList()
        {
            UpdateSourceListCount();
        }

        /// <summary>
        /// Sets SourceListCount to the number of records in the view.
        /// </summary>
        protected void UpdateSourceListCount()
        {
            SourceListCount = View.Records.Count;
        }

        /// <summary>
        /// The returned state carries the volatile cell styles; MoveCells needs this type to reach
        /// the currency record state.
        /// </summary>
        internal override GridMoveCellsState CreateMoveState(IEditableLineSizeHost lineSizeHost)
        {
            return new SpreadDataMoveCellsState(lineSizeHost, CreateVolatileCellStyles());
        }

        /// <summary>
        /// Moves the currency manager's record before the base class moves the cells. This happens
        /// only while IsInSourceListChanged is true and the state came from CreateMoveState; for
        /// any other state the record step is skipped without error.
        /// </summary>
        internal override void MoveCells(int fromIndex, int toIndex, GridMoveCellsState state)
        {
            if (IsInSourceListChanged)
            {
                SpreadDataMoveCellsState moveCellsState = state as SpreadDataMoveCellsState;
                if (moveCellsState != null)
                {
                    CurrencyManager.MoveRecords(fromIndex, toIndex, moveCellsState.CurrentRecordMoveState);
                }
            }
            base.MoveCells(fromIndex, toIndex, state);
        }
    }
}
