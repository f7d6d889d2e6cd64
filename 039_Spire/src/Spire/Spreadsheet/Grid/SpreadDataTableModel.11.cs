/*
 * Connects a spreadsheet grid model to its data table's columns in two ways. The first turns a
 * column name into a value-getter delegate, cached on the column or on the model, and optionally
 * wraps that delegate in an expression tree for LINQ-style queries. The second keeps the grid's
 * column count and widths in step with the table's visible columns, row header, group indent
 * columns and nested-table columns. RefreshColumnWidths is the main layout pass: it sets counts
 * and widths, then recalculates auto widths and raises the column-refreshed event.
 * MatchesExpectedColumnCount repeats the same counting rules so callers can tell whether that pass
 * is needed.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using System.Linq.Expressions;
using Expression = System.Linq.Expressions.Expression;
using System.Threading;
using System.Windows;
using System.Windows.Controls;
using Spire.Spreadsheet.Cells;
using Spire.Spreadsheet.Scroll;
using Spire.Linq;

namespace Spire.Spreadsheet.Grid
{
	internal partial class SpreadDataTableModel : GridModel, ISupportInitialize
	{
        /// <summary>
        /// Returns null when no visible column matches the name or the matching column has no
        /// ValueConverter. Otherwise the first caller's converter.GetValue is stored on the column,
        /// and later calls return that stored getter rather than their own new converter's.
        /// </summary>
        internal Func<string, object, object> LookupVisibleColumnGetter(string column)
        {
            Func<string, object, object> valueGetter = null;
            var converter = new ColumnValueConverter();
            converter.columnName = column;
            // The match test is the converter's own Matches method, so the column it finds is the
            // one this converter instance is bound to.
            converter.column = TableProperties.VisibleColumns.Where(converter.Matches).FirstOrDefault();

            if (converter.column == null)
                return null;

            if (converter.column.ValueConverter == null)
                return null;

            if (converter.column.ValueGetter == null)
            {
                valueGetter = converter.GetValue;
                converter.column.ValueGetter = valueGetter;
            }

            return converter.column.ValueGetter;
        }

        /// <summary>
        /// Wraps the getter in a lambda that reads the holder's field when invoked, not when built,
        /// so the tree holds a reference to the holder object instead of embedding the delegate
        /// itself.
        /// </summary>
        internal Expression<Func<string, object, object>> BuildVisibleColumnExpression(string column)
        {
            var holder = new ColumnValueGetterHolder();
            holder.a = LookupVisibleColumnGetter(column);

            if (holder.a != null)
            {
                var param0 = Expression.Parameter(typeof(string));
                var param1 = Expression.Parameter(typeof(object));

                // Reflection looks the field up by the name "a", so renaming that field on
                // ColumnValueGetterHolder makes GetField return null and the expression build
                // fails.
                var ex = Expression.Invoke(Expression.Field(Expression.Constant(holder), typeof(ColumnValueGetterHolder).GetField("a")), param0, param1);
                return Expression.Lambda<Func<string, object, object>>(ex, param0, param1);
            }
            else
                return null;
        }

        /// <summary>
        /// Unlike the visible-column lookup, the evaluator is assigned only when the table reports
        /// unbound columns. If it does not and none was set earlier, the returned Evaluator is null
        /// even though the column exists.
        /// </summary>
        internal Func<string, object, object> LookupUnboundColumnGetter(string column)
        {
            Func<string, object, object> valueGetter = null;
            var lookup = new UnboundColumnLookup();
            lookup.columnName = column;
            lookup.model = this;

            // Only SpreadDataUnboundVisibleColumn instances are searched, and the first match wins
            // if several columns satisfy the lookup.
            var unboundColumn = TableProperties.VisibleColumns.OfType<SpreadDataUnboundVisibleColumn>().FirstOrDefault(lookup.Matches);
            if (unboundColumn == null)
                return null;

            if (Table.HasUnboundColumns && unboundColumn.Evaluator == null)
            {
                valueGetter = GetTableValue;
                unboundColumn.Evaluator = valueGetter;
            }

            return unboundColumn.Evaluator;
        }

        /// <summary>
        /// Routes through the virtual method so a derived model can supply its own unbound-column
        /// expression.
        /// </summary>
        internal Expression<Func<string, object, object>> CreateColumnExpression(string column)
        {
            return CreateUnboundColumnExpression(column);
        }
        protected virtual Expression<Func<string, object, object>> CreateUnboundColumnExpression(string column)
        {
            // Same holder-and-field pattern as BuildVisibleColumnExpression, keyed to
            // UnboundColumnExpression's field "a".
            var holder = new UnboundColumnExpression();
            holder.a = LookupUnboundColumnGetter(column);

            if (holder.a != null)
            {
                var param0 = Expression.Parameter(typeof(string));
                var param1 = Expression.Parameter(typeof(object));

                var ex = Expression.Invoke(Expression.Field(Expression.Constant(holder), typeof(UnboundColumnExpression).GetField("a")), param0, param1);
                return Expression.Lambda<Func<string, object, object>>(ex, param0, param1);
            }
            else
                return null;
        }

        internal Expression<Func<string, object, object>> GetVisibleColumnExpression(string column)
        {
            return CreateVisibleColumnExpression(column);
        }

        /// <summary>
        /// Overridable hook behind GetVisibleColumnExpression. It returns null when no visible
        /// column matches.
        /// </summary>
        protected virtual Expression<Func<string, object, object>> CreateVisibleColumnExpression(string column)
        {
            var holder = new ValueGetterHolder();
            holder.a = GetCachedVisibleColumnGetter(column);

            if (holder.a != null)
            {
                var param0 = Expression.Parameter(typeof(string));
                var param1 = Expression.Parameter(typeof(object));

                var ex = Expression.Invoke(Expression.Field(Expression.Constant(holder), typeof(ValueGetterHolder).GetField("a")), param0, param1);
                return Expression.Lambda<Func<string, object, object>>(ex, param0, param1);
            }
            else
                return null;
        }

        /// <summary>
        /// The column lookup only decides between null and a getter. Every matching column receives
        /// the same model-wide valueConverter delegate (GetViewValue), created lazily on the first
        /// successful call.
        /// </summary>
        internal Func<string, object, object> GetCachedVisibleColumnGetter(string column)
        {
            var lookup = new VisibleColumnFallbackLookup();
            lookup.columnName = column;
            lookup.model = this;
            var columnObj = TableProperties.VisibleColumns.OfType<SpreadDataVisibleColumn>().FirstOrDefault(lookup.Matches);

            if (columnObj == null)
                return null;

            if (valueConverter == null)
                valueConverter = GetViewValue;

            return valueConverter;
        }

        /// <summary>
        /// Adds a handler without a lock. It builds the combined delegate from a snapshot and
        /// publishes it only if the field still holds that snapshot, retrying when another thread
        /// changed it in between.
        /// </summary>
        internal void AddQueryUnboundColumnCell(SpreadDataQueryUnboundColumnCellEventHandler value)
        {
            SpreadDataQueryUnboundColumnCellEventHandler obj2 = this.queryUnboundColumnCell;
            SpreadDataQueryUnboundColumnCellEventHandler obj3;
            SpreadDataQueryUnboundColumnCellEventHandler value2;
            do
            {
                obj3 = obj2;
                value2 = (SpreadDataQueryUnboundColumnCellEventHandler)Delegate.Combine(obj3, value);
                obj2 = Interlocked.CompareExchange(ref this.queryUnboundColumnCell, value2, obj3);
            }
            while (obj2 != obj3);
        }

        /// <summary>
        /// Lock-free counterpart of AddQueryUnboundColumnCell. Removing a handler that is not
        /// subscribed leaves the delegate unchanged and ends the loop on the first pass.
        /// </summary>
        internal void RemoveQueryUnboundColumnCell(SpreadDataQueryUnboundColumnCellEventHandler value)
        {
            SpreadDataQueryUnboundColumnCellEventHandler obj2 = this.queryUnboundColumnCell;
            SpreadDataQueryUnboundColumnCellEventHandler obj3;
            SpreadDataQueryUnboundColumnCellEventHandler value2;
            do
            {
                obj3 = obj2;
                value2 = (SpreadDataQueryUnboundColumnCellEventHandler)Delegate.Remove(obj3, value);
                obj2 = Interlocked.CompareExchange(ref this.queryUnboundColumnCell, value2, obj3);
            }
            while (obj2 != obj3);
        }
        /// <summary>
        /// Resolves the record for a row, lets subscribers fill the cell, and falls back to the
        /// table's own column value only when no subscriber marks the event handled.
        /// </summary>
        internal void RaiseQueryUnboundColumnCell(RowColumnIndex cell, SpreadDataStyleInfo style, int recordIndex, SpreadDataUnboundVisibleColumn unboundColumn)
        {
            SpreadDataRecord record = null;
            // A negative or out-of-range index leaves record null. Subscribers still get the
            // event, but the fallback value is skipped.
            if (recordIndex >= 0)
            {
                // Without grouping the index points into the flat record list. With grouping it
                // points into the top-level group's display elements.
                if (!Table.HasGroups)
                {
                    if (recordIndex < View.Records.Count)
                    {
                        record = (SpreadDataRecord)View.Records[recordIndex];
                    }
                }
                else if (recordIndex < View.TopLevelGroup.DisplayElements.Count)
                {
                    record = (SpreadDataRecord)View.TopLevelGroup.DisplayElements[recordIndex];
                }
            }
            SpreadDataQueryUnboundColumnCellEventArgs args = new SpreadDataQueryUnboundColumnCellEventArgs();
            args.Cell = cell;
            args.Style = style;
            args.RecordEntry = record;
            args.RecordIndex = recordIndex;
            args.UnboundColumn = unboundColumn;
            // Copying the delegate to a local keeps a concurrent unsubscribe from nulling it
            // between the check and the call.
            SpreadDataQueryUnboundColumnCellEventHandler handler = this.queryUnboundColumnCell;
            if (handler != null)
            {
                handler(this, args);
            }
            if (!args.IsHandled() && (record != null) && (unboundColumn != null))
            {
                style.CellValue = Table.GetColumnValue(record.Data, unboundColumn);
            }
        }

        /// <summary>
        /// Recomputes the column count RefreshColumnWidths would produce and compares it with
        /// ColumnCount. Example: 5 visible columns, row header, nested tables, grouping with
        /// plus/minus at nesting level 2 gives 6 + 1 + 1 + 2 = 10.
        /// </summary>
        internal bool MatchesExpectedColumnCount()
        {
            int i = 0;

            int num3;
            if (TableProperties.ShowRowHeader)
            {
                num3 = TableProperties.VisibleColumns.Count + 1;
            }
            else
            {
                num3 = TableProperties.VisibleColumns.Count;
            }

            i = num3;

            // Nested tables add one column here and one more below, matching the two separate
            // increments in RefreshColumnWidths.
            if (Table.HasNestedTables)
            {
                i += 1;
            }
            if (Table.HasNestedTables)
            {
                i += 1;
            }
            if (!Table.HasGroups)
            {
                return (ColumnCount == i);
            }
            // Group nesting levels count only when groups exist and the plus/minus caption column
            // is shown.
            if (!TableProperties.ShowGroupCaptionPlusMinus)
            {
                return (ColumnCount == i);
            }

            int num = Table.GroupModel.GetNestingLevel();
            i += num;
            return (ColumnCount == i);
        }

        internal SpreadDataControlColumnSizer ColumnAutoSizer
        {
            get
            {
                // The "as" cast yields null when Sizer is some other sizer type.
                return (Sizer as SpreadDataControlColumnSizer);
            }
        }

        internal override GridColumnAutoSizer CreateColumnAutoSizer()
        {
            return new SpreadDataControlColumnSizer(this);
        }

        /// <summary>
        /// Per-column sizing runs only when refreshCurrentCell is set and the sizer mode is neither
        /// None nor AutoWithLastColumnFill. The base pass always receives false, false, whatever
        /// flags were passed in.
        /// </summary>
        protected override void AutoSizeVisibleColumns(bool invalidateVisual, bool refreshCurrentCell)
        {
            Action<SpreadDataVisibleColumn> forEach = null;
            if (refreshCurrentCell && (Options.ColumnSizer != GridControlLengthUnitType.None) && (Options.ColumnSizer != GridControlLengthUnitType.AutoWithLastColumnFill))
            {
                SpreadDataVisibleColumns visibleColumns2 = TableProperties.VisibleColumns;
                if (forEach == null)
                {
                    forEach = new Action<SpreadDataVisibleColumn>(ApplyColumnSizer);
                }
                visibleColumns2.ForEach(forEach);
            }
            base.AutoSizeVisibleColumns(false, false);
        }

        /// <summary>
        /// Backed by isFilterActive. It is true while RefreshColumnWidths is laying out columns and
        /// is cleared before auto widths are recalculated and the refresh event fires.
        /// </summary>
        public bool IsInColumnRefresh
        {
            get { return isFilterActive; }
            private set { isFilterActive = value; }
        }
        /// <summary>
        /// value1 decides whether ColumnCount is reassigned; value2 decides whether cell state is
        /// cleared first.
        /// </summary>
        internal void RefreshColumnWidths(bool value1, bool value2)
        {
            int count = 0;
            int nestedLevels = 0;
            IsInColumnRefresh = true;

            // With no visible columns, only the row header column (if shown) remains, and the
            // method returns before widths, default columns or the event are handled.
            if (TableProperties.VisibleColumns.Count == 0)
            {
                ClearCellState();
                ColumnCount = TableProperties.ShowRowHeader ? 1 : 0;
                return;
            }

            if (value2)
            {
                ClearCellState();
            }

            if (TableProperties.ShowRowHeader)
            {
                count = TableProperties.VisibleColumns.Count + 1;
            }
            else
            {
                count = TableProperties.VisibleColumns.Count;
            }

            if (Table.HasNestedTables)
            {
                count += 1;
            }

            // Column 0 becomes the row header, so the header-column count gains one.
            if (TableProperties.ShowRowHeader)
            {
                ((IEditableLineSizeHost)ColumnWidths)[0] = TableProperties.RowHeaderWidth;
                HeaderColumns = TableProperties.HeaderColumns + 1;
            }
            else
            {
                HeaderColumns = TableProperties.HeaderColumns;
            }

            if (Table.HasNestedTables)
            {
                count += 1;
            }

            if (Table.HasGroups)
            {
                if (TableProperties.ShowGroupCaptionPlusMinus)
                {
                    nestedLevels = Table.GroupModel.GetNestingLevel();
                }
                count += nestedLevels;
                if (value1)
                {
                    ColumnCount = count;
                }

                if (TableProperties.ShowGroupCaptionPlusMinus)
                {
                    // Indent columns run from the first column after the row header up to
                    // lastIndentColumn inclusive. Example: row header, nesting 2, nested tables
                    // gives columns 1, 2 and 3 at 24.
                    int lastIndentColumn = Table.HasNestedTables ? nestedLevels + 1 : nestedLevels;
                    for (int k = (TableProperties.ShowRowHeader ? 1 : 0); k <= lastIndentColumn; k++)
                    {
                        ((IEditableLineSizeHost)ColumnWidths)[k] = 24.0;
                    }
                }

                for (int col = 0; col < TableProperties.VisibleColumns.Count; col++)
                {
                    SpreadDataVisibleColumn column = TableProperties.VisibleColumns[col];
                    if (!column.IsHidden)
                    {
                        // Data columns sit after all managed header columns. Hidden columns keep
                        // whatever width their slot already had.
                        int num8 = col + SpreadDataTableModelHelper.GetManagedHeaderColumnsCount(this);
                        ((IEditableLineSizeHost)ColumnWidths)[num8] = column.ActualWidth;
                    }
                }
            }
            else
            {
                if (value1)
                {
                    ColumnCount = count;
                }

                for (int i = 0; i < TableProperties.VisibleColumns.Count; i++)
                {
                    SpreadDataVisibleColumn column = TableProperties.VisibleColumns[i];
                    if (!column.IsHidden)
                    {
                        int num6 = i + SpreadDataTableModelHelper.GetManagedHeaderColumnsCount(this);
                        ((IEditableLineSizeHost)ColumnWidths)[num6] = column.ActualWidth;
                    }
                }

                // Without grouping, a nested-table column still takes a 24-wide slot right after
                // the row header.
                if (Table.HasNestedTables)
                {
                    ((IEditableLineSizeHost)ColumnWidths)[TableProperties.ShowRowHeader ? 1 : 0] = 24.0;
                }
            }

            // Uses the current ColumnCount, which is the previous value when value1 was false.
            if (Table.HasNestedTables)
            {
                ((IEditableLineSizeHost)ColumnWidths)[ColumnCount - 1] = 0d;
            }
            // Default columns are populated and the refresh flag is cleared before auto widths are
            // recalculated, so the auto sizer sees the finished layout.
            Table.PopulateDefaultColumns();
            IsInColumnRefresh = false;
            ColumnAutoSizer.RecalculateAutoWidth();
            EventHandler handler = columnRefreshHandler;
            if (handler != null)
            {
                handler(this, EventArgs.Empty);
            }
        }

        /// <summary>
        /// Same compare-and-swap retry as AddQueryUnboundColumnCell, applied to the
        /// column-refreshed handler list.
        /// </summary>
        public void AddColumnRefreshed(EventHandler value)
        {
            EventHandler obj2 = this.columnRefreshHandler;
            EventHandler obj3;
            EventHandler value2;
            do
            {
                obj3 = obj2;
                value2 = (EventHandler)Delegate.Combine(obj3, value);
                obj2 = Interlocked.CompareExchange(ref this.columnRefreshHandler, value2, obj3);
            }
            while (obj2 != obj3);
        }
    }
}
