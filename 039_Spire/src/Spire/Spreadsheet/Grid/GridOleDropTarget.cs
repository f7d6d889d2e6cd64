/*
 * Acts as the grid's OLE drop target: it picks one of the registered data consumers for the
 * dragged data, outlines the cell block where the data would land, and on drop hands the data to
 * that consumer at a clamped row and column. OnDragOver must run before OnDrop, because it chooses
 * currentConsumer and records the dragged size in dragRowCount and dragColumnCount, which OnDrop,
 * DropAtRowCol and UpdateDropRange all read. UpdateDropRange keeps highlightRect and
 * lastRowIndex/lastColumnIndex in step with what is drawn on screen. A lastRowIndex of 2147483646
 * or more means there is currently no valid drop cell. ResetDropState erases the highlight and
 * clears the shared state when a drag ends without a drop.
 */
using Spire.Spreadsheet.Cells;
using Spire.Spreadsheet.Scroll;
using System;
using System.Collections;
using System.ComponentModel;
using System.Windows;

namespace Spire.Spreadsheet.Grid
{
    internal class GridOleDropTarget : GridSubComponent, IGridOleDragDropEventsTarget
    {
        #region Instance Variables
        /// <summary>
        /// Top-left cell of the highlight now drawn; set to 2147483646 once the highlight is
        /// erased, which OnDrop and UpdateDragEffect treat as "no drop target".
        /// </summary>
        int lastRowIndex;
        int lastColumnIndex;
        /// <summary>
        /// Screen rectangle of the highlight now drawn, or Rect.Empty when nothing is drawn; it is
        /// needed to erase that same rectangle later.
        /// </summary>
        Rect highlightRect;
        /// <summary>
        /// Size of the dragged block, measured in OnDragOver; when both counts are zero nothing can
        /// be dropped, and UpdateDropRange does nothing.
        /// </summary>
        int dragRowCount;
        int dragColumnCount;
        /// <summary>
        /// Effects to report while a drop or a zero-size drag is in progress; UpdateDragEffect
        /// returns this value instead of recomputing whenever it is not None.
        /// </summary>
        DragDropEffects dropEffects;

        /// <summary>
        /// Registered consumers for dropped data.
        /// </summary>
        ArrayList consumers = new ArrayList();

        /// <summary>
        /// Consumer chosen by the last OnDragOver; OnDrop and DropAtRowCol pass the data to it
        /// without checking it again.
        /// </summary>
        ISpreadDataObjectConsumer currentConsumer;

        GridControlBase grid;
        #endregion

        #region Constructors
        public GridOleDropTarget(GridControlBase gridView)
            : base(gridView)
        {
            grid = gridView;
            // The target registers itself with the grid as soon as it is built, so no separate
            // activation call is needed.
            gridView.OleDragDropEventsTarget = this;
        }
        #endregion

        #region Operations
        public void SetDropTargetFlags(GridDragDropFlags flags)
        {
            // The flags are stored in the model options rather than here, so every method reads
            // the current flags each time it runs.
            grid.Model.Options.DragDropDropTargetFlags = flags;
        }
        #endregion

        #region Overrides
        protected override void ActivateDropTarget(bool value)
        {
            // The grid's slot is cleared only if this object holds it, and taken only if it is
            // free, so another registered target is never replaced.
            if (!value && grid.OleDragDropEventsTarget == this)
                grid.OleDragDropEventsTarget = null;
            else if (value && grid.OleDragDropEventsTarget == null)
                grid.OleDragDropEventsTarget = this;
            base.ActivateDropTarget(value);
        }
        #endregion

        #region IGridOleDragDropEventsTarget Members

        /// <summary>
        /// Registers a consumer that can accept dropped data.
        /// </summary>
        /// <param name="consumer"></param>
        public void RegisterConsumer(ISpreadDataObjectConsumer consumer)
        {
            // Adding a consumer twice has no effect, so FindConsumer asks each consumer at most
            // once.
            if (!this.consumers.Contains(consumer))
                this.consumers.Add(consumer);
        }

