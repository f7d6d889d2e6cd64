/*
 * Caches cell styles for a grid through weak references, keyed by row index and then by column
 * index, so styles stay reachable only while something else holds them. CacheStyle adds entries
 * and GetStyle reads them back. MarkDirty removes an entry at once on the thread that built the
 * object; on any other thread it only queues the cell under a lock on this instance. CleanUpCaches
 * later drains that queue, once at least 10 cells are queued. The row and column shift operations
 * rebuild the dictionaries with new keys and update each live style's CellIdentity. An optional
 * second GridVolatileData acts as the source or destination for the rows or columns being moved.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using System.Windows.Interop;
using Spire.Spreadsheet.Cells;

namespace Spire.Spreadsheet.Grid
{
	internal class GridVolatileData : IGridVolatileData
	{
		/// <summary>
		/// Grows only when AddCache creates a new column entry. Shrinks when entries are dropped,
		/// but not for filtered cells, whose entries stay.
		/// </summary>
		private int cachedCellCount; // how many cells do we have styles for?
		private Thread protectedThreadId; // the Thread that is allowed to clean up cached cells directly
		/// <summary>
		/// Only the keys matter; every stored value is true. CleanUpCaches swaps this dictionary
		/// out while holding the lock.
		/// </summary>
		private Dictionary<RowColumnIndex, bool> recycleRingBuffer; // cells marked from other threads, cleaned up later
		private GridVolatileCellStyles styles;

		/// <summary>
		/// Called through MatchesFilter during removal. A true result keeps the cell's entry with
		/// its target cleared and leaves cachedCellCount unchanged.
		/// </summary>
		internal Func<RowColumnIndex, bool> CellFilter;

		/// <summary>
		/// Maps row index to a SpreadCellsInRowCache, whose CellReferences maps column index to a
		/// WeakReference to the style.
		/// </summary>
		private GridRowsCache rowsCache = new GridRowsCache();

		/// <summary>
		/// Reaching this value makes CacheStyle force a garbage collection. The
		/// InvalidOperationException handler in CacheStyle lowers it.
		/// </summary>
		internal int MaxCachedCells = int.MaxValue; // Cap the number of cells to cache

		public GridVolatileData(GridVolatileCellStyles cellStyles)
		{
			recycleRingBuffer = new Dictionary<RowColumnIndex, bool>();
			protectedThreadId = Thread.CurrentThread; // memorize the current Thread to help us figure out if we are the GUI Thread
			styles = cellStyles;
		}

		/// <summary>
		/// Returns null when the row or column is not cached, or when the weak target has been
		/// collected or cleared.
		/// </summary>
		public GridStyleInfo GetStyle(RowColumnIndex cell)
		{
			SpreadCellsInRowCache row;
			WeakReference reference;

			if (!rowsCache.TryGetValue(cell.RowIndex, out row) || !row.CellReferences.TryGetValue(cell.ColumnIndex, out reference))
			{
				return null;
			}

			return (GridStyleInfo) reference.Target;
		}

		/// <summary>
		/// Registers a given Cell to be caching.
		/// </summary>
		/// <param name="cell"></param>
		public void CacheStyle(RowColumnIndex cell, GridStyleInfo cellStyle)
		{
			try
			{
				// The collection lets weakly held styles be reclaimed; the dictionary entries
				// themselves stay in place.
				if (cachedCellCount >= MaxCachedCells)
				{
					GC.Collect();
				}

				// Queued cross-thread marks are drained before adding, so a stale queued mark does
				// not later remove this new entry.
				CleanUpCaches();

				if (AddCache(cell, cellStyle))
					cachedCellCount++;
			}
			catch (InvalidOperationException ex)
			{
				if (!BrowserInteropHelper.IsBrowserHosted)
				{
					FileTraceHelper.WriteExceptionTrace(ex);
				}

				// Lowers the cap to 1000 below the current count, with a floor of 1000, then
				// retries. For example, 5000 cached cells gives a cap of 4000, and 1500 gives
				// 1000.
				MaxCachedCells = Math.Max(1000, cachedCellCount - 1000);
				GC.Collect();

				CacheStyle(cell, cellStyle);
			}
		}

		/// <summary>
		/// Creates the row bucket on demand. For a column already present it retargets the existing
		/// reference and returns false, so the count is not increased twice for one cell.
		/// </summary>
		private bool AddCache(RowColumnIndex cell, GridStyleInfo cellStyle)
		{
			SpreadCellsInRowCache row;
			WeakReference reference;

			if (!rowsCache.TryGetValue(cell.RowIndex, out row))
			{
				row = new SpreadCellsInRowCache();
				rowsCache.Add(cell.RowIndex, row);
			}

			if (row.CellReferences.TryGetValue(cell.ColumnIndex, out reference))
			{
				reference.Target = cellStyle;
				return false;
			}

			reference = new WeakReference(cellStyle);
			row.CellReferences.Add(cell.ColumnIndex, reference);
			return true;
		}

		/// <summary>
		/// On other threads the lock guards the pending dictionary, and marking the same cell twice
		/// leaves one entry.
		/// </summary>
		public void MarkDirty(RowColumnIndex cell)
		{
			if (Thread.CurrentThread == protectedThreadId)
			{
				CleanUpCache(cell);
				return;
			}

			Monitor.Enter(this);
			try
			{
				recycleRingBuffer[cell] = true;
			}
			finally
			{
				Monitor.Exit(this);
			}
		}

		private bool CleanUpCache(RowColumnIndex cellToRemove)
		{
			SpreadCellsInRowCache row;

			if (!rowsCache.TryGetValue(cellToRemove.RowIndex, out row))
			{
				return false;
			}

			return RemoveCacheCell(row, cellToRemove);
		}

		/// <summary>
		/// The row argument is replaced by a fresh lookup on column.RowIndex. When the last column
		/// of a row is removed, the whole row bucket is removed, so no empty bucket is left behind.
		/// </summary>
		private bool RemoveCacheCell(SpreadCellsInRowCache row, RowColumnIndex column)
		{
			WeakReference cell;

			if (!rowsCache.TryGetValue(column.RowIndex, out row))
			{
				return false;
			}

			if (!row.CellReferences.TryGetValue(column.ColumnIndex, out cell))
			{
				return false;
			}

			// The target is cleared before the filter check, so even filtered cells lose their
			// cached style.
			cell.Target = null;

			if (MatchesFilter(column))
			{
				return false;
			}

			cachedCellCount--;

			if (row.CellReferences.Count > 1)
			{
				row.CellReferences.Remove(column.ColumnIndex);
			}
			else
			{
				rowsCache.Remove(column.RowIndex);
			}

			return true;
		}

		public bool MatchesFilter(RowColumnIndex cell)
		{
			return CellFilter(cell);
		}

		public void InvalidateCell(RowColumnIndex cell)
		{
			MarkDirty(cell);
		}

		/// <summary>
		/// Drops all rows and any pending cross-thread marks at once, without clearing individual
		/// targets.
		/// </summary>
		public void ClearCache()
		{
			rowsCache.Clear();
			recycleRingBuffer = new Dictionary<RowColumnIndex, bool>();
			cachedCellCount = 0;
		}

		public void RemoveSpanCells(CellSpanInfoBase span)
		{
			List<RowColumnIndex> deleteCells;
			KeyValuePair<int, SpreadCellsInRowCache> rows;
			KeyValuePair<int, WeakReference> jCell;
			RowColumnIndex toBeRemoved;
			SpreadCellsInRowCache row;
			// Computed in long so that large spans cannot overflow int.
			long maxCount = (long)span.Height * (long)span.Width;

			// Probes each span position when there are no more span cells than cached rows;
			// otherwise it scans the cache. For example, a 3x4 span with 50 cached rows probes 12
			// positions, while a 100x100 span with 50 rows scans.
			if (maxCount >= 0 && maxCount <= rowsCache.Count)
			{
				for (int i = span.Top; i <= span.Bottom; i++)
				{
					if (!rowsCache.TryGetValue(i, out row))
					{
						continue;
					}

					for (int j = span.Left; j <= span.Right; j++)
					{
						toBeRemoved = new RowColumnIndex(i, j);
						RemoveCacheCell(row, toBeRemoved);
					}
				}
			}
			else
			{
				// Removals are collected first because changing the dictionaries while enumerating
				// them would invalidate the enumerators.
				deleteCells = new List<RowColumnIndex>();
				using (var iRowsCaches = rowsCache.GetEnumerator())
				{
					while (iRowsCaches.MoveNext())
					{
						rows = iRowsCaches.Current;
						if (!span.ContainsRow(rows.Key))
						{
							continue;
						}

						using (var iColsKVP = rows.Value.CellReferences.GetEnumerator())
						{
							while (iColsKVP.MoveNext())
							{
								jCell = iColsKVP.Current;
								if (!span.ContainsColumn(jCell.Key))
								{
									continue;
								}

								// Every in-span target is cleared. Filtered cells are then
								// skipped, so their entries stay.
								jCell.Value.Target = null;
								toBeRemoved = new RowColumnIndex(rows.Key, jCell.Key);
								if (MatchesFilter(toBeRemoved))
								{
									continue;
								}

								deleteCells.Add(toBeRemoved);
							}
						}
					}
				}

				foreach (var item in deleteCells)
				{
					CleanUpCache(item);
				}
			}

			CleanUpCaches();
		}

		/// <summary>
		/// Purge the cache: Remove the cells that were marked from other threads.
		/// </summary>
		private void CleanUpCaches()
		{
			if (recycleRingBuffer.Count < 10)
				return;

			if (!Monitor.TryEnter(this)) // We will NOT stall any thread doing UI work to clean up the cache
			{
				return;
			}

			Dictionary<RowColumnIndex, bool> ringBuffer = recycleRingBuffer;
			recycleRingBuffer = new Dictionary<RowColumnIndex, bool>();
			Monitor.Exit(this);

			using (var iEnum = ringBuffer.Keys.GetEnumerator())
			{
				while (iEnum.MoveNext())
				{
					RowColumnIndex iCell = iEnum.Current;

					CleanUpCache(iCell);
				}
			}
		}

		/// <summary>
		/// Rows below insertAt keep their keys, and later rows shift down by quantity. For insertAt
		/// 5 and quantity 2, row 7 becomes row 9. Rows from emptyCache are placed at insertAt plus
		/// their key, so its row 0 becomes row 5.
		/// </summary>
		public void InsertRows(int insertAt, int quantity, IGridVolatileData emptyCache)
		{
			int i, j;
			KeyValuePair<int, SpreadCellsInRowCache> iPair;
			GridVolatileData empty;
			GridRowsCache oldCache;
			Dictionary<int, SpreadCellsInRowCache>.Enumerator iEnumerator;

			oldCache = rowsCache;
			rowsCache = new GridRowsCache();

			using (iEnumerator = oldCache.GetEnumerator())
			{
				while (iEnumerator.MoveNext())
				{
					iPair = iEnumerator.Current;
					i = iPair.Key;
					if (i < insertAt)
					{
						rowsCache[i] = iPair.Value;
						continue;
					}
					i += quantity;
					UpdateRowIdentity(iPair, i);
					rowsCache[i] = iPair.Value;
				}
			}

			// If emptyCache is not a GridVolatileData, including null, only the gap is opened.
			empty = emptyCache as GridVolatileData;
			if (empty == null)
			{
				return;
			}

			using (iEnumerator = empty.rowsCache.GetEnumerator())
			{
				while (iEnumerator.MoveNext())
				{
					iPair = iEnumerator.Current;
					j = iPair.Key + insertAt;
					UpdateRowIdentity(iPair, j);
					rowsCache[j] = iPair.Value;
				}
			}
		}

		/// <summary>
		/// Tells each live style in the row its new row index; column indexes are kept.
		/// </summary>
		private static KeyValuePair<int, SpreadCellsInRowCache> UpdateRowIdentity(
			KeyValuePair<int, SpreadCellsInRowCache> pair, int row)
		{
			Dictionary<int, WeakReference>.Enumerator iEnumerator;
			KeyValuePair<int, WeakReference> iPair;

			using (iEnumerator = pair.Value.CellReferences.GetEnumerator())
			{
				while (iEnumerator.MoveNext())
				{
					iPair = iEnumerator.Current;

					AssureTargetsAreAlive(row, iPair.Key, iPair.Value);
				}
			}

			return pair;
		}

		/// <summary>
		/// Collected targets read as null and are skipped. Live ones get (row, col) as their
		/// identity.
		/// </summary>
		private static void AssureTargetsAreAlive(int row, int col, WeakReference reference)
		{
			GC.KeepAlive(reference.Target);

			GridStyleInfo i = (GridStyleInfo)reference.Target;
			if (i != null)
			{
				i.CellIdentity.SetRowsIndex(new RowColumnIndex(row, col));
			}
		}

		/// <summary>
		/// Rows in [insertAt, insertAt+quantity) are either moved into emptyCache, rebased to start
		/// at 0, or, when no GridVolatileData is given, have their targets cleared and are
		/// subtracted from the count. Later rows shift up by quantity. For insertAt 5 and quantity
		/// 2, rows 5 and 6 go, and row 9 becomes row 7.
		/// </summary>
		public void DeleteRows(int insertAt, int quantity, IGridVolatileData emptyCache)
		{
			KeyValuePair<int, SpreadCellsInRowCache> iPair;
			int i;
			GridVolatileData empty;
			GridRowsCache cache;
			Dictionary<int, SpreadCellsInRowCache>.Enumerator iEnumerator;
			Dictionary<int, WeakReference>.Enumerator iInnerEnumerator;

			cache = rowsCache;
			rowsCache = new GridRowsCache();

			using (iEnumerator = cache.GetEnumerator())
			{
				while (iEnumerator.MoveNext())
				{
					iPair = iEnumerator.Current;
					i = iPair.Key;

					if (i < insertAt)
					{
						rowsCache[i] = iPair.Value;
					}
					else if (i < insertAt + quantity)
					{
						empty = emptyCache as GridVolatileData;
						if (empty == null)
						{
							using (iInnerEnumerator = iPair.Value.CellReferences.GetEnumerator())
							{
								while (iInnerEnumerator.MoveNext())
								{
									iInnerEnumerator.Current.Value.Target = null;
								}
							}

							cachedCellCount -= iPair.Value.CellReferences.Count;
							iPair.Value.CellReferences.Clear();
							iPair.Value.CellReferences = null;
						}
						else
						{
							i -= insertAt;
							empty.rowsCache[i] = iPair.Value;
						}
					}
					else
					{
						i -= quantity;
						UpdateRowIdentity(iPair, i);
						rowsCache[i] = iPair.Value;
					}
				}
			}
		}

		/// <summary>
		/// Works across the columns of each cached row. Rows found only in emptyCache are ignored.
		/// </summary>
		public void MoveRowsOut(int insertAt, int quantity, IGridVolatileData emptyCache)
		{
			SpreadCellsInRowCache emptyRow;
			GridVolatileData empty;

			foreach (KeyValuePair<int, SpreadCellsInRowCache> iPair in rowsCache)
			{
				emptyRow = null;
				empty = emptyCache as GridVolatileData;
				if (empty != null)
				{
					empty.rowsCache.TryGetValue(iPair.Key, out emptyRow);
				}

				InsertColumnsInRow(iPair, insertAt, quantity, emptyRow);
			}
		}

		/// <summary>
		/// Builds a new column dictionary because the keys change. For insertAt 3 and quantity 2,
		/// column 4 moves to 6, and column 0 of emptyRow lands at 3.
		/// </summary>
		private void InsertColumnsInRow(KeyValuePair<int, SpreadCellsInRowCache> rowPair, int insertAt, int quantity, SpreadCellsInRowCache emptyRow)
		{
			KeyValuePair<int, WeakReference> iPair;
			Dictionary<int, WeakReference> oldCache;
			int i, j;
			Dictionary<int, WeakReference>.Enumerator iEnumerator;

			oldCache = rowPair.Value.CellReferences;
			rowPair.Value.CellReferences = new Dictionary<int, WeakReference>();
			j = rowPair.Key;

			using (iEnumerator = oldCache.GetEnumerator())
			{
				while (iEnumerator.MoveNext())
				{
					iPair = iEnumerator.Current;
					i = iPair.Key;

					if (i >= insertAt)
					{
						i += quantity;
						AssureTargetsAreAlive(j, i, iPair.Value);
					}

					rowPair.Value.CellReferences[i] = iPair.Value;
				}
			}

			if (emptyRow == null)
			{
				return;
			}

			using (iEnumerator = emptyRow.CellReferences.GetEnumerator())
			{
				while (iEnumerator.MoveNext())
				{
					iPair = iEnumerator.Current;
					i = iPair.Key + insertAt;

					AssureTargetsAreAlive(j, i, iPair.Value);
					rowPair.Value.CellReferences[i] = iPair.Value;
				}
			}
		}

		/// <summary>
		/// With a GridVolatileData empty cache, each cached row gets a fresh bucket under the same
		/// key in it, replacing any bucket already there, to receive the removed columns.
		/// </summary>
		public void CopyRows(int insertAt, int quantity, IGridVolatileData emptyCache)
		{
			SpreadCellsInRowCache emptyRow;
			GridVolatileData empty;

			foreach (KeyValuePair<int, SpreadCellsInRowCache> iPair in rowsCache)
			{
				emptyRow = null;
				empty = emptyCache as GridVolatileData;
				if (empty != null)
				{
					emptyRow = new SpreadCellsInRowCache();
					empty.rowsCache[iPair.Key] = emptyRow;
				}

				RemoveColumnsInRow(iPair, insertAt, quantity, emptyRow);
			}
		}

		/// <summary>
		/// Columns before insertAt stay. Columns in [insertAt, insertAt+quantity) are either moved
		/// to emptyRow, rebased to 0, or discarded. Later columns shift left by quantity. For
		/// insertAt 2 and quantity 3, column 6 becomes column 3.
		/// </summary>
		private void RemoveColumnsInRow(KeyValuePair<int, SpreadCellsInRowCache> rowPair, int insertAt, int quantity, SpreadCellsInRowCache emptyRow)
		{
			Dictionary<int, WeakReference> oldCache;
			int i, j;

			oldCache = rowPair.Value.CellReferences;
			rowPair.Value.CellReferences = new Dictionary<int, WeakReference>();
			j = rowPair.Key;

			foreach (KeyValuePair<int, WeakReference> columnPair in oldCache)
			{
				i = columnPair.Key;

				if (i < insertAt)
				{
					rowPair.Value.CellReferences[i] = columnPair.Value;
				}
				else if (i < insertAt + quantity)
				{
					if (emptyRow == null)
					{
						// A discarded column loses its style and is counted out. Its row bucket
						// stays even if it becomes empty.
						columnPair.Value.Target = null;
						cachedCellCount--;
					}
					else
					{
						emptyRow.CellReferences[i - insertAt] = columnPair.Value;
					}
				}
				else
				{
					i -= quantity;
					AssureTargetsAreAlive(j, i, columnPair.Value);
					rowPair.Value.CellReferences[i] = columnPair.Value;
				}
			}
		}
	}
}
