using System;
using System.Collections;
using System.Collections.Generic;

namespace Spire.Spreadsheet.Grid
{
    /// <summary>
    /// Manages the selected ranges of a grid model.
    /// </summary>
    class GridModelSelections : IEnumerable
    {
        #region Fields

        /// <summary>
        /// The model.
        /// </summary>
        GridModel m_model;
        #endregion

        #region Properties

        /// <summary>
        /// Gets the model.
        /// </summary>
        /// <value>The model.</value>
        public GridModel Model
        {
            get { return m_model; }
        }
        #endregion

        #region Constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="GridModelSelections" /> class.
        /// </summary>
        /// <param name="model">The model.</param>
        public GridModelSelections(GridModel model)
        {
            m_model = model;
        }
        #endregion

        #region Ranges

        /// <summary>
        /// Gets the ranges.
        /// </summary>
        /// <value>The ranges.</value>
        public GridRangeInfoList Ranges
        {
            // This is the model's own list, not a copy. Changes made through it alter the
            // selection directly, without raising events.
            get { return m_model.SelectedRanges; }
        }
        #endregion

        #region TryGetSelectedRanges

        /// <summary>
        /// Gets the selected ranges, optionally falling back to the current cell.
        /// </summary>
        /// <param name="ranges">The ranges.</param>
        /// <param name="forceInsertCurrentCell">if set to <c>true</c> the current cell is added when nothing is selected.</param>
        /// <returns><c>true</c> if successful; otherwise. <c>false</c></returns>
        public bool TryGetSelectedRanges(out GridRangeInfoList ranges, bool forceInsertCurrentCell)
        {
            ranges = new GridRangeInfoList();

            foreach (GridRangeInfo ri in m_model.SelectedRanges)
            {
                // Duplicates in the model list are filtered out, so each range appears only once
                // in the result. The result is a new list, so changing it leaves the model
                // selection untouched.
                if (!ranges.ContainsExactly(ri))
                    ranges.AddIfNotExists(ri);
            }

            // The current cell is used as a fallback only when nothing is selected and the caller
            // asks for it. If the current cell is empty as well, the method returns false.
            if (ranges.Count == 0 && forceInsertCurrentCell)
            {
                GridModelCurrentCellState cci = m_model.CurrentCellState;
                if (!cci.IsEmpty)
                    ranges.AddIfNotExists(GridRangeInfo.Cell(cci.RowIndex, cci.ColumnIndex));
            }

            return ranges.Count > 0;
        }
        #endregion

        #region ContainsCell

        /// <summary>
        /// Determines whether the cell at [row, col] is in ranges.
        /// </summary>
        /// <param name="row">The row.</param>
        /// <param name="col">The col.</param>
        /// <param name="ranges">The ranges.</param>
        /// <returns><c>true</c> if [is cell at [row, col] in ranges]; otherwise, <c>false</c>.</returns>
        public bool ContainsCell(int row, int col, GridRangeInfoList ranges)
        {
            if (ranges == null)
                return false;

            GridRangeInfo cell = GridRangeInfo.Cell(row, col);
            // This matches only a single-cell range for exactly this cell. A cell lying inside a
            // larger selected range is not found.
            return ranges.ContainsExactly(cell);
        }

        #endregion

        #region GetSelectedColumnRanges
        /// <summary>
        /// Gets the selected column ranges.
        /// </summary>
        /// <param name="btRows">if set to <c>true</c> [BT rows].</param>
        /// <param name="currentCell">if set to <c>true</c> [current cell].</param>
        /// <returns>GridRangeInfoList.</returns>
        public GridRangeInfoList GetSelectedColumnRanges(bool btRows, bool currentCell)
        {
            GridRangeInfoList ranges = m_model.SelectedRanges.GetRangesOfType(btRows ? GridRangeInfoType.Cols : GridRangeInfoType.Rows);

            if (ranges.Count == 0 && currentCell)
            {
                GridModelCurrentCellState cci = m_model.CurrentCellState;
                if (!cci.IsEmpty)
                    ranges.AddIfNotExists(GridRangeInfo.Col(cci.ColumnIndex));
            }

            return ranges;
        }
        #endregion