        public void UnregisterConsumer(ISpreadDataObjectConsumer consumer)
        {
            if (this.consumers.Contains(consumer))
                this.consumers.Remove(consumer);
        }

        /// <summary>
        /// Runs on every drag-over: it measures the data, optionally starts edge scrolling, then
        /// moves the highlight through UpdateDragEffect.
        /// </summary>
        public virtual void OnDragOver(DragEventArgs e)
        {
            dropEffects = DragDropEffects.None;

            // determine drop target area from what is being dragged
            this.currentConsumer = FindConsumer(e.Data);

            // With no accepting consumer, the method returns early and leaves e.Effects as the
            // caller supplied it.
            if (this.currentConsumer == null)
                return;

            int height;
            int width;

            // Determine delayed state
            if (GridModel.InternalGridDragDropData.HasPendingSize)
            {
                // A pending size recorded in InternalGridDragDropData takes priority over asking
                // the consumer to measure the data.
                height = GridModel.InternalGridDragDropData.PendingRowCount;
                width = GridModel.InternalGridDragDropData.PendingColumnCount;
            }
            else
            {
                Size size = this.currentConsumer.GetDataSize(e.Data);
                // Casting truncates any fraction, so a reported height of 2.9 becomes 2 rows.
                height = (int)size.Height;
                width = (int)size.Width;
            }

            this.dragRowCount = height;
            this.dragColumnCount = width;

            if (this.dragRowCount == 0 && this.dragColumnCount == 0)
            {
                // Scroll stays in dropEffects only until the next OnDragOver resets it; in the
                // meantime UpdateDragEffect would report Scroll.
                dropEffects = DragDropEffects.Scroll;
                e.Effects = DragDropEffects.None;
                this.currentConsumer = null;
                return;
            }

            // Check autoscroll option
            if ((grid.Model.Options.DragDropDropTargetFlags & GridDragDropFlags.EdgeScroll) != 0)
            {
                // Edge scrolling covers the body region on both axes until OnDrop or
                // ResetDropState sets it back to None.
                StartAutoScroll(AutoScrollOrientation.Both);
            }

            UpdateDragEffect(e);
            dropEffects = DragDropEffects.None;
        }

        /// <summary>
        /// Set's AutoScrollBounds to Body, Body and turns on AutoScrolling.
        /// </summary>
        /// <param name="autoscrollOrientation"></param>
        [EditorBrowsable(EditorBrowsableState.Never)]
        protected void StartAutoScroll(AutoScrollOrientation autoscrollOrientation)
        {
            // The scroll bounds are the body region on both axes, so dragging near the edge of the
            // header area does not scroll.
            this.Grid.AutoScroller.AutoScrollBounds = ((ScrollAxisControl)this.Grid).GetRegionRect(ScrollAxisRegion.Body,
                ScrollAxisRegion.Body);
            this.Grid.AutoScroller.AutoScrolling = autoscrollOrientation;
        }

        /// <summary>
        /// Asks every registered consumer in turn; the last one that accepts the data wins.
        /// </summary>
        /// <param name="dataObject"></param>
        /// <returns></returns>
        [EditorBrowsable(EditorBrowsableState.Never)]
        protected virtual ISpreadDataObjectConsumer FindConsumer(IDataObject dataObject)
        {
            ISpreadDataObjectConsumer result = null;

            // The winner so far is passed to each CanConsume, so a later consumer can decide
            // whether to take over; with an empty list the result is null.
            for (int i = 0; i < this.consumers.Count; i++)
            {
                ISpreadDataObjectConsumer c = this.consumers[i] as ISpreadDataObjectConsumer;
                bool checkSucceeded = c.CanConsume(dataObject, result);
                if (checkSucceeded)
                    result = c;
            }

            return result;
        }

