/*
 * Stores values of type T sparsely by sheet position: a map from row index to a per-row map from
 * column index to value, with a running cell count kept beside it. Reads, writes and removals go
 * through the outer row map and then that row's column map. Row and column insert and delete
 * operations rebuild the affected maps with shifted keys. They can copy removed or restored cells
 * to and from a second instance of the same class, keyed by offset from the insert or delete
 * point. Moved, added and removed cells are reported through an optional callbacks object,
 * supplied at construction or later through SetCallbacks.
 */
using System.Collections;
using System.Collections.Generic;

namespace Spire.Spreadsheet.Cells
{
    /// <summary>
    /// Enumerates as (row, column) positions with their values. Rows hands out the live
    /// IntegerValueCellsDictionary objects, so editing them directly leaves count unchanged.
    /// </summary>
    internal class RowColumnIndexValueDictionary<T> : IEnumerable<KeyValuePair<RowColumnIndex, T>>
    {
        #region Fields

        /// <summary>
        /// Changed only by the indexer setter, AddCell, the remove methods and Clear. The shift
        /// and transfer methods leave it as it is.
        /// </summary>
        int count;      //Total cells count
        /// <summary>
        /// Optional. Every notification path checks it for null first, so an instance without
        /// callbacks shifts and removes cells without reporting anything.
        /// </summary>
        IRowColumnIndexValueDictionaryCallbacks<T> callbacks;
        /// <summary>
        /// Gates only the OnCellAdded reports for whole rows moved or restored by ShiftRows and
        /// MoveRowRange. Column moves and all removal reports ignore it.
        /// </summary>
        bool notifyMovedRow;
        /// <summary>
        /// Not readonly: ShiftRows and MoveRowRange replace it with a new map, so a reference taken
        /// earlier from Rows goes stale after those calls.
        /// </summary>
        Dictionary<int, IntegerValueCellsDictionary<T>> rows = new Dictionary<int, IntegerValueCellsDictionary<T>>();

        #endregion

        #region ctor

        public RowColumnIndexValueDictionary()
        {
            // Row-move notifications start switched on.
            NotifyMovedRow = true;
        }

        public RowColumnIndexValueDictionary(IRowColumnIndexValueDictionaryCallbacks<T> callbacks)
            : this()
        {
            this.callbacks = callbacks;
        }

        #endregion

        #region Properties

        /// <summary>
        /// Exposes the live map, not a copy. The same instance is returned until a row shift or row
        /// delete replaces it.
        /// </summary>
        public Dictionary<int, IntegerValueCellsDictionary<T>> Rows
        {
            get { return rows; }
        }

        public int Count
        {
            get { return count; }
        }

        #endregion

        #region Methods

        public void Clear()
        {
            // Drops the row maps without any callback. Use NotifyAndClear when visuals must be
            // detached first.
            Rows.Clear();
            count = 0;
        }

        public virtual void NotifyAndClear()
        {
            if (callbacks != null)
            {
                // Detach is reported for every stored cell before anything is removed, so the maps
                // still hold their contents while the callbacks run.
                foreach (KeyValuePair<int, IntegerValueCellsDictionary<T>> cellsRow in Rows)
                    foreach (KeyValuePair<int, T> cell in cellsRow.Value.Cells)
                        callbacks.DetachVisual(new RowColumnIndex(cellsRow.Key, cell.Key), cell.Value);
            }

            Clear();
        }

        public bool ContainsCell(RowColumnIndex rowColumnIndex)
        {
            IntegerValueCellsDictionary<T> cells;
            // A missing row means no cell in it, so the column map is only consulted when the row
            // exists.
            if (rows.TryGetValue(rowColumnIndex.RowIndex, out cells))
                return cells.Cells.ContainsKey(rowColumnIndex.ColumnIndex);
            return false;
        }

        public bool TryGetCell(RowColumnIndex rowColumnIndex, out T value)
        {
            IntegerValueCellsDictionary<T> cells;
            if (rows.TryGetValue(rowColumnIndex.RowIndex, out cells))
                return cells.Cells.TryGetValue(rowColumnIndex.ColumnIndex, out value);
            else
            {
                value = default(T);
                return false;
            }
        }

