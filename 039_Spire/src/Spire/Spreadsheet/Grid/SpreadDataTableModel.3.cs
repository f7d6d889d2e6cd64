/*
 * Keeps the grid model in step with its bound source collection: it reacts to each add, remove,
 * replace, move or reset notification by updating row layout, caches and repaints.
 * OnSourceListChanged first moves onto the grid's dispatcher thread, then sets
 * IsInSourceListChanged while it works and runs the handling for the notification's action. The
 * field pendingIndex links an Add to a Move that follows it: the Add stores its starting index,
 * and a Move with the same new index is then skipped. A child table model also refreshes the
 * parent's row-height entry for the row that hosts it and asks the parent model to update its
 * views. AddMasterDetailRelation separately registers a master-details relation for any property
 * that holds a collection.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Collections;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Reflection;

using Spire.Windows.Data;
using Spire.Spreadsheet.Scroll;
namespace Spire.Spreadsheet.Grid
{
    internal partial class SpreadDataTableModel : GridModel, ISupportInitialize
    {
        #region OnSourceListChanged
        private void OnSourceListChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            // When called from another thread, the handler calls itself again through
            // Dispatcher.Invoke with the same arguments and returns, so the model changes only on
            // the grid's thread. If Grid is null, no thread switch happens.
            if (this.Grid != null && !this.Grid.CheckAccess())
            {
                this.Grid.Dispatcher.Invoke(new NotifyCollectionChangedEventHandler(OnSourceListChanged), sender, e);
                return;
            }

            // While the model is suspended, notifications are dropped: the flag is not set, and
            // the footer and parent refresh at the end is skipped too.
            if (IsInSuspend)
                return;
            // The flag stays true until the method ends. The only exception is around
            // RefreshColumnWidths in the Reset case.
            IsInSourceListChanged = true;
            switch (e.Action)
            {
                case NotifyCollectionChangedAction.Add:
                    {
                        // pendingIndex is cleared before the insert and set to the new starting
                        // index afterwards, so a Move that reports that same index is not applied
                        // twice.
                        pendingIndex = -1;
                        // With nested tables, the rows are not inserted one by one; the whole
                        // table state is applied again while IsSourceListReset is true.
                        if (Table.HasNestedTables)
                        {
                            IsSourceListReset = true;
                            ApplyTableState(false);
                            IsSourceListReset = false;
                        }
                        else
                        {
                            ListChangedArgs args = new ListChangedArgs();
                            args.NewIndex = e.NewStartingIndex;
                            args.NewItems = e.NewItems;
                            ApplyListChange(args);
                        }
                        RefreshChildRowHeights();
                        pendingIndex = e.NewStartingIndex;
                        // Group expansion is applied again only when no edit is in progress.
                        if (Table.HasGroups && !CurrencyManager.IsEditing)
                            ReapplyGroupExpansion(e.NewItems);
                        InvalidateAddedRows(e.NewItems);
                        break;
                    }
                case NotifyCollectionChangedAction.Remove:
                    {
                        pendingIndex = -1;
                        ListChangedArgs args = new ListChangedArgs();
                        args.OldIndex = e.OldStartingIndex;
                        args.OldItems = e.OldItems;
                        RemoveOldItems(args);
                        // With groups, the removed items go through InvalidateAddedRows, which
                        // repaints rows only when alternating row colors are in use.
                        if (Table.HasGroups)
                        {
                            InvalidateAddedRows(e.OldItems);
                        }
                        else if ((Table.HasFilters && TableProperties.RowBackground != null) || TableProperties.AlternatingRowBackground != null)
                        {
                            // Every visible line at or after the removed position is repainted,
                            // because the rows after it move up. The loop stops before the last
                            // FooterRows + 1 entries: with 10 visible lines and 2 footer rows, i
                            // runs from 0 to 6.
                            VisibleLinesCollection visibleLines = this.Grid.ScrollRows.c();
                            for (int i = 0; i < visibleLines.Count - FooterRows - 1; i++)
                            {
                                if (visibleLines[i].LineIndex >= e.OldStartingIndex)
                                {
                                    InvalidateViewsForRange(GridRangeInfo.d(visibleLines[i].LineIndex));
                                }
                            }
                        }
                        RefreshChildRowHeights();
                        break;
                    }
                case NotifyCollectionChangedAction.Replace:
                    {
                        // This step runs only when edits are not committed on each property change
                        // and the current cell is in edit mode. The current cell is called only
                        // when its row is at or past the row the helper returns, and then Data is
                        // called.
                        if (CurrencyManager.UpdateMode != UpdateMode.PropertyChanged && this.Grid.CurrentCell.IsEditing)
                        {
                            if (this.Grid.CurrentCell.RowIndex >= SpreadDataTableModelHelper.f(this))
                                this.Grid.CurrentCell.ai();
                            Data.c();
                        }
                        // The replaced row is repainted on its own only when optimizations are
                        // turned off.
                        if (!TableProperties.EnableOptimizations)
                        {
                            Console.WriteLine("Source_changed" + e.NewStartingIndex);
                            InvalidateViewsForRange(GridRangeInfo.d(SpreadDataTableModelHelper.d(this, e.NewStartingIndex)));
                            if (CurrencyManager.IsInEndEdit)
                                Data.c();
                        }
                        break;
                    }
                case NotifyCollectionChangedAction.Move:
                    {
                        // Example: an Add at index 5 sets pendingIndex to 5, so a Move with
                        // NewStartingIndex 5 is ignored, while a Move to 7 is applied. Either way,
                        // pendingIndex is cleared afterwards.
                        if (pendingIndex != e.NewStartingIndex)
                        {
                            ListChangedArgs args = new ListChangedArgs();
                            args.NewIndex = e.NewStartingIndex;
                            args.OldIndex = e.OldStartingIndex;
                            MoveRecord(args);
                        }
                        pendingIndex = -1;
                        break;
                    }
                case NotifyCollectionChangedAction.Reset:
                    {
                        if (CurrencyManager.IsEditing)
                            CurrencyManager.o();
                        // IsSourceListReset stays true from here to the end of this case, while
                        // the table state is rebuilt.
                        IsSourceListReset = true;
                        ApplyTableState(false);

                        if (this.Table.HasGroups)
                        {
                            // Row heights are rebuilt for each bottom-level group. A record's rows
                            // start one past groupStartIndex and step by two, so each record takes
                            // two rows. Example: if the group's row is 10, groupStartIndex is 11,
                            // and the records use rows 12, 14 and 16.
                            if (Table.HasNestedTables)
                            {
                                LineSizeCollection rowHeights = RowHeights as LineSizeCollection;
                                rowHeights.k();

                                foreach (NodeEntry element in View.TopLevelGroup.DisplayElements)
                                {
                                    Group group = element as Group;
                                    // Only bottom-level groups, which hold records directly, are
                                    // processed.
                                    if (group == null || !group.IsBottomLevel)
                                        continue;

                                    int groupStartIndex = SpreadDataTableModelHelper.a(this, group) + 1;
                                    int groupEndIndex = groupStartIndex + group.v();
                                    if (group.IsExpanded)
                                        rowHeights.b(groupStartIndex, groupEndIndex, Table.ah());

                                    int rowIndex = groupStartIndex + 1;
                                    foreach (RecordEntry record in group.Records)
                                    {
                                        if (record.IsExpanded)
                                            rowHeights.a(rowIndex);
                                        rowIndex += 2;
                                    }
                                }
                            }

                            // This is true when any visible column passes HasFilters.
                            bool hasFilteredColumns = TableProperties.VisibleColumns.FirstOrDefault(HasFilters) != null;
                            // If filtered columns exist and btm is not set, the rows from the
                            // helper's first row to RowCount are repainted and their volatile
                            // styles are dropped. Otherwise btm is cleared and all caches are
                            // reset.
                            if (hasFilteredColumns && !TableProperties.btm)
                            {
                                int firstRow = SpreadDataTableModelHelper.f(this);
                                GridRangeInfo range = GridRangeInfo.c(firstRow, RowCount);
                                InvalidateViewsForRange(range);
                                VolatileCellStyles.a(range.r());
                            }
                            else
                            {
                                if (TableProperties.btm)
                                    TableProperties.btm = false;
                                ResetCaches();
                            }

                            // The flag is lowered only for the call to RefreshColumnWidths, so
                            // that call runs as if it were outside a source change. It is then
                            // raised again.
                            IsInSourceListChanged = false;
                            RefreshColumnWidths(true, true);
                            IsInSourceListChanged = true;
                        }
                        else if (!IsInFilter && !CurrencyManager.CurrentCell.IsInDropDownFilterCell)
                        {
                            InvalidateCaches(false);
                        }

                        // Column auto-sizing is run again for the header rows, from 0 to
                        // HeaderRows.
                        ColumnAutoSizer.a(GridRangeInfo.c(0, HeaderRows));
                        VolatileCellStyles.Clear();
                        Data.c();
                        IsSourceListReset = false;
                        break;
                    }
            }

            // The last FooterRows rows are repainted after every action that is handled.
            if (FooterRows > 0)
                InvalidateViewsForRange(GridRangeInfo.c(RowCount - FooterRows, RowCount));

            // A child model asks its parent model to update its views, so the parent shows the
            // nested change.
            if (this is SpreadDataChildTableModel)
            {
                SpreadDataTableModel parentModel = ((SpreadDataChildTableModel)this).ParentTable.Model;
                parentModel.UpdateViews(true);
            }
            IsInSourceListChanged = false;
        }

        #endregion


        #region Methods

        /// <summary>
        /// This runs only for a child model whose parent record exists and is expanded. The row
        /// that hosts the child is the parent record's row plus the matched child-model key plus
        /// one. Rows outside 1 to LineCount - 1 are left alone.
        /// </summary>
        private void RefreshChildRowHeights()
        {
            if (!(this is SpreadDataChildTableModel))
                return;

            ChildModelMatcher matcher = new ChildModelMatcher();
            matcher.b = this;
            matcher.bgl = this as SpreadDataChildTableModel;

            if (matcher.bgl.ParentRecord == null || matcher.bgl.ParentTable == null)
                return;
            if (!matcher.bgl.ParentRecord.IsExpanded)
                return;

            SpreadDataTableModel parentModel = matcher.bgl.ParentTable.Model;
            // The parent record's data is found in the parent view's records, and that position is
            // turned into a grid row index by the helper.
            int parentRowIndex = SpreadDataTableModelHelper.d(parentModel, parentModel.View.Records.sd(matcher.bgl.ParentRecord.Data));

            // SingleOrDefault gives 0 when no key matches, so the offset is then 1. For example,
            // key 2 gives an offset of 3, and only negative keys give 0. It throws if more than
            // one key matches.
            int childIndex = matcher.bgl.ParentRecord.ChildModels.Keys.Where(matcher.a).SingleOrDefault();
            childIndex = childIndex >= 0 ? childIndex + 1 : 0;

            int rowIndex = parentRowIndex + childIndex;
            if (rowIndex <= 0 || rowIndex >= parentModel.RowHeights.LineCount)
                return;

            // The same single row is passed twice, first with true and then with false.
            parentModel.RowHeights.n1(rowIndex, rowIndex, true);
            parentModel.RowHeights.n1(rowIndex, rowIndex, false);
        }

        /// <summary>
        /// For each added record whose parent group is expanded, the group is collapsed and
        /// expanded again. When an added item is a group, every expanded top-level group is passed
        /// to Table.d and then to Table.e.
        /// </summary>
        private void ReapplyGroupExpansion(IList list)
        {
            if (list == null)
                return;

            foreach (object item in list)
            {
                if (item is RecordEntry)
                {
                    Group group = ((RecordEntry)item).Parent as Group;
                    if (group.IsExpanded)
                    {
                        group.IsExpanded = false;
                        group.IsExpanded = true;
                    }
                }
                else if (item is Group)
                {
                    foreach (Group group in View.TopLevelGroup.Groups)
                    {
                        if (group.IsExpanded)
                        {
                            Table.d(group);
                            Table.e(group);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// This does work only when alternating row background or foreground is in use. For each
        /// added or removed record that has a parent group, every visible line at or below that
        /// group's row, apart from the last FooterRows, is repainted.
        /// </summary>
        private void InvalidateAddedRows(IList list)
        {
            if (!Table.HasAlternateRowBackground && !Table.HasAlternateRowForeground)
                return;

            foreach (object item in list)
            {
                RecordEntry record = item as RecordEntry;
                if (record == null)
                    continue;

                Group group = record.Parent as Group;
                if (group == null)
                    continue;

                int groupRowIndex = SpreadDataTableModelHelper.a(this, group);
                VisibleLinesCollection visibleLines = this.Grid.ScrollRows.c();
                for (int i = 0; i < visibleLines.Count - FooterRows; i++)
                {
                    if (visibleLines[i].LineIndex >= groupRowIndex)
                    {
                        InvalidateViewsForRange(GridRangeInfo.d(visibleLines[i].LineIndex));
                    }
                }
            }
        }

        /// <summary>
        /// The row index is turned into an element index with the helper. With groups, it indexes
        /// display elements; otherwise it indexes records. The record's IsExpanded value is then
        /// flipped.
        /// </summary>
        private void ToggleRowExpansion(int rowIndex, int colIndex)
        {
            SpreadDataRecord record;
            if (Table.HasGroups)
            {
                int index = SpreadDataTableModelHelper.n(this, rowIndex);
                record = View.TopLevelGroup.DisplayElements[index] as SpreadDataRecord;
            }
            else
            {
                int index = SpreadDataTableModelHelper.e(this, rowIndex);
                record = View.Records[index] as SpreadDataRecord;
            }

            if (record.IsExpanded)
                record.IsExpanded = false;
            else
                record.IsExpanded = true;
        }

        #endregion


        /// <summary>
        /// A property counts as a collection when its type implements IEnumerable and is not
        /// string; an array counts only when its element type is not primitive. For example, int[]
        /// is not a collection, but object[] and List&lt;int&gt; are. A collection property gets a
        /// master-details relation, which is added to both TableProperties and View.
        /// </summary>
        private void AddMasterDetailRelation(PropertyDescriptor property)
        {
            bool isCollection;
            if (property.PropertyType != typeof(string) && typeof(IEnumerable).IsAssignableFrom(property.PropertyType))
            {
                if (!property.PropertyType.IsArray)
                    isCollection = true;
                else
                    isCollection = !property.PropertyType.GetElementType().IsPrimitive;
            }
            else
            {
                isCollection = false;
            }

            if (isCollection)
            {
                SpreadDataRelation relation =
                    new SpreadDataRelation
                        {RelationalColumn = property.Name, RelationType = RelationType.MasterDetails};
                TableProperties.Relations.Add(relation);
                View.Relations.Add(relation);
            }
        }
    }
}
