/*
 * Adds cell-level behavior to the grid model of a data-bound table: styling from conditional
 * formats and error messages, covered (merged) ranges for nested-table rows, group captions,
 * summary rows and stacked headers, and keeping the visible column list in step when grid columns
 * move. RaiseQueryCellInfo runs the base handler and an optional action first. It then applies
 * conditional formats, IDataErrorInfo messages and record-level errors in that order, so a later
 * step replaces ErrorInfo set by an earlier one. OnCoveredRangeQuery picks a span from the cell's
 * table cell type and the current row header, plus/minus, grouping and nested-table settings.
 * DeleteCells and InsertCells change VisibleColumns only while IsInSourceListChanged is set; the
 * delete stores the removed column in the move state and the insert reads it back from there.
 */
using Spire.Spreadsheet.Cells;
using Spire.Windows.Data;
using Spire.Windows.Styles;
using System;
using System.Collections;
using System.ComponentModel;
using System.Data;
using System.Linq;
using System.Windows;
namespace Spire.Spreadsheet.Grid
{
    internal partial class SpreadDataTableModel : GridModel, ISupportInitialize
    {
        /// <summary>
        /// Builds the style for one cell on demand, layering conditional formats and error
        /// information on top of whatever the base model produced.
        /// </summary>
        internal override void RaiseQueryCellInfo(GridQueryCellInfoEventArgs e)
        {
            base.RaiseQueryCellInfo(e);
            // If the base handler or its subscribers marked the event handled, none of the
            // table-specific styling below runs.
            if (e.Handled)
                return;
            // The optional action runs before the cell-type filter, so it sees every cell,
            // including headers, captions and summaries.
            if (TableProperties.QueryCellInfoAction != null && TableProperties.QueryCellInfoAction.CanExecute(e))
                TableProperties.QueryCellInfoAction.Execute(e);

            SpreadDataStyleInfo styleInfo = e.Style as SpreadDataStyleInfo;
            SpreadDataTableStyleInfoIdentity cell = styleInfo.CellIdentity;
            // Only record cells and unbound column cells get conditional formats and error info;
            // every other cell type returns here.
            if (cell.TableCellType != SpreadDataTableCellType.RecordCell && cell.TableCellType != SpreadDataTableCellType.UnboundColumnCell)
                return;

            if (this.Table.HasConditionalFormats)
            {
                object record2 = cell.Record;
                // Every format is tested in order and each match overrides the style, so for a
                // property that two matching formats both set, the later one wins.
                foreach (SpreadDataConditionalFormat entry in TableProperties.ConditionalFormats)
                {
                    bool matched = false;
                    try
                    {
                        // For a legacy DataTable the condition receives the DataRow behind the
                        // DataRowView; otherwise it receives the record object itself.
                        if (IsLegacyDataTable)
                        {
                            DataRow row = ((DataRowView)cell.RecordEntry.Data).Row;
                            matched = (bool)entry.GetDataRowCondition().DynamicInvoke(new object[] { row });
                        }
                        else
                        {
                            string styleColumn = entry.ApplyStyleToColumn;
                            // When the target column name is a dotted path, a condition that
                            // throws counts as not matched instead of failing the whole query.
                            if (!string.IsNullOrEmpty(styleColumn) && styleColumn.Contains('.'))
                            {
                                try
                                {
                                    matched = (bool)entry.GetRecordCondition().DynamicInvoke(new object[] { record2 });
                                }
                                catch (Exception)
                                {
                                    matched = false;
                                }
                            }
                            else
                            {
                                matched = (bool)entry.GetRecordCondition().DynamicInvoke(new object[] { record2 });
                            }
                        }
                    }
                    catch (Exception ex)
                    {
                        // Any other failure while evaluating a condition is rethrown as
                        // InvalidOperationException that carries only the original message.
                        throw new InvalidOperationException(ex.Message);
                    }

                    if (!matched)
                        continue;
                    var applyColumn = entry.ApplyStyleToColumn;
                    // An empty ApplyStyleToColumn styles every column of a matching record;
                    // otherwise only the column whose MappingName equals it is styled.
                    if (applyColumn == string.Empty || cell.Column.MappingName == applyColumn)
                    {
                        styleInfo.ModifyStyle(entry.Style, StyleModifyType.Override);
                    }
                }
                // Handled is set once conditional formats exist, even if none matched, yet the
                // error steps below still run for this cell.
                e.Handled = true;
            }

            // Only record cells with a record get IDataErrorInfo messages; unbound column cells
            // are skipped.
            if (this.Table.HasIDataErrorInfo && cell.TableCellType == SpreadDataTableCellType.RecordCell && cell.Record != null)
            {
                IDataErrorInfo error = cell.Record as IDataErrorInfo;
                string errorInfo = error[cell.Column.MappingName];
                // For a legacy DataTable, the underlying DataRow's own error text, when it
                // implements IDataErrorInfo, replaces the text read from the view.
                if (this.IsLegacyDataTable)
                {
                    IDataErrorInfo rowError = (cell.Record as DataRowView).Row as IDataErrorInfo;
                    if (rowError != null)
                        errorInfo = rowError[cell.Column.MappingName];
                }
                if (errorInfo != null && errorInfo != string.Empty)
                {
                    // Keeps the existing alignment and error type but swaps in the new message
                    // with a fixed image height of 0.74 star and fixed margins.
                    styleInfo.ErrorInfo = new GridErrorStyleInfo
                    {
                        ErrorContentAlignment = styleInfo.ErrorInfo.ErrorContentAlignment,
                        ErrorMessage = errorInfo,
                        ErrorType = styleInfo.ErrorInfo.ErrorType,
                        ImageHeight = new GridLength(0.74, GridUnitType.Star),
                        ImageMargins = new CellMarginsInfo(0, 3, 0, 0)
                    };
                }
            }

            // Record-level errors are applied last, so for the same column they replace any
            // IDataErrorInfo message set above.
            SpreadDataRecord record = cell.RecordEntry;
            if (record != null)
            {
                if (record.HasErrors && record.ErrorList.ContainsKey(cell.Column.MappingName))
                {
                    var errorData = record.ErrorList[cell.Column.MappingName];
                    styleInfo.ErrorInfo = new GridErrorStyleInfo
                    {
                        ErrorMessage = errorData.ErrorMessage,
                        ErrorType = ErrorType.ErrorMessage,
                        ImageHeight = new GridLength(0.74, GridUnitType.Star),
                        ImageMargins = new CellMarginsInfo(0, 3, 0, 0)
                    };
                    // The cell shows the value stored with the error instead of the record's
                    // current value.
                    styleInfo.CellValue = errorData.Value;
                }
            }
        }
        /// <summary>
        /// Chooses how far a cell spreads across the row, based on what kind of table cell sits at
        /// that position.
        /// </summary>
        internal override void OnCoveredRangeQuery(GridQueryCoveredRangeEventArgs e)
        {
            if (e.Handled)
                return;
            RowColumnIndex cellIndex = e.CellRowColumnIndex;
            // Cells at negative row or column indexes are left entirely to the base model.
            if (cellIndex.RowIndex <= -1 || cellIndex.ColumnIndex <= -1)
            {
                base.OnCoveredRangeQuery(e);
                return;
            }
            SpreadDataStyleInfo cellStyleInfo = this[cellIndex.RowIndex, cellIndex.ColumnIndex] as SpreadDataStyleInfo;
            SpreadDataTableStyleInfoIdentity cell = cellStyleInfo.CellIdentity;

            // A nested-table cell covers the row from the first content column to the last column,
            // but only while its record is expanded.
            if (cell.TableCellType == SpreadDataTableCellType.NestedTableCell)
            {
                int leftColumn = 0;
                if (this.Table.HasGroups)
                {
                    leftColumn = SpreadDataTableModelHelper.GetNestedTableStartColumn(this);
                }
                else
                {
                    // Example: with the row header and the record plus/minus both shown,
                    // leftColumn is 0 + 1 + 1 = 2.
                    leftColumn = TableProperties.ShowRowHeader ? 1 : 0;
                    if (TableProperties.ShowRecordPlusMinus)
                        leftColumn++;
                }
                SpreadDataRecord record = cellStyleInfo.CellIdentity.RecordEntry;
                if (record != null && record.IsExpanded)
                {
                    e.Range = new CoveredCellInfo(cellIndex.RowIndex, leftColumn, cellIndex.RowIndex, this.ColumnCount - 1) { SpanWholeRow = true };
                    e.Handled = true;
                }
            }
            else if (cell.TableCellType == SpreadDataTableCellType.GroupCaptionCell)
            {
                // Example: a level 2 group with the row header shown gives level 2, and with
                // caption plus/minus shown leftColumn is 3. Without the row header it is 1 and 2.
                int level = TableProperties.ShowRowHeader ? cell.Group.Level : cell.Group.Level - 1;
                int leftColumn = TableProperties.ShowGroupCaptionPlusMinus ? level + 1 : level;
                int rightOffset = this.Table.HasNestedTables ? 1 : 0;
                // Cells left of leftColumn keep their own range, so the indent cells in front of
                // the caption stay separate.
                if (leftColumn <= cellIndex.ColumnIndex)
                {
                    e.Range = new CoveredCellInfo(cellIndex.RowIndex, leftColumn, cellIndex.RowIndex, this.ColumnCount - rightOffset) { SpanWholeRow = true };
                    e.Handled = true;
                }
            }
            else if (cell.SummaryRow != null && (cell.TableCellType == SpreadDataTableCellType.SummaryCoveredCell || cell.TableCellType == SpreadDataTableCellType.GroupCaptionSummaryCoveredCell))
            {
                // The summary cover runs from the queried column to ColumnCount - 1, or
                // ColumnCount - 2 when nested tables are present.
                int rightOffset = this.Table.HasNestedTables ? 2 : 1;
                e.Range = new CoveredCellInfo(cellIndex.RowIndex, cellIndex.ColumnIndex, cellIndex.RowIndex, this.ColumnCount - rightOffset) { SpanWholeRow = true };
                // When the title spans more than one column, the queried column lies within the
                // title columns and columns are frozen, the range restarts after the row header
                // and one column per grouped column of the parent control, and SpanWholeRow is not
                // set.
                if (cell.SummaryRow.TitleColumnCount > 1 && cellIndex.ColumnIndex <= cell.SummaryRow.TitleColumnCount && this.FrozenColumns > 0)
                {
                    int leftColumn = 0;
                    if (TableProperties.ShowRowHeader)
                        leftColumn++;
                    SpreadDataControl control = DependencyObjectExtensions.FindParentElementOfType<SpreadDataControl>(this.Grid);
                    if (control != null)
                        leftColumn += control.GroupedColumns.Count;
                    e.Range = new CoveredCellInfo(cellIndex.RowIndex, leftColumn, cellIndex.RowIndex, this.ColumnCount);
                    Console.WriteLine(e.Range.ToString());
                }
                e.Handled = true;
            }
            else if (cell.TableCellType == SpreadDataTableCellType.SummaryTitleCell || cell.TableCellType == SpreadDataTableCellType.GroupCaptionSummaryTitleCell)
            {
                int titleColumnCount = cell.SummaryRow.TitleColumnCount;
                // Example: a title cell at column 3 with TitleColumnCount 2 covers columns 3
                // through 4.
                e.Range = new CoveredCellInfo(cellIndex.RowIndex, cellIndex.ColumnIndex, cellIndex.RowIndex, cellIndex.ColumnIndex - 1 + titleColumnCount);
                e.Handled = true;
            }
            else if (cell.TableCellType == SpreadDataTableCellType.StackedColumnHeaderCell)
            {
                var column = cell.StackHeaderColumn;
                var row = cell.StackHeaderRow;
                // The start moves right by one when the row header shows, while the end moves left
                // by one when it does not. Both then shift by one for nested tables and by the
                // group indent count.
                int startColumnIndex = SpreadDataTableModelHelper.ResolveScrollColumns(this, row, column, cellIndex.ColumnIndex);
                if (TableProperties.ShowRowHeader)
                    startColumnIndex++;
                int endColumnIndex = SpreadDataTableModelHelper.GetStackedHeaderLastColumn(this, row, column);
                if (!TableProperties.ShowRowHeader)
                    endColumnIndex--;
                if (this.Table.HasNestedTables)
                {
                    startColumnIndex++;
                    endColumnIndex++;
                }
                if (this.Table.HasGroups)
                {
                    int indent = this.Table.GroupModel.GetIndentColumnCount();
                    startColumnIndex += indent;
                    endColumnIndex += indent;
                }
                // Stacked headers clip to their columns instead of spanning the whole row.
                e.Range = new CoveredCellInfo(cellIndex.RowIndex, startColumnIndex, cellIndex.RowIndex, endColumnIndex) { ClipColumns = true };
                e.Handled = true;
            }
            // The base model is still called after a range has been chosen here.
            base.OnCoveredRangeQuery(e);
        }
        internal override void DeleteCells(int columnIndex, int count, GridMoveCellsState state)
        {
            base.DeleteCells(columnIndex, count, state);
            // Outside a source list change, only the grid cells are removed and VisibleColumns is
            // left as is.
            if (!this.IsInSourceListChanged)
                return;
            // BeginUpdate and EndUpdate bracket the column-list changes, and EndUpdate is reached
            // on every path that does not throw.
            this.TableProperties.BeginUpdate();
            // The grid column index is mapped to a VisibleColumns index; a result outside the list
            // skips the removal.
            int visibleIndex = SpreadDataTableModelHelper.ResolveVisibleColumnIndex(this, columnIndex);
            if (visibleIndex > -1 && visibleIndex < this.TableProperties.VisibleColumns.Count)
            {
                if (state is SpreadDataMoveCellsState moveCellsState)
                {
                    SpreadDataCurrentRecordMoveState tableMultiRecordMoveState = moveCellsState.CurrentRecordMoveState;
                    // The column is saved in the move state before it is removed, so InsertCells
                    // can put the same column object back.
                    tableMultiRecordMoveState.Column = this.TableProperties.VisibleColumns[visibleIndex];
                }
                this.TableProperties.VisibleColumns.RemoveAt(visibleIndex);
                base.InvalidateViewsForRange(GridRangeInfo.Col(columnIndex));
            }
            this.TableProperties.EndUpdate();
        }

