/*
 * Stores values of type T in a sparse grid addressed by row and column. The grid is a list of row
 * arrays in which a null entry stands for an empty row, and each row holds a growable list of cell
 * values. Writes grow the grid on demand through EnsureCell, while reads and removals check bounds
 * and fall back to default(T) or false. Row and cell insert and remove methods shift later
 * entries; their overloads that take a second array copy removed rows or cells into it, and the
 * matching insert overload can splice them back. An optional callbacks object is told through
 * OnExclude about values dropped by RemoveCell, ClearSpan and NotifyAllCells.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace Spire.Spreadsheet.Cells
{
    [Serializable]
    class RowColumnIndexValueArray<T> : IEnumerable<SerializableKeyValuePair<RowColumnIndex, T>>, IDisposable
    {
        #region CTOR

        public RowColumnIndexValueArray()
        {
        }

        public RowColumnIndexValueArray(IRowColumnIndexValueArrayCallbacks<T> callbacks)
        {
            m_Callbacks = callbacks;
        }

        #endregion CTOR

        #region Fields

        /// <summary>
        /// Position in this list is the row index, and an entry stays null until a cell in that row
        /// is written. Dispose sets the list to null, so any later member call that touches Rows
        /// throws.
        /// </summary>
        List<IntegerCellsArray<T>> m_Rows = new List<IntegerCellsArray<T>>();
        /// <summary>
        /// When this is null, no exclusion notifications are sent. It can be replaced later through
        /// SetCallbacks.
        /// </summary>
        IRowColumnIndexValueArrayCallbacks<T> m_Callbacks;

        #endregion Fields

        #region Properties

        public List<IntegerCellsArray<T>> Rows
        {
            get { return m_Rows; }
        }

        #endregion Properties

        #region Methods

        public void Clear()
        {
            Rows.Clear();
        }

        /// <summary>
        /// Reports every stored slot with its row and column, including slots that hold default(T),
        /// and then empties the grid. The grid is cleared even when no callbacks are set.
        /// </summary>
        public virtual void NotifyAllCells()
        {
            if (m_Callbacks != null)
            {
                for (int i = 0; i < Rows.Count; i++)
                {
                    var row = Rows[i];

                    if (row != null)
                    {
                        for (int j = 0; j < row.Values.Count; j++)
                        {
                            m_Callbacks.OnExclude(new RowColumnIndex(i, j), row.Values[j]);
                        }
                    }
                }
            }

            Clear();
        }

        public void InsertRows(int index, int count)
        {
            InsertRows(index, count, null);
        }

        /// <summary>
        /// With backup rows present, pads the grid with null rows up to index so that InsertRange
        /// is valid, then inserts all backup rows; count is not read on this path. For example,
        /// with 2 rows and index 5, rows 2 to 4 become null and the backup starts at row 5.
        /// </summary>
        public void InsertRows(int index, int count, RowColumnIndexValueArray<T> dataBackup)
        {
            if (dataBackup != null && dataBackup.Rows.Count > 0)
            {
                EnsureRowCount(index);
                Rows.InsertRange(index, dataBackup.Rows);
            }
            else
            {
                // Without a backup, an index at or past the end changes nothing, because rows
                // beyond Count already read as empty.
                if (index < Rows.Count)
                {
                    // Inserts count null rows, which moves every later row down by count.
                    Rows.InsertRange(index, new IntegerCellsArray<T>[count]);
                }
            }
        }

        public void RemoveRows(int index, int count)
        {
            RemoveRows(index, count, null);
        }

        public void RemoveRows(int index, int count, RowColumnIndexValueArray<T> dataBackup)
        {
            if (dataBackup != null && index < Rows.Count)
            {
                // The array always has count entries, and positions past the last existing row
                // stay null. For example, with 3 rows, index 2 and count 3, the backup gets [row
                // 2, null, null] and only one row is removed.
                IntegerCellsArray<T>[] backupRows = new IntegerCellsArray<T>[count];
                for (int i = 0; i < count; i++)
                {
                    if (index + i < Rows.Count)
                    {
                        backupRows[i] = Rows[index + i];
                    }
                }

                // Inserting at 0 puts these rows ahead of any rows the backup already holds.
                dataBackup.Rows.InsertRange(0, backupRows);
            }
            if (index < Rows.Count)
            {
                // Math.Min clamps the range so that RemoveRange never runs past the end of the
                // list.
                Rows.RemoveRange(index, Math.Min(count, Rows.Count - index));
            }
        }

        public void InsertCells(int index, int count)
        {
            InsertCells(index, count, null);
        }

        public void InsertCells(int index, int count, RowColumnIndexValueArray<T> dataBackup)
        {
            for (int i = 0; i < Rows.Count; i++)
            {
                // Only rows whose backup row has values take this branch. It can create a row that
                // was null, because EnsureCell makes the row exist with at least index + 1 slots
                // before the backup values are spliced in at index.
                if (dataBackup != null && dataBackup.Rows.Count > 0 && i < dataBackup.Rows.Count
                    && dataBackup.Rows[i] != null && dataBackup.Rows[i].Values.Count > 0)
                {
                    //insert cell
                    EnsureCell(new RowColumnIndex(i, index));
                    Rows[i].Values.InsertRange(index, dataBackup.Rows[i].Values);
                }
                else
                {
                    // Without backup data, null rows are skipped, rows no longer than index are
                    // left as they are, and the rest get count default values inserted at index.
                    if (Rows[i] == null) continue;
                    if (index < Rows[i].Values.Count)
                    {
                        Rows[i].Values.InsertRange(index, new T[count]);
                    }
                }
            }
        }

        public void RemoveCells(int index, int count)
        {
            RemoveCells(index, count, null);
        }

        public void RemoveCells(int index, int count, RowColumnIndexValueArray<T> dataBackup)
        {
            IntegerCellsArray<T> backup;

            for (int i = 0; i < Rows.Count; i++)
            {
                if (Rows[i] == null) continue;
                if (index < Rows[i].Values.Count)
                {
                    if (dataBackup != null)
                    {
                        // Grows the backup so that row i exists for the assignment below. Each
                        // backup row keeps count slots, with default(T) where this row ran out.
                        // For example, a row of 4 values with index 2 and count 3 backs up [v2,
                        // v3, default] and loses two values.
                        dataBackup.EnsureRowCount(i + 1);

                        backup = new IntegerCellsArray<T>();
                        backup.EnsureColumnCount(count);
                        for (int j = 0; j < count; j++)
                        {
                            if (index + j < Rows[i].Values.Count)
                            {
                                backup.Values[j] = Rows[i].Values[index + j];
                            }
                        }

                        // Replaces any backup row already stored at i.
                        dataBackup.Rows[i] = backup;
                    }

                    Rows[i].Values.RemoveRange(index, Math.Min(count, Rows[i].Values.Count - index));
                }
            }
        }

        /// <summary>
        /// Returns true whenever the slot exists, even if it holds default(T).
        /// </summary>
        public bool HasCell(RowColumnIndex index)
        {
            IntegerCellsArray<T> columns;
            if (index.RowIndex < Rows.Count)
            {
                columns = Rows[index.RowIndex];
                if (columns != null)
                {
                    if (index.ColumnIndex < columns.Values.Count)
                    {
                        return true;
                    }
                }
            }

            return false;
        }

        /// <summary>
        /// Unlike HasCell, this also rejects a negative row index. On failure, value is set to
        /// default(T).
        /// </summary>
        public bool TryGetCell(RowColumnIndex index, out T value)
        {
            IntegerCellsArray<T> row;
            if (index.RowIndex >= 0 && index.RowIndex < Rows.Count)
            {
                row = Rows[index.RowIndex];
                if (row != null)
                {
                    if (index.ColumnIndex < row.Values.Count)
                    {
                        value = row.Values[index.ColumnIndex];
                        return true;
                    }
                }
            }

            value = default(T);
            return false;
        }

        /// <summary>
        /// Only pads the list with null rows; it never shrinks it.
        /// </summary>
        private void EnsureRowCount(int count)
        {
            if (m_Rows.Count < count)
            {
                m_Rows.AddRange(new IntegerCellsArray<T>[count - m_Rows.Count]);
            }
        }

        /// <summary>
        /// Grows the row list, creates the row if it is null, and widens the row to ColumnIndex + 1
        /// slots, so the returned row can always be indexed at ColumnIndex.
        /// </summary>
        private IntegerCellsArray<T> EnsureCell(RowColumnIndex index)
        {
            EnsureRowCount(index.RowIndex + 1);

            IntegerCellsArray<T> row = Rows[index.RowIndex];
            if (row == null) { row = new IntegerCellsArray<T>(); Rows[index.RowIndex] = row; }
            row.EnsureColumnCount(index.ColumnIndex + 1);

            return row;
        }

        /// <summary>
        /// Get or Set a value.
        /// </summary>
        public T this[RowColumnIndex index]
        {
            get
            {
                // A missing cell reads as default(T), the same as a stored default. Use TryGetCell
                // to tell the two apart.
                T ret; TryGetCell(index, out ret); return ret;
            }
            set
            {
                // Assigning to any index grows the grid to reach it.
                IntegerCellsArray<T> cells = EnsureCell(index); cells.Values[index.ColumnIndex] = value;
            }
        }

        /// <summary>
        /// Get or Set a value by row, column index.
        /// </summary>
        public T this[int row, int column]
        {
            get
            {
                return this[new RowColumnIndex(row, column)];
            }
            set
            {
                this[new RowColumnIndex(row, column)] = value;
            }
        }

        /// <summary>
        /// Together with IEnumerable, this lets collection-initializer syntax fill the grid.
        /// </summary>
        public void Add(SerializableKeyValuePair<RowColumnIndex, T> item)
        {
            this[item.Key] = item.Value;
        }

        public void SetCell(RowColumnIndex index, T value)
        {
            this[index] = value;
        }

        /// <summary>
        /// Delete a value.
        /// </summary>
        public bool ClearCell(RowColumnIndex index)
        {
            // No callback is fired here, and the slot is kept, so HasCell still returns true
            // afterwards.
            IntegerCellsArray<T> array;
            if (index.RowIndex < Rows.Count)
            {
                array = Rows[index.RowIndex];
                if (array != null)
                {
                    if (index.ColumnIndex < array.Values.Count)
                    {
                        array.Values[index.ColumnIndex] = default(T);
                        return true;
                    }
                }
            }
            return false;
        }

        public bool RemoveCell(RowColumnIndex index)
        {
            IntegerCellsArray<T> columns;

            if (index.RowIndex < Rows.Count)
            {
                columns = Rows[index.RowIndex];
                if (columns != null)
                {
                    if (index.ColumnIndex < columns.Values.Count)
                    {
                        // The callback receives the old value before the slot is reset. The slot
                        // itself stays in place.
                        if (m_Callbacks != null)
                        {
                            m_Callbacks.OnExclude(index, columns.Values[index.ColumnIndex]);
                        }
                        columns.Values[index.ColumnIndex] = default(T);
                        return true;
                    }
                }
            }

            return false;
        }

        public void ClearSpan(CellSpanInfoBase area)
        {
            IntegerCellsArray<T> columns;
            RowColumnIndex index;

            // The area bounds are inclusive. Once a row reaches Count the method returns, because
            // every later row is higher still; negative rows are skipped. For example, Top -1 and
            // Bottom 3 over 2 rows skips -1, clears rows 0 and 1, and stops at row 2.
            for (int row = area.Top; row <= area.Bottom; row++)
            {
                if (row >= Rows.Count) return;
                if (row < 0) continue;

                columns = Rows[row];
                if (columns == null) continue;

                for (int column = area.Left; column <= area.Right; column++)
                {
                    // Columns past the end of this row are not visited. Break moves on to the next
                    // row, because that row may be longer.
                    if (column >= columns.Values.Count) break;
                    if (column < 0) continue;

                    index = new RowColumnIndex(row, column);
                    if (m_Callbacks != null)
                    {
                        m_Callbacks.OnExclude(index, columns.Values[column]);
                    }
                    columns.Values[column] = default(T);
                }
            }
        }

        /// <summary>
        /// Uses the same traversal as ClearSpan but leaves values in place. The action sees only
        /// existing slots, including those holding default(T).
        /// </summary>
        public void ForEachInSpan(CellSpanInfoBase area, RowColumnIndexValueDelegate action)
        {
            IntegerCellsArray<T> columns;
            RowColumnIndex index;

            for (int row = area.Top; row <= area.Bottom; row++)
            {
                if (row >= Rows.Count) return;
                if (row < 0) continue;

                columns = Rows[row];
                if (columns == null) continue;

                for (int column = area.Left; column <= area.Right; column++)
                {
                    if (column >= columns.Values.Count) break;
                    if (column < 0) continue;

                    index = new RowColumnIndex(row, column);
                    action(index, columns.Values[column]);
                }
            }
        }

        public void SetCallbacks(IRowColumnIndexValueArrayCallbacks<T> callbacks)
        {
            m_Callbacks = callbacks;
        }

        #endregion Methods

        #region IEnumerable<KeyValuePair<RowColumnIndex,T>> Members

        /// <summary>
        /// Yields values lazily in row-major order, skips null rows, and returns every slot,
        /// including default values.
        /// </summary>
        public IEnumerator<SerializableKeyValuePair<RowColumnIndex, T>> GetEnumerator()
        {
            for (int row = 0; row < Rows.Count; row++)
            {
                IntegerCellsArray<T> cols = Rows[row];
                if (cols == null) continue;
                for (int column = 0; column < cols.Values.Count; column++)
                {
                    RowColumnIndex index = new RowColumnIndex(row, column);
                    yield return new SerializableKeyValuePair<RowColumnIndex, T>(index, cols.Values[column]);
                }
            }
        }

        #endregion

        #region IEnumerable Members

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }

        #endregion IEnumerable Members

        #region IDisposable Members

        /// <summary>
        /// Disposes each non-null row, then drops the list itself.
        /// </summary>
        public void Dispose()
        {
            for (int i = 0; i < m_Rows.Count; i++)
            {
                if (m_Rows[i] == null) continue;
                m_Rows[i].Dispose();
                m_Rows[i] = null;
            }
            m_Rows.Clear();
            m_Rows = null;
        }

        #endregion IDisposable Members

        #region Nested Types

        /// <summary>
        /// The signature of the action that ForEachInSpan calls for each visited cell.
        /// </summary>
        internal delegate void RowColumnIndexValueDelegate(RowColumnIndex index, T value);

        #endregion Nested Types
    }
}