        /// <summary>
        /// Computes the final drop cell and either hands the data straight to the consumer
        /// (external source) or performs a move or copy within this grid.
        /// </summary>
        public virtual void OnDrop(DragEventArgs e)
        {
            dropEffects = DragDropEffects.None;

            // Refuses the drop if nothing was measured or the last highlight found no valid cell
            // (index at the 2147483646 sentinel or above).
            if ((this.dragRowCount == 0 && this.dragColumnCount == 0) || this.lastRowIndex >= 2147483646)
            {
                e.Effects = DragDropEffects.None;
                return;
            }

            if ((grid.Model.Options.DragDropDropTargetFlags & GridDragDropFlags.EdgeScroll) != 0)
                grid.AutoScroller.AutoScrolling = AutoScrollOrientation.None;

            Point point = e.GetPosition(grid);
            // Only erases the highlight; clearing edge scrolling and the highlight first keeps the
            // screen clean before the data changes.
            UpdateDropRange(point, true, false);

            if (e.Effects == DragDropEffects.None)
                return;

            DragDropEffects allowedEffects = e.Effects;

            // translate mouse position to RowColIndex
            RowColumnIndex dropRowCol = ((ScrollAxisControl)this.grid).PointToRowColumnIndex(e.GetPosition(this.grid));
            int rowIndex = dropRowCol.RowIndex;
            int colIndex = dropRowCol.ColumnIndex;

            int minRowIndex;
            int minColIndex;

            // When the RowHeader flag is set, the drop row is kept at or below the header row
            // count, and likewise for columns below.
            if ((grid.Model.Options.DragDropDropTargetFlags & GridDragDropFlags.RowHeader) == 0)
                minRowIndex = 0;
            else
                minRowIndex = grid.GetHeaderRowCount();

            if ((grid.Model.Options.DragDropDropTargetFlags & GridDragDropFlags.ColHeader) == 0)
                minColIndex = 0;
            else
                minColIndex = grid.GetHeaderColumnCount();

            if (grid.Model.DragDropData.IsSourceGrid)
            {
                // Translate mouse position
                rowIndex = Math.Max(rowIndex, grid.Model.DragDropData.RowOffset) - grid.Model.DragDropData.RowOffset;
                colIndex = Math.Max(colIndex, grid.Model.DragDropData.ColumnOffset) - grid.Model.DragDropData.ColumnOffset;
                rowIndex = Math.Min(grid.Model.DragDropData.RowLimit, rowIndex);
                colIndex = Math.Min(grid.Model.DragDropData.ColumnLimit, colIndex);
            }

            rowIndex = Math.Max(rowIndex, minRowIndex);
            colIndex = Math.Max(colIndex, minColIndex);

            // Unless NoAppendRows is set, the block must fit: with RowCount 100 and 5 dragged rows
            // the top row is capped at 96.
            if ((grid.Model.Options.DragDropDropTargetFlags & GridDragDropFlags.NoAppendRows) == 0)
                rowIndex = Math.Min(rowIndex, grid.Model.RowCount - this.dragRowCount + 1);

            if ((grid.Model.Options.DragDropDropTargetFlags & GridDragDropFlags.NoAppendCols) == 0)
                colIndex = Math.Min(colIndex, grid.Model.ColumnCount - this.dragColumnCount + 1);

            if (!grid.Model.DragDropData.IsSourceGrid)
            {
                // During an external drop dropEffects holds the allowed effects, so a call to
                // UpdateDragEffect made while ConsumeData runs reports them; the event and
                // selection handling of DropAtRowCol are skipped.
                dropEffects = allowedEffects;
                this.currentConsumer.ConsumeData(e.Data, rowIndex, colIndex);
                dropEffects = DragDropEffects.None;
            }
            else
            {
                // Dropping onto the source position does nothing.
                if (grid.Model.DragDropData.SourceRowIndex == rowIndex
                    && grid.Model.DragDropData.SourceColumnIndex == colIndex)
                {
                    e.Effects = DragDropEffects.None;
                    return;
                }

                dropEffects = allowedEffects;

                // A single-range direct move that is not a cell-edit drag goes straight to
                // DropAtRowCol without clearing the source cells here.
                if (grid.Model.DragDropData.CanMoveDirectly
                    && !grid.Model.DragDropData.IsCellEditDrag
                    && grid.Model.DragDropData.RangeList.Count == 1)
                {
                    DropAtRowCol(e.Data, rowIndex, colIndex);
                }
                else
                {
                    bool accepted = true;

                    if (grid.Model.DragDropData.IsCellEditDrag)
                    {
                        // A drag started from the cell editor first ends editing on the current
                        // cell.
                        grid.CurrentCell.Deactivate();
                        accepted = true;
                    }
                    else if ((grid.Model.Options.DragDropDropTargetFlags & GridDragDropFlags.Move) != 0)
                    {
                        // For a move, the source ranges are cleared before the drop, including
                        // styles only when the data carries SpreadCellData and the Styles consumer
                        // option is on; a failed clear stops the drop.
                        if (e.Data.GetDataPresent(typeof(SpreadCellData))
                            && (grid.Model.Options.DataObjectConsumerOptions & SpreadDataObjectConsumerOptions.Styles) != 0)
                            accepted = grid.Model.ClearCells(grid.Model.DragDropData.RangeList, true);
                        else
                            accepted = grid.Model.ClearCells(grid.Model.DragDropData.RangeList, false);
                    }

                    if (accepted)
                        DropAtRowCol(e.Data, rowIndex, colIndex);
                }

                dropEffects = DragDropEffects.None;
                // For a drop within the source grid, e.Effects ends as None; any clearing of the
                // source cells for a move has already happened above.
                allowedEffects = DragDropEffects.None;
            }

            // The counts are reset so a later OnDrop without a fresh OnDragOver is rejected at the
            // first check.
            this.dragRowCount = 0;
            this.dragColumnCount = 0;
            e.Effects = allowedEffects;
            dropEffects = DragDropEffects.None;
        }