        #region GetSelectedRowRanges
        /// <summary>
        /// Gets the selected row ranges.
        /// </summary>
        /// <param name="btRows">if set to <c>true</c> [BT rows].</param>
        /// <param name="currentCell">if set to <c>true</c> [current cell].</param>
        /// <returns>GridRangeInfoList.</returns>
        public GridRangeInfoList GetSelectedRowRanges(bool btRows, bool currentCell)
        {
            GridRangeInfoList ranges = m_model.SelectedRanges.GetRangesOfType(btRows ? GridRangeInfoType.Rows : GridRangeInfoType.Cols);

            if (ranges.Count == 0 && currentCell)
            {
                GridModelCurrentCellState cci = m_model.CurrentCellState;
                if (!cci.IsEmpty)
                    ranges.AddIfNotExists(GridRangeInfo.Row(cci.RowIndex));
            }

            return ranges;
        }
        #endregion

        #region SelectRange
        /// <summary>
        /// Selects the specified range.
        /// </summary>
        /// <param name="range">The range.</param>
        public void SelectRange(GridRangeInfo range)
        {
            ApplyRangeSelection(range, true);
        }
        /// <summary>
        /// Deselects the specified range.
        /// </summary>
        /// <param name="range">The range.</param>
        public void DeselectRange(GridRangeInfo range)
        {
            ApplyRangeSelection(range, false);
        }
        /// <summary>
        /// Adds or removes the specified range.
        /// </summary>
        /// <param name="range">The range.</param>
        /// <param name="AddOrRemove">if set to <c>true</c> the range is added; otherwise it is removed.</param>
        public void ApplyRangeSelection(GridRangeInfo range, bool AddOrRemove)
        {
            GridRangeInfoList l;
            // The selection is captured before the change so that the changed event can report the
            // previous ranges alongside the new one.
            TryGetSelectedRanges(out l, false);
            // Handlers may cancel the change or replace the range through the ref parameter. From
            // here on, the possibly replaced range is the one that is used.
            if (!OnSelectionChanging(ref range, GridSelectionReason.SelectRange))
                return;
            // The changed event is raised only when the list really changed. Adding an already
            // covered range raises only the changing event.
            if (!AddDistinctRange(range, AddOrRemove))
                return;
            OnSelectionChanged(range, l, GridSelectionReason.SelectRange);
        }
        #endregion

        #region OneOrOther
        /// <summary>
        /// Raises the <see cref="E:SelectionChanged" /> event.
        /// </summary>
        /// <param name="range">The range.</param>
        /// <param name="selectionReason">The selection reason.</param>
        void OnSelectionChanged(
            GridRangeInfo range,
            GridSelectionReason selectionReason)
        {
            GridSelectionChangedEventArgs e =
                new GridSelectionChangedEventArgs(range, null, selectionReason);

            m_model.HandleSelectionChanged(e);
        }
        /// <summary>
        /// Raises the <see cref="E:SelectionChanged" /> event.
        /// </summary>
        /// <param name="range">The range.</param>
        /// <param name="currentCell">The current cell.</param>
        /// <param name="selectionReason">The selection reason.</param>
        void OnSelectionChanged(
            GridRangeInfo range,
            GridRangeInfoList currentCell,
            GridSelectionReason selectionReason)
        {
            GridSelectionChangedEventArgs e =
                new GridSelectionChangedEventArgs(range, currentCell, selectionReason);

            m_model.HandleSelectionChanged(e);
        }
        /// <summary>
        /// Ons the selection changing.
        /// </summary>
        /// <param name="range">The range.</param>
        /// <param name="selectionReason">The selection reason.</param>
        /// <returns>true if OnSelectionChanging</returns>
        bool OnSelectionChanging(
            ref GridRangeInfo range,
            GridSelectionReason selectionReason)
        {
            return OnSelectionChanging(ref range, selectionReason, GridRangeInfo.Empty);
        }
        /// <summary>
        /// Ons the selection changing.
        /// </summary>
        /// <param name="range">The range.</param>
        /// <param name="selectionReason">The selection reason.</param>
        /// <param name="newRange">The new range.</param>
        /// <returns>true if OnSelectionChanging</returns>
        bool OnSelectionChanging(
            ref GridRangeInfo range,
            GridSelectionReason selectionReason,
            GridRangeInfo newRange)
        {
            GridSelectionChangingEventArgs e =
                new GridSelectionChangingEventArgs(range, selectionReason, newRange);

            m_model.HandleSelectionChanging(e);

            // The range is copied back so that a handler can redirect which range the caller
            // applies.
            range = e.Range;

            return !e.Cancel;
        }
        #endregion

