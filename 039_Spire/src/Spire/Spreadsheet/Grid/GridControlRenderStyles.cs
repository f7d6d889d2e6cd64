/*
 * Keeps one render style per cell of the owning grid, keyed by row and column, and builds missing
 * ones from the grid model's style. GetRenderStyle looks in SavedStyles first, moving a hit into
 * Styles, then in Styles, and otherwise creates a style and raises PrepareRenderCell. SaveStyles
 * and RestoreStyles bracket an update: SaveStyles moves the whole cache aside, lookups during the
 * update reclaim entries one by one, and RestoreStyles keeps or disposes whatever was left. The
 * Store, Apply, Remove and Reset overloads forward their row and column to the Styles dictionary's
 * shift, move and transfer methods.
 */
using Spire.Spreadsheet.Cells;

namespace Spire.Spreadsheet.Grid
{
	/// <summary>
	/// 表示Spire.GridControl的可视元素的渲染样式信息，并管理相关信息
	/// </summary>
	internal class GridControlRenderStyles
	{
        /// <summary>
        /// 表示这个集合是所属<see cref="T:Spire.Spreadsheet.Grid.GridControlBase"/>控件。
        /// </summary>
        internal GridControlBase OwnerGrid;

        /// <summary>
        /// 表示更新前保存的渲染样式信息的集合对象。
        /// </summary>
        internal GridRenderStyleInfoDictionary SavedStyles;

        /// <summary>
        /// 表示渲染样式信息的集合对象。
        /// </summary>
        internal GridRenderStyleInfoDictionary Styles = new GridRenderStyleInfoDictionary();

		/// <summary>
		/// 初始化一个<see cref="T:Spire.Spreadsheet.Grid.GridControlRenderStyles"/>的新实例，
		/// 该实例使用指定的所属的<see cref="T:Spire.Spreadsheet.Grid.GridControlBase"/>控件对象。
		/// </summary>
		internal GridControlRenderStyles(GridControlBase grid)
		{
			this.OwnerGrid = grid;
		}

		/// <summary>
		/// 获取<see cref="T:Spire.Spreadsheet.Grid.GridRenderStyleInfo"/>对象，
		/// 该对象对应的为指定行索引和列索引单元格的渲染样式信息。
		/// </summary>
		public GridRenderStyleInfo this[int rowIndex, int columnIndex]
		{
			get
			{
				return this.GetRenderStyle(rowIndex, columnIndex);
			}
		}

		/// <summary>
		/// 获取<see cref="T:Spire.Spreadsheet.Grid.GridRenderStyleInfo"/>对象，
		/// 该对象对应的为指定行索引和列索引单元格的渲染样式信息。
		/// </summary>
		public GridRenderStyleInfo this[RowColumnIndex index]
		{
			get
			{
				return this.GetRenderStyle(index);
			}
		}

		/// <summary>
		/// 获取<see cref="T:Spire.Spreadsheet.Grid.GridRenderStyleInfo"/>对象，
		/// 该对象对应的为指定行索引和列索引单元格的渲染样式信息。
		/// </summary>
		public GridRenderStyleInfo GetRenderStyle(int rowIndex, int columnIndex)
		{
			// Lookup order is SavedStyles, then Styles, then a new style.
			GridRenderStyleInfo style2;
			RowColumnIndex item = new RowColumnIndex(rowIndex, columnIndex);
			// SavedStyles is non-null only between SaveStyles and RestoreStyles. A saved entry is
			// moved out of SavedStyles into Styles, so RestoreStyles never sees it and a second
			// call for the same cell finds it in Styles.
			if (this.SavedStyles != null)
			{
				if (this.SavedStyles.TryGetCell(item, out style2))
				{
					this.SavedStyles.RemoveCell(item);
					this.Styles.AddCell(item, style2);
					return style2;
				}
			}
			if (this.Styles.TryGetCell(item, out style2))
			{
				return style2;
			}
			// Cache miss: the new style wraps the model's GridStyleInfo for this cell.
			GridStyleInfo style = this.OwnerGrid.Model[rowIndex, columnIndex];
			style2 = new GridRenderStyleInfo(this.OwnerGrid, style);
			style2.ka().a(false);
			// AllowInvalidateCell stays false while PrepareRenderCell handlers run and is set back
			// to true only after they return.
			style2.AllowInvalidateCell = false;
			// The style is cached before the event is raised, so a handler that asks for the same
			// cell gets this instance back instead of building a second one.
			this.Styles.AddCell(item, style2);
			GridPrepareRenderCellEventArgs args = new GridPrepareRenderCellEventArgs(item, style2, GridControlBase.PrepareRenderCellEvent, this.OwnerGrid);
			this.OwnerGrid.RaisePrepareRenderCell(args);
			style2.AllowInvalidateCell = true;
			return style2;
		}

		/// <summary>
		/// 获取或创建<see cref="T:Spire.Spreadsheet.Grid.GridRenderStyleInfo"/>对象，
		/// 该对象对应的为指定行索引和列索引单元格的渲染样式信息。
		/// </summary>
		public GridRenderStyleInfo CreateRenderStyle(int rowIndex, int columnIndex, bool createNew)
		{
			// With createNew the style is never cached, ka().a is not called and
			// AllowInvalidateCell is not toggled, so each call builds a fresh style and raises
			// PrepareRenderCell again.
			if (createNew)
			{
				GridStyleInfo style = this.OwnerGrid.Model[rowIndex, columnIndex];
				GridRenderStyleInfo info2 = new GridRenderStyleInfo(this.OwnerGrid, style);
				RowColumnIndex item = new RowColumnIndex(rowIndex, columnIndex);
				GridPrepareRenderCellEventArgs args = new GridPrepareRenderCellEventArgs(item, info2, GridControlBase.PrepareRenderCellEvent, this.OwnerGrid);
				this.OwnerGrid.RaisePrepareRenderCell(args);
				return info2;
			}
			return this.GetRenderStyle(rowIndex, columnIndex);
		}