        public virtual void ResetDropState(EventArgs e)
        {
            if ((grid.Model.Options.DragDropDropTargetFlags & GridDragDropFlags.EdgeScroll) != 0)
                grid.AutoScroller.AutoScrolling = AutoScrollOrientation.None;

            // The point does not matter here: with drawing off, UpdateDropRange only erases the
            // stored highlight.
            UpdateDropRange(new Point(), true, false);
            dropEffects = DragDropEffects.None;
            this.dragRowCount = 0;
            this.dragColumnCount = 0;
            this.currentConsumer = null;
        }

        public virtual void UpdateDragEffect(DragEventArgs e)
        {
            // A non-None dropEffects means a drop or zero-size state is in progress, so the stored
            // effects are passed on without touching the highlight.
            if (dropEffects != DragDropEffects.None)
            {
                e.Effects = dropEffects;
                return;
            }

            Point point = e.GetPosition(grid);
            point = new Point(point.X, e.GetPosition(grid).Y);
            UpdateDropRange(point, true, true);

            // A sentinel lastRowIndex means UpdateDropRange found no valid cell under the pointer,
            // so the drag is shown as not droppable.
            if (this.lastRowIndex >= 2147483646 && e.Effects != DragDropEffects.None)
                e.Effects = DragDropEffects.None;
        }