        #region AddDistinctRange
        /// <summary>
        /// Adds the distinct range, or removes it from the selected ranges.
        /// </summary>
        /// <param name="range">The range.</param>
        /// <param name="add">if set to <c>true</c> the range is added; otherwise it is removed.</param>
        /// <returns><c>true</c> if the selection was changed; otherwise. <c>false</c></returns>
        bool AddDistinctRange(GridRangeInfo range, bool add)
        {
            GridRangeInfoList rangeList = m_model.SelectedRanges;
            if (add)
            {
                // Adding a range that is already covered by an existing selection changes nothing.
                // In that case false is returned, so no changed event is raised.
                if (rangeList.AnyRangeContains(range))
                    return false;

                rangeList.AddIfNotExists(range);
                return true;
            }

            // Deselecting the whole table empties the selection in one step, with no splitting.
            if (range.IsTable)
            {
                rangeList.Clear();
                return true;
            }

            // Only the ranges that touch the deselected range are collected here, so the splitting
            // loop below works on this separate list while rangeList is being changed.
            GridRangeInfoList l = rangeList.Ranges(range);
            // The deselected range is clamped to the grid. This keeps the intersections and the
            // remaining pieces within rows 1..RowCount and columns 1..ColumnCount.
            range.EnsureBounds(1, 1, m_model.RowCount, m_model.ColumnCount);

            // Remove intersecting ranges and keep the parts outside the range.
            foreach (GridRangeInfo item in l)
            {
                GridRangeInfo rangeInfo = item;
                GridRangeInfo intersection = range.Intersect(rangeInfo);
                // A selected range lying wholly inside the deselected range is dropped without
                // leaving any remainder.
                if (rangeInfo.Equals(intersection))
                {
                    rangeList.Remove(rangeInfo);
                }
                else if (rangeInfo.IsRows && range.IsRows)
                {
                    rangeList.Remove(rangeInfo);
                    intersection = range.Intersect(rangeInfo);

                    if (rangeInfo.Top < intersection.Top)
                        rangeList.AddIfNotExists(GridRangeInfo.Rows(rangeInfo.Top, intersection.Top - 1));

                    if (rangeInfo.Bottom > intersection.Bottom)
                        rangeList.AddIfNotExists(GridRangeInfo.Rows(intersection.Bottom + 1, rangeInfo.Bottom));
                }
                else if (rangeInfo.IsCols && range.IsCols)
                {
                    rangeList.Remove(rangeInfo);
                    intersection = range.Intersect(rangeInfo);

                    if (rangeInfo.Left < intersection.Left)
                        rangeList.AddIfNotExists(GridRangeInfo.Cols(rangeInfo.Left, intersection.Left - 1));

                    if (rangeInfo.Right > intersection.Right)
                        rangeList.AddIfNotExists(GridRangeInfo.Cols(intersection.Right + 1, rangeInfo.Right));
                }
                else
                {
                    // In the mixed case, up to four pieces are added. The top and bottom pieces
                    // span the full width of the old range, and the left and right pieces span its
                    // full height. The pieces can therefore overlap at the corners, and
                    // AddIfNotExists only skips exact duplicates.
                    rangeList.Remove(rangeInfo);
                    rangeInfo.EnsureBounds(1, 1, m_model.RowCount, m_model.ColumnCount);

                    if (rangeInfo.Top < intersection.Top)
                    {
                        // A row range keeps its row type for the strip above the overlap. Any
                        // other range becomes a cell block cut off just above the overlap.
                        if (rangeInfo.IsRows)
                            rangeList.AddIfNotExists(GridRangeInfo.Rows(rangeInfo.Top, intersection.Top - 1));
                        else
                            rangeList.AddIfNotExists(GridRangeInfo.Cells(rangeInfo.Top, rangeInfo.Left, intersection.Top - 1, rangeInfo.Right));
                    }

                    if (rangeInfo.Bottom > intersection.Bottom)
                    {
                        if (rangeInfo.IsRows)
                            rangeList.AddIfNotExists(GridRangeInfo.Rows(intersection.Bottom + 1, rangeInfo.Bottom));
                        else
                            rangeList.AddIfNotExists(GridRangeInfo.Cells(intersection.Bottom + 1, rangeInfo.Left, rangeInfo.Bottom, rangeInfo.Right));
                    }

                    if (rangeInfo.Left < intersection.Left)
                    {
                        // A column range keeps its column type for the strip left of the overlap.
                        // Any other range becomes a cell block cut off just left of the overlap.
                        if (rangeInfo.IsCols)
                            rangeList.AddIfNotExists(GridRangeInfo.Cols(rangeInfo.Left, intersection.Left - 1));
                        else
                            rangeList.AddIfNotExists(GridRangeInfo.Cells(rangeInfo.Top, rangeInfo.Left, rangeInfo.Bottom, intersection.Left - 1));
                    }

                    if (rangeInfo.Right > intersection.Right)
                    {
                        if (rangeInfo.IsCols)
                            rangeList.AddIfNotExists(GridRangeInfo.Cols(intersection.Right + 1, rangeInfo.Right));
                        else
                            rangeList.AddIfNotExists(GridRangeInfo.Cells(rangeInfo.Top, intersection.Right + 1, rangeInfo.Bottom, rangeInfo.Right));
                    }
                }
            }

            return true;
        }
        #endregion