        public T this[RowColumnIndex rowColumnIndex]
        {
            // Returns default(T) for an absent cell, which cannot be told apart from a stored
            // default value. Use TryGetCell when that matters.
            get
            {
                T result;
                TryGetCell(rowColumnIndex, out result);
                return result;
            }
            set
            {
                IntegerValueCellsDictionary<T> cells;
                // Creates the row map on the first write to that row.
                if (!rows.TryGetValue(rowColumnIndex.RowIndex, out cells))
                {
                    cells = new IntegerValueCellsDictionary<T>();
                    rows.Add(rowColumnIndex.RowIndex, cells);
                }

                // count rises only for a new column key. Overwriting an existing cell replaces its
                // value and leaves count unchanged.
                if (!cells.Cells.ContainsKey(rowColumnIndex.ColumnIndex))
                    ++count;

                cells.Cells[rowColumnIndex.ColumnIndex] = value;
            }
        }

        /// <summary>
        /// Unlike the indexer setter, this keeps the existing value when the cell is already
        /// present and returns without any change.
        /// </summary>
        public void AddCell(RowColumnIndex rowColumnIndex, T value)
        {
            IntegerValueCellsDictionary<T> cells;
            if (!rows.TryGetValue(rowColumnIndex.RowIndex, out cells))
            {
                cells = new IntegerValueCellsDictionary<T>();
                rows.Add(rowColumnIndex.RowIndex, cells);
            }
            else
            {
                if (cells.Cells.ContainsKey(rowColumnIndex.ColumnIndex))
                    return;
            }

            cells.Cells.Add(rowColumnIndex.ColumnIndex, value);

            ++count;
        }

        /// <summary>
        /// Sends no callback. Returns true whenever the row exists, even if that column held
        /// nothing and no cell was removed. Returns false only when the row is absent.
        /// </summary>
        public bool RemoveCell(RowColumnIndex rowColumnIndex)
        {
            IntegerValueCellsDictionary<T> cells;
            T oldValue;
            if (rows.TryGetValue(rowColumnIndex.RowIndex, out cells))
            {
                if (cells.Cells.TryGetValue(rowColumnIndex.ColumnIndex, out oldValue))
                {
                    // Removing the whole row entry, instead of leaving an empty column map, keeps
                    // rows.Count from counting rows emptied this way.
                    if (cells.Cells.Count <= 1)                     //This is the only column for row, remove row
                        rows.Remove(rowColumnIndex.RowIndex);
                    else
                        cells.Cells.Remove(rowColumnIndex.ColumnIndex);        //Remove column

                    --count;
                }

                return true;
            }
            else
                return false;
        }

        /// <summary>
        /// Same steps as RemoveCell, but hands the removed value to DetachVisual after the maps and
        /// count are updated.
        /// </summary>
        public bool RemoveCellAndNotify(RowColumnIndex rowColumnIndex)
        {
            IntegerValueCellsDictionary<T> cells;
            if (rows.TryGetValue(rowColumnIndex.RowIndex, out cells))
            {
                T oldValue;
                if (cells.Cells.TryGetValue(rowColumnIndex.ColumnIndex, out oldValue))
                {
                    if (cells.Cells.Count <= 1)                     //This is the only column for row, remove row
                        rows.Remove(rowColumnIndex.RowIndex);
                    else
                        cells.Cells.Remove(rowColumnIndex.ColumnIndex);        //Remove column

                    --count;

                    if (callbacks != null)
                        callbacks.DetachVisual(rowColumnIndex, oldValue);
                }

                return true;
            }
            else
                return false;
        }