		/// <summary>
		/// 根据指定的<see cref="T:Spire.Spreadsheet.Cells.RowColumnIndex"/>对象，
		/// 获取对应的<see cref="T:Spire.Spreadsheet.Grid.GridRenderStyleInfo"/>对象。
		/// </summary>
		/// <param name="index">行和列索引信息。</param>
		/// <returns>渲染样式信息。</returns>
		public GridRenderStyleInfo GetRenderStyle(RowColumnIndex index)
		{
			return this.GetRenderStyle(index.RowIndex, index.ColumnIndex);
		}

		/// <summary>
		/// 获取或创建<see cref="T:Spire.Spreadsheet.Grid.GridRenderStyleInfo"/>对象，
		/// 该对象对应的为指定行索引和列索引单元格的渲染样式信息。
		/// </summary>
		public GridRenderStyleInfo GetRenderStyle(RowColumnIndex index, bool createNew)
		{
			return this.CreateRenderStyle(index.RowIndex, index.ColumnIndex, createNew);
		}

		/// <summary>
		/// 根据指定的<see cref="T:Spire.Spreadsheet.Cells.RowColumnIndex"/>对象，释放并移除对应的<see cref="T:Spire.Spreadsheet.Grid.GridRenderStyleInfo"/>对象。
		/// </summary>
		/// <param name="index">行和列索引信息。</param>
		public void RemoveStyle(RowColumnIndex index)
		{
			GridRenderStyleInfo info2;
			// An index with no cached style is ignored; a found style is disposed before it leaves
			// the dictionary.
			if (this.Styles.TryGetCell(index, out info2))
			{
				info2.Dispose();
				this.Styles.RemoveCell(index);
			}
		}

		/// <summary>
		/// 根据指定的<see cref="T:Spire.Spreadsheet.Cells.CellSpanInfoBase"/>对象，移除对应的<see cref="T:Spire.Spreadsheet.Grid.GridRenderStyleInfo"/>对象。
		/// </summary>
		/// <param name="span">单元格的跨度信息。</param>
		public void RemoveSpanStyles(CellSpanInfoBase span)
		{
			this.Styles.RemoveSpan(span);
		}

		/// <summary>
		/// 释放并移除所有<see cref="T:Spire.Spreadsheet.Grid.GridRenderStyleInfo"/>对象。
		/// </summary>
		public void ClearStyles()
		{
			this.Styles.NotifyAndClear();
		}

		/// <summary>
		/// Each short overload passes a null dictionary to its three-argument form, which forwards
		/// row and column unchanged to one Styles method.
		/// </summary>
		public void StoreCellStyle(int rowIndex, int columnIndex)
		{
			this.StoreCellStyle(rowIndex, columnIndex, null);
		}

		public void StoreCellStyle(int rowIndex, int columnIndex, GridRenderStyleInfoDictionary infoDictionary)
		{
			this.Styles.ShiftRows(rowIndex, columnIndex, infoDictionary);
		}

		public void ApplyCellStyle(int rowIndex, int columnIndex)
		{
			this.ApplyCellStyle(rowIndex, columnIndex, null);
		}

		public void ApplyCellStyle(int rowIndex, int columnIndex, GridRenderStyleInfoDictionary infoDictionary)
		{
			this.Styles.MoveRowRange(rowIndex, columnIndex, infoDictionary);
		}

		public void RemoveCellStyle(int rowIndex, int columnIndex)
		{
			this.RemoveCellStyle(rowIndex, columnIndex, null);
		}

		public void RemoveCellStyle(int rowIndex, int columnIndex, GridRenderStyleInfoDictionary infoDictionary)
		{
			this.Styles.TransferCells(rowIndex, columnIndex, infoDictionary);
		}

		public void ResetCellStyle(int rowIndex, int columnIndex)
		{
			this.ResetCellStyle(rowIndex, columnIndex, null);
		}

		public void ResetCellStyle(int rowIndex, int columnIndex, GridRenderStyleInfoDictionary infoDictionary)
		{
			this.Styles.TransferCellsToNewRows(rowIndex, columnIndex, infoDictionary);
		}

		/// <summary>
		/// 发展格式存储数据，使之与格式更新前的数据没有关系，但之后可以关联起来。
		/// </summary>
		public void SaveStyles()
		{
			// The existing dictionary is handed over as a whole, and Styles starts empty, so every
			// lookup during the update goes through SavedStyles first.
			this.SavedStyles = this.Styles;
			this.Styles = new GridRenderStyleInfoDictionary();
		}

		/// <summary>
		/// 重新清理之前存储的临时数据。
		/// </summary>
		public void RestoreStyles()
		{
			// Only entries no lookup reclaimed since SaveStyles remain here. Each is kept in
			// Styles when ArrangedCellUIElements.a returns true for its key and is disposed
			// otherwise. For example, if (1,1) and (2,2) were saved and (1,1) was requested during
			// the update, only (2,2) is checked.
			foreach (var item in this.SavedStyles)
			{
				if (this.OwnerGrid.ArrangedCellUIElements.a(item.Key))
				{
					this.Styles.AddCell(item.Key, item.Value);
				}
				else
				{
					item.Value.Dispose();
				}
			}
			this.SavedStyles.Clear();
			// Setting SavedStyles to null makes GetRenderStyle skip the saved lookup again.
			this.SavedStyles = null;
		}
	}
}
