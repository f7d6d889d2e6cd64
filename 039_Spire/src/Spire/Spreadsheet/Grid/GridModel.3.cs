/*
 * Shifts the column-indexed stores of the grid model when columns are inserted, removed or moved,
 * then tells views, the events host and subscribers what changed; it also supplies the base styles
 * map on demand. Insert and delete walk the same stores in the same order: volatile styles, column
 * widths, data, covered cells, span backgrounds, each view, then selections, each taking its own
 * slice of a GridMoveCellsState. A move deletes into a state that captures what was removed and
 * then inserts from that same state, so the removed content reappears at the new place. Each
 * notifier reaches views first, then EventsHost, then delegates added through the Add/Remove
 * methods.
 */
using Spire.Spreadsheet.Scroll;
using System;
using System.Collections.Generic;

using System.Xml.Serialization;
using System.ComponentModel;
using System.Security.Permissions;
using System.Diagnostics.CodeAnalysis;
using Spire.Spreadsheet.Cells;

namespace Spire.Spreadsheet.Grid
{
	internal partial class GridModel : FormulaEngineBase, IGridVolatileCellStylesHost
	{
		#region Events

		public void AddRangeInserted(GridRangeInsertedEventHandler value)
		{
			rangeInsertedHandler += value;
		}


		public void RemoveRangeInserted(GridRangeInsertedEventHandler value)
		{
			rangeInsertedHandler -= value;
		}


		/// <summary>
		/// Only views implementing IGridModelEventsHost are told; other entries in Views are
		/// skipped. Subscribers see the change after the views and EventsHost.
		/// </summary>
		protected virtual void OnRangeInserted(GridRangeInsertedEventArgs e)
		{
			foreach (GridControlBase view in this.Views)
			{
				IGridModelEventsHost viewEventsHost = view as IGridModelEventsHost;
				if (viewEventsHost != null)
					viewEventsHost.OnColumnsInserted(e);
			}
			if (EventsHost!=null)
				EventsHost.OnColumnsInserted(e);
			if (rangeInsertedHandler != null)
				rangeInsertedHandler(this, e);
		}

		internal virtual void InsertCells(int Column, int NumColumns, GridMoveCellsState state)
		{
			// A null state becomes the shared empty state, so nothing is restored and each view
			// gets a null view state.
			if (state == null)
				state = GridMoveCellsState.Empty;
			VolatileCellStyles.InsertColumns(Column, NumColumns, state.VolatileCellStyles);
			// Width sources that cannot shift lines keep their sizes; all other stores still
			// shift.
			if (ColumnWidths.SupportsInsertRemove)
				ColumnWidths.Insert(Column, NumColumns, state.LineSizes);
			Data.InsertCells(Column, NumColumns, state.Data);
			CoveredCells.InsertColumns(Column, NumColumns, state.CoveredCells);
			CellSpanBackgrounds.InsertColumns(Column, NumColumns, state.CellSpanBackgrounds);
			foreach (GridControlBase view in this.controls)
			{
				// Reads back the view state that DeleteCells stored under this same view key, so
				// inserting with a state filled by a delete restores each view's removed slice.
				GridViewMoveCellsState viewState = state.IsEmpty ? null : state.GridViews[view];
				view.InsertColumns(Column, NumColumns, viewState);
			}
			Selections.InsertColumns(Column, NumColumns, state.Selections);
		}


		/// <summary>
		/// Deletes with a null state, so the removed content is discarded, then raises the removed
		/// notification.
		/// </summary>
		public void RemoveRange(int Column, int NumColumns)
		{
			this.DeleteCells(Column, NumColumns, null);
			GridRangeRemovedEventArgs args = new GridRangeRemovedEventArgs(Column, NumColumns);
			this.OnRangeRemoved(args);
		}


		public void AddRangeRemoved(GridRangeRemovedEventHandler value)
		{
			rangeRemovedHandler += value;
		}


		public void RemoveRangeRemoved(GridRangeRemovedEventHandler value)
		{
			rangeRemovedHandler -= value;
		}


		protected virtual void OnRangeRemoved(GridRangeRemovedEventArgs e)
		{
			foreach (GridControlBase view in this.Views)
			{
				IGridModelEventsHost viewEventsHost = view as IGridModelEventsHost;
				if (viewEventsHost != null)
					viewEventsHost.OnColumnsRemoved(e);
			}
			if (EventsHost!=null)  
				EventsHost.OnColumnsRemoved(e);
			if (rangeRemovedHandler != null)
				rangeRemovedHandler(this, e);
		}

		internal virtual void DeleteCells(int Column, int NumColumns, GridMoveCellsState state)
		{
			if (state == null)
				state = GridMoveCellsState.Empty;
			VolatileCellStyles.RemoveColumns(Column, NumColumns, state.VolatileCellStyles);
			if (ColumnWidths.SupportsInsertRemove)
				ColumnWidths.Remove(Column, NumColumns, state.LineSizes);
			Data.RemoveCells(Column, NumColumns, state.Data);
			CoveredCells.RemoveColumns(Column, NumColumns, state.CoveredCells);
			CellSpanBackgrounds.RemoveColumns(Column, NumColumns, state.CellSpanBackgrounds);
			foreach (GridControlBase view in this.controls)
			{
				// With a capturing state, each view gets a fresh view state that its own removal
				// fills. That state is stored under the view for a later InsertCells with the same
				// state.
				if (!state.IsEmpty)
				{
					GridViewMoveCellsState viewState = view.CreateViewMoveCellsState();
					view.RemoveColumns(Column, NumColumns, viewState);
					state.GridViews[view] = viewState;
				}
				else
				{
					GridViewMoveCellsState viewState = null;
					view.RemoveColumns(Column, NumColumns, viewState);
				}
			}
			Selections.RemoveColumns(Column, NumColumns, state.Selections);
		}