        /// <summary>
        /// Removes every stored cell inside the inclusive Top..Bottom, Left..Right rectangle,
        /// reporting each one through RemoveCellAndNotify.
        /// </summary>
        public void RemoveSpan(CellSpanInfoBase cellSpanInfo)
        {
            // Multiplying as long keeps a huge span, such as 100000 by 100000, from overflowing
            // int.
            long cellsCount = (long)cellSpanInfo.Height * cellSpanInfo.Width;        //Total cells in range
            // Chooses the cheaper walk. With 50 stored rows, a 2 by 3 span (6 cells) probes its 6
            // positions directly. A 1000 by 1000 span (1000000 cells) scans only the 50 stored
            // rows instead. A negative product also takes the scan.
            if ((cellsCount < 0) || (cellsCount > rows.Count))                              //We need to check all cells in cellSpanInfo - check all rows
            {
                // Keys are gathered first because removing entries from rows, or from a row's
                // column map, while enumerating them would make the Dictionary enumerator throw.
                List<RowColumnIndex> keysToDelete = new List<RowColumnIndex>();

                foreach (KeyValuePair<int, IntegerValueCellsDictionary<T>> cellsRow in rows)
                {
                    if (!cellSpanInfo.ContainsRowIndex(cellsRow.Key))
                        continue;

                    foreach (KeyValuePair<int, T> cell in cellsRow.Value.Cells)
                    {
                        if (!cellSpanInfo.ContainsColumnIndex(cell.Key))
                            continue;

                        RowColumnIndex key = new RowColumnIndex(cellsRow.Key, cell.Key);
                        keysToDelete.Add(key);
                    }
                }

                foreach (RowColumnIndex key in keysToDelete)
                    RemoveCellAndNotify(key);
            }
            else
            {
                // Probing an empty position changes nothing, since RemoveCellAndNotify only acts
                // when the cell exists.
                for (int rowIndex = cellSpanInfo.Top; rowIndex <= cellSpanInfo.Bottom; ++rowIndex)
                {
                    for (int columnIndex = cellSpanInfo.Left; columnIndex <= cellSpanInfo.Right; ++columnIndex)
                    {
                        RowColumnIndex rci = new RowColumnIndex(rowIndex, columnIndex);
                        RemoveCellAndNotify(rci);
                    }
                }
            }
        }

        /// <summary>
        /// Calls cellsHandler once for each stored cell inside the inclusive span, using the same
        /// size test as RemoveSpan to choose between scanning stored rows and probing each
        /// position. In the scanning branch the handler must not add or remove cells, because the
        /// maps are being enumerated.
        /// </summary>
        public void ForEachInSpan(CellSpanInfoBase cellSpanInfo, RowColumnIndexValueDelegate cellsHandler)
        {
            long cellsCount = (long)cellSpanInfo.Height * cellSpanInfo.Width;        //Total cells in range
            if ((cellsCount < 0) || (cellsCount > rows.Count))                              //We need to check all cells in cellSpanInfo - check all rows
            {
                foreach (KeyValuePair<int, IntegerValueCellsDictionary<T>> cellsRow in rows)
                {
                    if (!cellSpanInfo.ContainsRowIndex(cellsRow.Key))
                        continue;

                    foreach (KeyValuePair<int, T> cell in cellsRow.Value.Cells)
                    {
                        if (!cellSpanInfo.ContainsColumnIndex(cell.Key))
                            continue;

                        RowColumnIndex rci = new RowColumnIndex(cellsRow.Key, cell.Key);
                        cellsHandler(rci, cell.Value);
                    }
                }
            }
            else
            {
                for (int rowIndex = cellSpanInfo.Top; rowIndex <= cellSpanInfo.Bottom; ++rowIndex)
                {
                    for (int columnIndex = cellSpanInfo.Left; columnIndex <= cellSpanInfo.Right; ++columnIndex)
                    {
                        RowColumnIndex rci = new RowColumnIndex(rowIndex, columnIndex);
                        T val;
                        // Only occupied positions reach the handler; empty ones are skipped.
                        if (TryGetCell(rci, out val))
                            cellsHandler(rci, val);
                    }
                }
            }
        }