        /// <summary>
        /// Raises OleDropAtRowCol first; if a handler marks it handled, that handler's Result is
        /// returned and the consumer is never called.
        /// </summary>
        [EditorBrowsable(EditorBrowsableState.Never)]
        protected virtual bool DropAtRowCol(IDataObject data, int rowIndex, int colIndex)
        {
            bool result;

            // Fire DropAtRowCol event.
            var ev = new GridOleDropAtRowColEventArgs(data, rowIndex, colIndex, false);
            grid.Model.RaiseOleDropAtRowCol(ev);
            if (ev.IsHandled())
            {
                return ev.Result;
            }

            try
            {
                result = this.currentConsumer.ConsumeData(data, rowIndex, colIndex);

                if (result)
                {
                    // Set CurrentCell to the dragged data. Without this the 
                    // CurrentCell stays at its previous location.
                    grid.CurrentCell.MoveTo(rowIndex, colIndex);

                    // Only multi-cell drops change the selection; the block is clipped to RowCount
                    // and ColumnCount.
                    if (this.dragRowCount > 1 || this.dragColumnCount > 1)
                    {
                        int bottom = Math.Min(rowIndex + this.dragRowCount - 1, grid.Model.RowCount);
                        int right = Math.Min(colIndex + this.dragColumnCount - 1, grid.Model.ColumnCount);
                        var range = GridRangeInfo.Cells(rowIndex, colIndex, bottom, right);

                        // Determine drop range from what is dragged
                        if (grid.Model.DragDropData.IsSourceGrid)
                        {
                            // For a drag from this grid, the drag data's row and column limits
                            // decide whether the selection becomes whole columns, whole rows or
                            // another range instead of the cell block.
                            if (grid.Model.DragDropData.ColumnLimit >= 2147483646)
                            {
                                if (grid.Model.DragDropData.RowLimit != 2147483646)
                                    range = GridRangeInfo.Cols(colIndex, right);
                            }
                            else if (grid.Model.DragDropData.RowLimit >= 2147483646)
                            {
                                range = GridRangeInfo.Rows(rowIndex, bottom);
                            }
                            else
                            {
                                range = GridRangeInfo.Table();
                            }
                        }

                        // make range dropped into the only selected range. We can
                        // never have multiselection during a Drag'n'Drop
                        grid.Model.Selections.Clear();
                        grid.Model.Selections.Add(range);
                    }

                    grid.Model.RaiseOleDropped(ev);
                }
            }
            catch (Exception x)
            {
                FileTraceHelper.WriteExceptionTrace(x);
                // The exception filter decides whether to rethrow; otherwise the message is shown
                // and the drop reports false.
                if (!ExceptionFilter.ProcessThrowOrMessageBoxWpf(this, x))
                    throw;

                MessageBox.Show(x.Message);
                result = false;
            }

            return result;
        }