		public void MoveRange(int Row, int NumRows, int NewRow)
		{
			// The empty copy of RowHeights collects the sizes of the removed rows, so
			// InsertRowsCore can put them back at NewRow along with the rest of the captured
			// state.
			GridMoveCellsState gridMovedCells = this.CreateMoveState(RowHeights.CreateEmptyCopy());
			RemoveRows(Row, NumRows, gridMovedCells);
			InsertRowsCore(NewRow, NumRows, gridMovedCells);
			GridRangeMovedEventArgs args = new GridRangeMovedEventArgs(Row, NumRows, NewRow);
			this.OnRangeMoved(args);
		}


		public void AddRangeMoved(GridRangeMovedEventHandler value)
		{
			rangeMovedHandler += value;
		}


		public void RemoveRangeMoved(GridRangeMovedEventHandler value)
		{
			rangeMovedHandler -= value;
		}


		protected virtual void OnRangeMoved(GridRangeMovedEventArgs e)
		{
			foreach (GridControlBase view in this.Views)
			{
				IGridModelEventsHost viewEventsHost = view as IGridModelEventsHost;
				if (viewEventsHost != null)
					viewEventsHost.OnRowsMoved(e);
			}
			if (EventsHost!=null)
				EventsHost.OnRowsMoved(e);
			if (rangeMovedHandler != null)
				rangeMovedHandler(this, e);
		}

		public void MoveRangeInTree(int Column, int NumColumns, int NewColumn)
		{
			GridMoveCellsState gridMovedCells = this.CreateMoveState(ColumnWidths.CreateEmptyCopy());
			DeleteCells(Column, NumColumns, gridMovedCells);
			GridTreeModel treeModel = this as GridTreeModel;
			// Tree models insert one column earlier when moving forward. For example, Column 2,
			// NumColumns 3 and NewColumn 6 insert at 5, while other models insert at 6; the event
			// still reports 6.
			if (treeModel == null)
				InsertCells(NewColumn, NumColumns, gridMovedCells);
			else if (NewColumn >= Column) 
				InsertCells(NewColumn - 1, NumColumns, gridMovedCells);
			else
				InsertCells(NewColumn, NumColumns, gridMovedCells);
			GridRangeMovedEventArgs args = new GridRangeMovedEventArgs(Column, NumColumns, NewColumn);
			// Raises the column-moved notification, unlike OnRangeMoved, which reports rows to
			// views.
			this.OnRangeMovedCallback(args);
		}


		public void AddRangeMovedCallback(GridRangeMovedEventHandler value)
		{
			rangeMovedHandler2 += value;
		}


		public void RemoveRangeMovedCallback(GridRangeMovedEventHandler value)
		{
			rangeMovedHandler2 -= value;
		}


		protected virtual void OnRangeMovedCallback(GridRangeMovedEventArgs e)
		{
			foreach (GridControlBase view in this.Views)
			{
				IGridModelEventsHost viewEventsHost = view as IGridModelEventsHost;
				if (viewEventsHost != null)
					viewEventsHost.OnColumnsMoved(e);
			}
			if (EventsHost!=null)
				EventsHost.OnColumnsMoved(e);
			if (rangeMovedHandler2 != null)
				rangeMovedHandler2(this, e);
		}

		/// <summary>
		/// Each call pairs the given line-size copy with newly created volatile cell styles to hold
		/// what a delete removes.
		/// </summary>
		internal virtual GridMoveCellsState CreateMoveState(IEditableLineSizeHost lineSizes)
		{
			return new GridMoveCellsState(lineSizes, CreateVolatileCellStyles());
		}


		#endregion
		#region BaseStylesMap

		[XmlIgnore]
		public GridBaseStylesMap BaseStylesMap
		{
			get
			{
				// Created on first read with the built-in styles, and listeners are told at that
				// moment; assigning null makes the next read create a fresh map.
				if (baseStylesMap == null)
				{
					baseStylesMap = CreateBaseStylesMap();
					OnStylesChanged(EventArgs.Empty);
				}
				return baseStylesMap;
			}
			set
			{
				baseStylesMap = value;
				OnStylesChanged(EventArgs.Empty);
			}
		}


		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public bool HasBaseStylesMap
		{
			get
			{
				// Checks the field directly, so asking does not trigger creation.
				return (baseStylesMap != null);
			}
		}


		protected virtual GridBaseStylesMap CreateBaseStylesMap()
		{
			GridBaseStylesMap result = new GridBaseStylesMap();
			result.ApplyBuiltInStyles();
			return result;
		}

		protected virtual void OnStylesChanged(EventArgs e)
		{
			// A failure in any listener is traced and stops the remaining notifications. It is
			// rethrown unless ExceptionFilter reports it handled.
			try
			{
				foreach (GridControlBase view in this.Views)
				{
					IGridModelEventsHost viewEventsHost = view as IGridModelEventsHost;
					if (viewEventsHost != null)
						viewEventsHost.OnStylesChanged(e);
				}
				if (EventsHost!=null)
					EventsHost.OnStylesChanged(e);
				if (stylesChangedHandler != null)
					stylesChangedHandler(this, e);
			}
			catch (Exception ex)
			{
				FileTraceHelper.WriteExceptionTrace(ex);
				if (!ExceptionFilter.HandleException(this, ex))
					throw;
			}
		}

		/// <summary>
		/// Lets other classes in the assembly raise the styles notification without deriving from
		/// the model.
		/// </summary>
		internal void NotifyStylesChanged(EventArgs e)
		{
			this.OnStylesChanged(e);
		}

		#endregion
	}
}