        /// <summary>
        /// Move cells from sheet/worksheet, starting from insertRow (inserting rows) increasing rows with rowDelta
        /// </summary>
        /// <param name="insertRow">Starting row index to move. Rows before it will not be moved</param>
        /// <param name="rowDelta">Amount of rows to move</param>
        /// <param name="itemsFromParent">parent storage to copy value from</param>
        public void ShiftRows(int insertRow, int rowDelta, RowColumnIndexValueDictionary<T> itemsFromParent)
        {
            // Rows are rebuilt into a fresh map rather than rekeyed in place. Moving row 5 to 7 in
            // place could overwrite an unmoved row 7 before it is read, and would change the map
            // during enumeration.
            var oldItems = rows;
            rows = new Dictionary<int, IntegerValueCellsDictionary<T>>();

            var enumerator = oldItems.GetEnumerator();
            while (true)
            {
                if (!enumerator.MoveNext())
                    break;

                KeyValuePair<int, IntegerValueCellsDictionary<T>> cellsRow = enumerator.Current;
                int index = cellsRow.Key;

                // Example with insertRow 5 and rowDelta 2: row 4 stays at 4, and rows 5 and 8
                // become 7 and 10. That leaves 5 and 6 free for the inserted rows.
                if (index >= insertRow)
                {
                    index += rowDelta;

                    if (NotifyMovedRow)
                        NotifyRowCellsAdded(cellsRow, index);
                }

                // The row's column map object is reused, not copied.
                rows[index] = cellsRow.Value;
            }

            //Copy rows from parent storage into the inserted rows
            if (itemsFromParent != null)
            {
                enumerator = itemsFromParent.rows.GetEnumerator();
                while (true)
                {
                    if (!enumerator.MoveNext())
                        break;

                    KeyValuePair<int, IntegerValueCellsDictionary<T>> cellsRow = enumerator.Current;
                    // Parent keys are offsets from the insert point: with insertRow 5, parent rows
                    // 0 and 1 land on rows 5 and 6. These match the offsets MoveRowRange writes
                    // when it saves deleted rows.
                    int index = cellsRow.Key + insertRow;

                    if (NotifyMovedRow)
                        NotifyRowCellsAdded(cellsRow, index);

                    // The parent's row maps are placed here by reference, so both instances share
                    // them afterwards.
                    rows[index] = cellsRow.Value;
                }
            }
        }

        /// <summary>
        /// Move cells from sheet/worksheet, starting from insertColumn (inserting columns) increasing columns with columnDelta
        /// </summary>
        /// <param name="insertColumn">Starting column index to move. Columns before it will not be moved</param>
        /// <param name="columnDelta">Amount of columns to move</param>
        /// <param name="itemsFromParent">parent storage to copy value from</param>
        public void TransferCells(int insertColumn, int columnDelta, RowColumnIndexValueDictionary<T> itemsFromParent)
        {
            // Rows are only enumerated, never added or removed. Each row's Cells is replaced on
            // the row object, which does not modify the rows map itself.
            var enumerator = rows.GetEnumerator();
            while (true)
            {
                if (!enumerator.MoveNext())
                    break;

                KeyValuePair<int, IntegerValueCellsDictionary<T>> cellsRow = enumerator.Current;
                IntegerValueCellsDictionary<T> parentCells = null;
                // Parent cells are looked up only for rows already stored here, so a parent row
                // with no counterpart in this instance is not brought back.
                if (itemsFromParent != null)
                    itemsFromParent.rows.TryGetValue(cellsRow.Key, out parentCells);

                InsertColumnsForRow(cellsRow, insertColumn, columnDelta, parentCells);
            }
        }

        /// <summary>
        /// Removes rowDelta rows starting at deleteRow and moves later rows up. Removed rows go to
        /// itemsFromParent when it is given; otherwise their cells are reported to DetachVisual.
        /// </summary>
        public void MoveRowRange(int deleteRow, int rowDelta, RowColumnIndexValueDictionary<T> itemsFromParent)
        {
            var oldItems = rows;
            rows = new Dictionary<int, IntegerValueCellsDictionary<T>>();

            var enumerator = oldItems.GetEnumerator();
            while (true)
            {
                if (!enumerator.MoveNext())
                    break;

                KeyValuePair<int, IntegerValueCellsDictionary<T>> cellsRow = enumerator.Current;
                int index = cellsRow.Key;

                // Example with deleteRow 3 and rowDelta 2: rows 3 and 4 are removed and saved as
                // parent rows 0 and 1, row 5 becomes 3, and row 2 stays.
                if (index >= deleteRow)
                {
                    //Don't copy deleted rows
                    if (index < deleteRow + rowDelta)
                    {
                        //copy deleted rows to undo stack
                        if (itemsFromParent != null)
                            itemsFromParent.rows[index - deleteRow] = cellsRow.Value;
                        else
                            NotifyRowCellsRemoved(cellsRow);

                        continue;
                    }

                    //Move "bottom row" 
                    index -= rowDelta;
                    if (NotifyMovedRow)
                        NotifyRowCellsAdded(cellsRow, index);
                }

                rows[index] = cellsRow.Value;
            }
        }