        /// <summary>
        /// Erases, moves or forgets the drop highlight: (true, true) moves it to the cell under
        /// point, (true, false) only erases it, and (false, false) forgets the stored rectangle
        /// without erasing.
        /// </summary>
        [EditorBrowsable(EditorBrowsableState.Never)]
        protected virtual void UpdateDropRange(Point point, bool clearHighlight, bool drawHighlight)
        {
            if ((object)grid == null)
                return;

            if (this.dragRowCount == 0 && this.dragColumnCount == 0)
                return;

            Rect oldRect = this.highlightRect;

            if (!clearHighlight && !drawHighlight && !oldRect.IsEmpty)
                this.highlightRect = oldRect = Rect.Empty;

            if (clearHighlight && !drawHighlight && oldRect.IsEmpty)
                return;

            // translate mouse position to RowColIndex
            RowColumnIndex cell = ((ScrollAxisControl)grid).PointToRowColumnIndex(point);
            // A zero column count forces the row index to 0, and a zero row count forces the
            // column index to 0.
            int rowIndex = this.dragColumnCount > 0 ? cell.RowIndex : 0;
            int colIndex = this.dragRowCount > 0 ? cell.ColumnIndex : 0;

            // A MaxValue index, or one past the last row or column while appending is allowed,
            // marks the pointer as off the grid; nothing is drawn and the erase step stores the
            // sentinel.
            if (rowIndex == int.MaxValue
                || (rowIndex > grid.Model.RowCount
                    && (grid.Model.Options.DragDropDropTargetFlags & GridDragDropFlags.NoAppendRows) == 0)
                || colIndex == int.MaxValue
                || (colIndex > grid.Model.ColumnCount
                    && (grid.Model.Options.DragDropDropTargetFlags & GridDragDropFlags.NoAppendCols) == 0))
            {
                rowIndex = colIndex = int.MaxValue;
                drawHighlight = false;
            }
            else
            {
                int minRowIndex;
                int minColIndex;

                if ((grid.Model.Options.DragDropDropTargetFlags & GridDragDropFlags.RowHeader) == 0)
                    minRowIndex = 0;
                else
                    minRowIndex = grid.GetHeaderRowCount();

                if ((grid.Model.Options.DragDropDropTargetFlags & GridDragDropFlags.ColHeader) == 0)
                    minColIndex = 0;
                else
                    minColIndex = grid.GetHeaderColumnCount();

                if (grid.Model.DragDropData.IsSourceGrid)
                {
                    rowIndex = Math.Max(rowIndex, grid.Model.DragDropData.RowOffset) - grid.Model.DragDropData.RowOffset;
                    colIndex = Math.Max(colIndex, grid.Model.DragDropData.ColumnOffset) - grid.Model.DragDropData.ColumnOffset;
                    rowIndex = Math.Min(grid.Model.DragDropData.RowLimit, rowIndex);
                    colIndex = Math.Min(grid.Model.DragDropData.ColumnLimit, colIndex);
                }

                rowIndex = Math.Max(rowIndex, minRowIndex);
                colIndex = Math.Max(colIndex, minColIndex);

                if ((grid.Model.Options.DragDropDropTargetFlags & GridDragDropFlags.NoAppendRows) == 0)
                    rowIndex = Math.Min(rowIndex, grid.Model.RowCount - this.dragRowCount + 1);

                if ((grid.Model.Options.DragDropDropTargetFlags & GridDragDropFlags.NoAppendCols) == 0)
                    colIndex = Math.Min(colIndex, grid.Model.ColumnCount - this.dragColumnCount + 1);
            }

            // Nothing is redrawn when the target cell is unchanged and its highlight is already on
            // screen.
            if (clearHighlight && drawHighlight
                && rowIndex == this.lastRowIndex && colIndex == this.lastColumnIndex
                && !oldRect.IsEmpty)
                return;

            clearHighlight &= !oldRect.IsEmpty;
            // Drawing is needed only when the target cell changed or nothing is drawn yet;
            // clearing only when something is drawn.
            drawHighlight &= rowIndex != this.lastRowIndex || colIndex != this.lastColumnIndex || oldRect.IsEmpty;

            if (!clearHighlight && !drawHighlight)
                return;

            if (clearHighlight)
            {
                // Unhighlight last drop target
                if (!oldRect.IsEmpty)
                    grid.DrawDropHighlight(oldRect);
                this.highlightRect = Rect.Empty;
                this.lastRowIndex = 2147483646;
                this.lastColumnIndex = 2147483646;
            }

            if (drawHighlight)
            {
                // Max(count, 1) makes a zero count still cover one row; for example, row 96 with 5
                // rows gives bottom 100, capped at RowCount + 1.
                int bottom = Math.Min(grid.Model.RowCount + 1, rowIndex + Math.Max(this.dragRowCount, 1) - 1);
                int right = Math.Min(grid.Model.ColumnCount + 1, colIndex + Math.Max(this.dragColumnCount, 1) - 1);
                GridRangeInfo range = GridRangeInfo.Cells(rowIndex, colIndex, bottom, right);
                Rect rect = grid.RangeToRect(range);
                grid.DrawDropHighlight(rect);
                this.highlightRect = rect;
                this.lastRowIndex = rowIndex;
                this.lastColumnIndex = colIndex;
            }
        }

        #endregion
    }
};