        #region Clear
        /// <summary>
        /// Clears the selection and raises the selection events.
        /// </summary>
        public void ResetSelection()
        {
            ClearSelections(true);
        }
        /// <summary>
        /// Clears the selection.
        /// </summary>
        /// <param name="update">if set to <c>true</c> [update].</param>
        public void ClearSelections(bool update)
        {
            GridRangeInfoList rangeList = m_model.SelectedRanges;

            GridRangeInfo range = GridRangeInfo.Empty;
            // When update is false, the clear happens silently and cannot be cancelled. When
            // update is true, a cancelled changing event leaves the selection untouched.
            if (update && !OnSelectionChanging(ref range, GridSelectionReason.Clear))
                return;

            rangeList.Clear();

            if (update)
                OnSelectionChanged(GridRangeInfo.Empty, GridSelectionReason.Clear);
        }
        #endregion

        #region Replace
        /// <summary>
        /// Replaces the specified old.
        /// </summary>
        /// <param name="oldCell">The old.</param>
        /// <param name="newCell">The new.</param>
        public void SetSelectionRange(GridRangeInfo oldCell, GridRangeInfo newCell)
        {
            ReplaceRangeSelection(oldCell, newCell, false);
        }
        /// <summary>
        /// Replaces the specified old.
        /// </summary>
        /// <param name="oldCell">The old.</param>
        /// <param name="newCell">The new.</param>
        /// <param name="update">if set to <c>true</c> [update].</param>
        public void ReplaceRangeSelection(GridRangeInfo oldCell, GridRangeInfo newCell, bool update)
        {
            GridRangeInfoList rangeList = m_model.SelectedRanges;

            // Passing two empty ranges is the way to clear the whole selection through this
            // method.
            if (oldCell.IsEmpty && newCell.IsEmpty)
            {
                ClearSelections(update);
                return;
            }

            // The changing event may cancel the replacement or alter newCell before the old range
            // is removed. Nothing is removed if it is cancelled.
            if (update && !OnSelectionChanging(ref newCell, GridSelectionReason.SelectRange))
                return;

            // Remove oldCell
            int index = rangeList.IndexOf(oldCell);
            if (index != -1)
            {
                rangeList.RemoveAt(index);
            }

            // Add newCell to list
            if (!newCell.IsEmpty)
                rangeList.AddIfNotExists(newCell);

            if (update)
                OnSelectionChanged(newCell, GridSelectionReason.SelectRange);
        }
        #endregion

        #region IList Members
        /// <summary>
        /// Returns an enumerator that iterates through a collection.
        /// </summary>
        /// <returns>An <see cref="T:System.Collections.IEnumerator" /> object that can be used to iterate through the collection.</returns>
        public IEnumerator GetEnumerator()
        {
            return Ranges.GetEnumerator();
        }
        #endregion

        #region ICollection Members
        /// <summary>
        /// Copies to.
        /// </summary>
        /// <param name="array">The array.</param>
        /// <param name="index">The index.</param>
        public void CopyTo(System.Array array, int index)
        {
            Ranges.CopyTo(array, index);
        }
        /// <summary>
        /// Gets the count.
        /// </summary>
        /// <value>The count.</value>
        public int Count
        {
            get { return Ranges.Count; }
        }
        /// <summary>
        /// Gets the sync root.
        /// </summary>
        /// <value>The sync root.</value>
        public object SyncRoot
        {
            // No synchronization object is provided, so callers cannot lock on SyncRoot.
            get { return null; }
        }
        /// <summary>
        /// Gets a value indicating whether this instance is synchronized.
        /// </summary>
        /// <value><c>true</c> if this instance is synchronized; otherwise, <c>false</c>.</value>
        public bool IsSynchronized
        {
            get { return false; }
        }
        #endregion