        /// <summary>
        /// Deletes columnDelta columns starting at deleteColumn in every stored row, shifting later
        /// columns left.
        /// </summary>
        public void TransferCellsToNewRows(int deleteColumn, int columnDelta, RowColumnIndexValueDictionary<T> itemsFromParent)
        {
            var enumerator = rows.GetEnumerator();
            while (true)
            {
                if (!enumerator.MoveNext())
                    break;

                KeyValuePair<int, IntegerValueCellsDictionary<T>> cellsRow = enumerator.Current;
                IntegerValueCellsDictionary<T> parentCells = null;
                if (itemsFromParent != null)
                {
                    // Every stored row gets a fresh, possibly empty parent map, replacing whatever
                    // the parent held for that row key. The parent ends up with one entry per row
                    // stored here.
                    parentCells = new IntegerValueCellsDictionary<T>();
                    itemsFromParent.rows[cellsRow.Key] = parentCells;
                }

                DeleteColumnsForRow(cellsRow, deleteColumn, columnDelta, parentCells);
            }
        }

        /// <summary>
        /// cellsRow is a copy of the pair, but its Value is the stored row object, so assigning
        /// Value.Cells updates the row held in rows.
        /// </summary>
        private void InsertColumnsForRow(KeyValuePair<int, IntegerValueCellsDictionary<T>> cellsRow,
            int insertColumn, int columnDelta, IntegerValueCellsDictionary<T> itemsFromParent)
        {
            Dictionary<int, T> oldColumns = cellsRow.Value.Cells;
            cellsRow.Value.Cells = new System.Collections.Generic.Dictionary<int, T>();

            int rowIndex = cellsRow.Key;

            System.Collections.Generic.Dictionary<int, T>.Enumerator enumerator = oldColumns.GetEnumerator();
            KeyValuePair<int, T> cell;
            int colIndex;
            while (true)
            {
                if (!enumerator.MoveNext())
                    break;

                cell = enumerator.Current;
                colIndex = cell.Key;

                // With insertColumn 2 and columnDelta 3, column 1 stays and column 4 becomes 7.
                // Only the moved cells are reported.
                if (colIndex >= insertColumn)
                {
                    colIndex += columnDelta;

                    if (callbacks != null)
                        callbacks.OnCellAdded(new RowColumnIndex(rowIndex, colIndex), cell.Value);
                }

                cellsRow.Value.Cells[colIndex] = cell.Value;
            }

            //Copy columns from parent storage into the inserted columns
            if (itemsFromParent != null)
            {
                enumerator = itemsFromParent.Cells.GetEnumerator();
                while (true)
                {
                    if (!enumerator.MoveNext())
                        break;

                    cell = enumerator.Current;
                    // Parent column keys are offsets: parent column 0 goes to insertColumn. This
                    // matches what DeleteColumnsForRow saves at index minus deleteColumn.
                    colIndex = cell.Key + insertColumn;

                    if (callbacks != null)
                        callbacks.OnCellAdded(new RowColumnIndex(rowIndex, colIndex), cell.Value);

                    cellsRow.Value.Cells[colIndex] = cell.Value;
                }
            }
        }

        /// <summary>
        /// Works like MoveRowRange applied to one row's columns. The row entry stays in rows even
        /// when all of its cells are deleted.
        /// </summary>
        private void DeleteColumnsForRow(KeyValuePair<int, IntegerValueCellsDictionary<T>> cellsRow,
            int deleteColumn, int columnDelta, IntegerValueCellsDictionary<T> itemsFromParent)
        {
            Dictionary<int, T> oldColumns = cellsRow.Value.Cells;
            cellsRow.Value.Cells = new Dictionary<int, T>();

            int row = cellsRow.Key;

            Dictionary<int, T>.Enumerator enumerator = oldColumns.GetEnumerator();
            KeyValuePair<int, T> cell;
            int index;
            while (true)
            {
                if (!enumerator.MoveNext())
                    break;

                cell = enumerator.Current;
                index = cell.Key;

                // Example with deleteColumn 2 and columnDelta 3: columns 2 to 4 are deleted and
                // saved as parent columns 0 to 2, column 5 becomes 2, and column 1 stays.
                if (index >= deleteColumn)
                {
                    //Don't copy deleted columns
                    if (index < deleteColumn + columnDelta)
                    {
                        //copy deleted columns to undo stack
                        if (itemsFromParent != null)
                            itemsFromParent.Cells[index - deleteColumn] = cell.Value;
                        else if (callbacks != null)
                            callbacks.DetachVisual(new RowColumnIndex(row, index), cell.Value);

                        continue;
                    }

                    //Move cells to left
                    index -= columnDelta;
                    if (callbacks != null)
                        callbacks.OnCellAdded(new RowColumnIndex(row, index), cell.Value);
                }

                cellsRow.Value.Cells[index] = cell.Value;
            }
        }