        internal override void InsertCells(int columnIndex, int count, GridMoveCellsState state)
        {
            base.InsertCells(columnIndex, count, state);
            if (!this.IsInSourceListChanged)
                return;
            this.TableProperties.BeginUpdate();
            // Without a SpreadDataMoveCellsState nothing is inserted, because the column to insert
            // comes only from that state.
            if (state is SpreadDataMoveCellsState moveCellsState)
            {
                SpreadDataCurrentRecordMoveState tableMultiRecordMoveState = moveCellsState.CurrentRecordMoveState;
                int visibleIndex = SpreadDataTableModelHelper.ResolveVisibleColumnIndex(this, columnIndex);
                if (visibleIndex > -1)
                {
                    this.TableProperties.VisibleColumns.Insert(visibleIndex, tableMultiRecordMoveState.Column);
                    base.InvalidateViewsForRange(GridRangeInfo.Col(columnIndex));
                    if (this.Table.HasStackedHeaders)
                    {
                        // Header rows 0 through the stacked header row count are redrawn too,
                        // because stacked header ranges are computed from column positions.
                        var rangeinfo = GridRangeInfo.Rows(0, this.TableProperties.StackedHeaderRows.Count);
                        base.InvalidateViewsForRange(rangeinfo);
                    }
                }
            }
            this.TableProperties.EndUpdate();
        }
        internal void RaiseUnboundCellInfo(GridQueryCellInfoEventArgs e)
        {
            // Does nothing when no handler is subscribed.
            queryUnboundCellInfo?.Invoke(this, e);
        }
        /// <summary>
        /// Infers a column's type by evaluating the column expression against the first item of the
        /// source collection. It returns null when the source is empty, when the view does not
        /// implement IUnboundExpressionFunc, or when the value is null. The expression is compiled
        /// again on every call.
        /// </summary>
        internal Type GetColumnValueType(string columnName)
        {
            IEnumerator enumerator = this.View.SourceCollection.GetEnumerator();
            if (!enumerator.MoveNext())
                return null;
            IUnboundExpressionFunc unboundExpressionFunc = this.View as IUnboundExpressionFunc;
            if (unboundExpressionFunc == null)
                return null;
            System.Linq.Expressions.Expression<Func<string, object, object>> expression = this.CreateColumnExpression(columnName);
            Func<string, object, object> lambdaFunc = expression.Compile();
            object result = lambdaFunc(columnName, enumerator.Current);
            return result == null ? null : result.GetType();
        }
    }
}