        #region InsertRows
        /// <summary>
        /// Shifts the selected ranges for inserted rows.
        /// </summary>
        /// <param name="index">The index.</param>
        /// <param name="count">The count.</param>
        /// <param name="cutCells">The cut cells.</param>
        public void InsertRows(int index, int count, GridRangeInfoList cutCells)
        {
            for (int i = 0; i < Ranges.Count; ++i)
            {
                GridRangeInfo range = Ranges[i];

                // Only ranges starting at or below the insertion row move down by count rows. A
                // range that starts above the insertion row but reaches past it is left as it is,
                // not stretched.
                if (!range.IsEmpty && range.Top >= index)
                {
                    range = range.Offset(count, 0);
                    Ranges[i] = range;
                }
            }

            // Cut ranges are stored relative to the removal index, as in RemoveRows, so they are
            // shifted back by index to restore their absolute rows.
            if (cutCells != null)
            {
                foreach (GridRangeInfo cut in cutCells)
                    Ranges.AddIfNotExists(cut.Offset(index, 0));
            }
        }
        #endregion

        #region RemoveRows
        /// <summary>
        /// Shifts or drops the selected ranges for removed rows.
        /// </summary>
        /// <param name="index">The index.</param>
        /// <param name="count">The count.</param>
        /// <param name="cutCells">The cut cells.</param>
        public void RemoveRows(int index, int count, GridRangeInfoList cutCells)
        {
            GridRangeInfo range = Model.SelectedCells;
            // The row adjustment runs only if the changing event is not cancelled. A cancelled
            // event leaves ranges that point at rows which no longer exist.
            if (OnSelectionChanging(ref range, GridSelectionReason.Clear))
            {
                for (int i = 0; i < Ranges.Count; i++)
                {
                    GridRangeInfo rangeInfo = Ranges[i];

                    // empty or entirely above deleted area
                    if (rangeInfo.IsEmpty || rangeInfo.Top < index)
                        continue;

                    // entirely below deleted area
                    if (rangeInfo.Top >= index + count)
                    {
                        rangeInfo = rangeInfo.Offset(-count, 0);
                    }
                    else
                    {
                        // A range starting inside the deleted rows is dropped. When a list is
                        // given, its position is stored relative to index so that InsertRows can
                        // put it back.
                        if (cutCells != null)
                        {
                            cutCells.AddIfNotExists(rangeInfo.Offset(-index, 0));
                        }

                        // The range is marked empty rather than removed, so that the indexes of
                        // the loop stay valid. RemoveEmpty then compacts the list after the loop.
                        rangeInfo = GridRangeInfo.Empty;
                    }

                    Ranges[i] = rangeInfo;
                }

                Ranges.RemoveEmpty();
                OnSelectionChanged(GridRangeInfo.Empty, GridSelectionReason.Clear);
            }
        }
        #endregion

        #region InsertColumns
        /// <summary>
        /// Shifts the selected ranges for inserted columns.
        /// </summary>
        /// <param name="index">The index.</param>
        /// <param name="count">The count.</param>
        /// <param name="cutCells">The cut cells.</param>
        public void InsertColumns(int index, int count, GridRangeInfoList cutCells)
        {
            for (int i = 0; i < Ranges.Count; ++i)
            {
                GridRangeInfo range = Ranges[i];

                // Only ranges starting at or right of the insertion column shift right by count
                // columns.
                if (!range.IsEmpty && range.Left >= index)
                {
                    range = range.Offset(0, count);
                    Ranges[i] = range;
                }
            }

            // Cut ranges are stored relative to the removal index, so they are shifted back by
            // index to restore their absolute columns.
            if (cutCells != null)
            {
                foreach (GridRangeInfo cut in cutCells)
                    Ranges.AddIfNotExists(cut.Offset(0, index));
            }
        }
        #endregion

        #region RemoveColumns

        /// <summary>
        /// Shifts or drops the selected ranges for removed columns.
        /// </summary>
        /// <param name="index">The index.</param>
        /// <param name="count">The count.</param>
        /// <param name="cutCells">The cut cells.</param>
        public void RemoveColumns(int index, int count, GridRangeInfoList cutCells)
        {
            for (int i = 0; i < Ranges.Count; ++i)
            {
                GridRangeInfo range = Ranges[i];

                if (range.IsEmpty || range.Left < index)
                    continue;

                // A range starting inside the deleted columns is dropped and optionally saved
                // relative to index, mirroring RemoveRows. Unlike RemoveRows, no selection events
                // are raised here.
                if (range.Left < index + count)
                {
                    if (cutCells != null)
                    {
                        cutCells.AddIfNotExists(range.Offset(0, -index));
                    }

                    range = GridRangeInfo.Empty;
                }
                else
                {
                    range = range.Offset(0, -count);
                }

                Ranges[i] = range;
            }

            Ranges.RemoveEmpty();
        }

        #endregion
    }
}