        /// <summary>
        /// Replaces the target of all later notifications, or clears it when given null. No earlier
        /// event is replayed.
        /// </summary>
        public void SetCallbacks(IRowColumnIndexValueDictionaryCallbacks<T> callbacks)
        {
            this.callbacks = callbacks;
        }

        public bool NotifyMovedRow
        {
            get { return notifyMovedRow; }
            set { notifyMovedRow = value; }
        }

        /// <summary>
        /// Reports each cell of the row at the new rowIndex with its unchanged column key. The row
        /// map itself is not moved here.
        /// </summary>
        protected virtual void NotifyRowCellsAdded(KeyValuePair<int, IntegerValueCellsDictionary<T>> cellsRow, int rowIndex)
        {
            if (callbacks == null) return;

            System.Collections.Generic.Dictionary<int, T>.Enumerator enumerator = cellsRow.Value.Cells.GetEnumerator();
            while (true)
            {
                if (!enumerator.MoveNext())
                    break;

                KeyValuePair<int, T> cell = enumerator.Current;
                callbacks.OnCellAdded(new RowColumnIndex(rowIndex, cell.Key), cell.Value);
            }
        }

        /// <summary>
        /// Reports every cell of the row at its current key; MoveRowRange calls this before the row
        /// is dropped.
        /// </summary>
        protected virtual void NotifyRowCellsRemoved(KeyValuePair<int, IntegerValueCellsDictionary<T>> cellsRow)
        {
            if (callbacks == null) return;

            System.Collections.Generic.Dictionary<int, T>.Enumerator enumerator = cellsRow.Value.Cells.GetEnumerator();
            while (true)
            {
                if (!enumerator.MoveNext())
                    break;

                KeyValuePair<int, T> cell = enumerator.Current;
                callbacks.DetachVisual(new RowColumnIndex(cellsRow.Key, cell.Key), cell.Value);
            }
        }

        #endregion

        #region IEnumerable<KeyValuePair<RowColumnIndex,T>> Members

        /// <summary>
        /// Yields lazily, so changing rows or a row's cells while a caller iterates makes the
        /// underlying Dictionary enumerator throw. The order follows Dictionary enumeration and is
        /// not guaranteed to be row or column order.
        /// </summary>
        public IEnumerator<KeyValuePair<RowColumnIndex, T>> GetEnumerator()
        {
            System.Collections.Generic.Dictionary<int, IntegerValueCellsDictionary<T>>.Enumerator enumerator = Rows.GetEnumerator();
            while (true)
            {
                if (!enumerator.MoveNext())
                    break;

                KeyValuePair<int, IntegerValueCellsDictionary<T>> cellsRow = enumerator.Current;
                System.Collections.Generic.Dictionary<int, T>.Enumerator enumerator1 = cellsRow.Value.Cells.GetEnumerator();
                while (true)
                {
                    if (!enumerator1.MoveNext())
                        break;

                    KeyValuePair<int, T> cell = enumerator1.Current;
                    yield return new KeyValuePair<RowColumnIndex, T>(new RowColumnIndex(cellsRow.Key, cell.Key), cell.Value);
                }
            }
        }

        #endregion

        #region IEnumerable Members

        /// <summary>
        /// The non-generic form hands back the typed enumerator.
        /// </summary>
        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }

        #endregion

        /// <summary>
        /// Callback shape used by ForEachInSpan, receiving each occupied position and its value.
        /// </summary>
        internal delegate void RowColumnIndexValueDelegate(RowColumnIndex rowColumnIndex, T value);
    }
}
