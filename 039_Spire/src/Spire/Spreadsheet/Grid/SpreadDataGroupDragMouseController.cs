/*
 * Handles a left-button press, drag and release on a spreadsheet column header: the user either
 * clicks the header, drops it on a group drop area to group by that column, or drops it elsewhere
 * in the header to move the column. HandleMouseDown hit-tests the press and stores the result in a
 * field; a non-null value means this controller owns the gesture. OnDragMove sets up the drag
 * state and auto-scroll. OnMouseDrag updates the drop target and the column chooser state while
 * the drag window is dragging. OnMouseUp acts on the drop and then calls DoDetach, which clears
 * the drag window and the stored hit-test so the next press starts fresh.
 */
using Spire.Spreadsheet.Cells;
using Spire.Spreadsheet.Scroll;

using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Linq;
using System.Windows;

namespace Spire.Spreadsheet.Grid
{
  /// <summary>
  /// Reads and sets members inherited from its base, such as DragWindow, WasDragged, IsEventHandled
  /// and the target drag indexes, which tie the mouse handlers together.
  /// </summary>
  internal class SpreadDataGroupDragMouseController : SpreadDataGroupAreaBaseController
  {
    /// <summary>
    /// Holds the same string that Name returns.
    /// </summary>
    public const string DropAreaControllerName = "SpreadDataGroupDropAreaMouseController";
    /// <summary>
    /// Set only when a press lands on a header cell that may be dragged; while it is null the drag
    /// and mouse-up handlers return early. DoDetach resets it to null.
    /// </summary>
    private ISpreadDataDragHeaderHitTestInfo hitTestInfo;

    public SpreadDataGroupDragMouseController(GridControlBase grid)
      : base(grid)
    {
      this.Mode = SpreadDataGroupingControllerMode.GroupDrag;
    }

    public override string Name
    {
      get
      {
        return "SpreadDataGroupDropAreaMouseController";
      }
    }

    /// <summary>
    /// Claims the gesture (returns 1) only for a single left click that is not over a child element
    /// and hits the last header row, HeaderRows - 1; with two header rows, only row 1 qualifies.
    /// Otherwise returns 0.
    /// </summary>
    public override int HandleMouseDown(MouseControllerEventArgs mouseEventArgs, IMouseController newController)
    {
      if (mouseEventArgs.SourceEventArgs.LeftButton == System.Windows.Input.MouseButtonState.Pressed && mouseEventArgs.ClickCount == 1 && !mouseEventArgs.IsMouseOverChildElement)
      {
        Point point = mouseEventArgs.Location;
        // Cleared first so a record left from an earlier gesture cannot make this press return 1.
        this.hitTestInfo = null;
        RowColumnIndex rcColindex = this.Grid.PointToRowColumnIndex(point);
        int headerRows = this.Grid.Model.HeaderRows - 1;
        if (rcColindex.RowIndex == headerRows)
        {
          // A hit within 4 units of a column boundary counts as a resize line, so
          // visibleColumnInfo stays null and no drag starts; resizing wins over dragging.
          VisibleLineInfo resizeLineInfo = this.Grid.ScrollColumns.HitTest(point.X, 4.0);
          VisibleLineInfo visibleColumnInfo = resizeLineInfo == null ? this.GetVisibleColumnLine(rcColindex.ColumnIndex) : null;
          if (visibleColumnInfo != null)
          {
            this.hitTestInfo = new SpreadDataGroupDragMouseController.SpreadDataGroupDragHeaderHitTestInfo(this.Grid, point);
            // The record is dropped if the point was not in a header row or if the grid refuses to
            // drag this column; -1 is passed because no target is known at hit-test time.
            if (!this.hitTestInfo.IsHeader || !this.Grid.CanDragColumnHeader(this.hitTestInfo.RowColumnIndex.ColumnIndex, -1, GridQueryDragColumnHeaderReason.HitTest))
              this.hitTestInfo = null;
          }
        }
      }

      if (this.hitTestInfo == null)
        return 0;
      this.Mode = SpreadDataGroupingControllerMode.GroupDrag;
      return 1;
    }

    public override void OnDragMove(MouseControllerEventArgs mouseEventArgs)
    {
      base.OnDragMove(mouseEventArgs);
      if (this.hitTestInfo == null)
        return;
      // Maps the header column to a visible column position; any result outside 0..Count-1 leaves
      // dataVisibleColumn null.
      int empty = SpreadDataTableModelHelper.ConvertToVisibleIndex(this.TableModel, this.hitTestInfo.RowColumnIndex.ColumnIndex);
      SpreadDataVisibleColumn dataVisibleColumn;
      if (empty > -1 && empty < this.TableProperties.VisibleColumns.Count)
        dataVisibleColumn = this.TableProperties.VisibleColumns[empty];
      else
        dataVisibleColumn = null;
      // A column with AllowDrag false stops here, before any drag state or auto-scroll is set up.
      if (dataVisibleColumn != null && !dataVisibleColumn.AllowDrag)
        return;
      if (this.ColumnChooserGrid != null)
      {
        this.ColumnChooserGrid.DragColIndex = empty;
        this.ColumnChooserGrid.DragColumnName = dataVisibleColumn.MappingName;
      }
      if (this.Grid.CurrentCell != null)
      {
        ISpreadCellRenderer renderer = this.Grid.CurrentCell.Renderer;
        if (renderer is SpreadDataHeaderCellRenderer)
        {
          SpreadDataHeaderCellControl dataHeaderCellControl = renderer.CurrentCellUIElement as SpreadDataHeaderCellControl;
          if (dataHeaderCellControl != null)
          {
            dataHeaderCellControl.IsCoverColumnHeader();
            dataHeaderCellControl.CoverColumnHeader();
          }
        }
      }
      // Both flags are reset so OnMouseUp treats the gesture as a plain click unless OnMouseDrag
      // later sees the drag header shown.
      this.WasDragged = false;
      this.IsEventHandled = false;
      this.SetDragHeaderHitTestInfo(this.hitTestInfo);
      this.SaveAnchorCellInfo(mouseEventArgs.Location, this.hitTestInfo);
      // Auto-scroll bounds are limited to the header region on both axes, and horizontal scrolling
      // starts only while the pointer is inside InsideScrollBounds.
      this.Grid.AutoScroller.AutoScrollBounds = this.Grid.GetScrollBoundsForAutoScroll(ScrollAxisRegion.Header, ScrollAxisRegion.Header);
      Rect insideScrollBounds = this.Grid.AutoScroller.InsideScrollBounds;
      if (insideScrollBounds.Contains(mouseEventArgs.Location))
        this.Grid.AutoScroller.AutoScrolling = AutoScrollOrientation.Horizontal;
    }

    public override void OnMouseDrag(MouseControllerEventArgs mouseEventArgs)
    {
      base.OnMouseDrag(mouseEventArgs);
      // Nothing happens until a drag window exists and is actively dragging.
      if (this.DragWindow == null || !this.DragWindow.IsDragging)
        return;
      this.UpdateDropArea(mouseEventArgs.Location, this.hitTestInfo);
      // The |= keeps WasDragged true for the rest of the gesture once the drag header has been
      // visible, even if it is hidden again later.
      this.WasDragged |= this.DragHeaderVisible;
      if (this.ColumnChooserGrid != null)
      {
        // Mirrors the chooser drag state into TableProperties while dragging or hovering over the
        // chooser; otherwise writes the no-drag values: false, an empty name and -1.
        if (this.WasDragged || this.IsMouseOverColumnChooser())
        {
          this.ColumnChooserGrid.IsDraggingColumn = this.DragWindow.IsDragging;
          this.TableProperties.IsColumnChooserDragging = this.DragWindow.IsDragging;
          this.TableProperties.ColumnChooserDragColumnName = this.ColumnChooserGrid.DragColumnName;
          this.TableProperties.ColumnChooserDragColumnIndex = this.ColumnChooserGrid.DragColIndex;
        }
        else
        {
          this.ColumnChooserGrid.IsDraggingColumn = false;
          this.TableProperties.IsColumnChooserDragging = false;
          this.TableProperties.ColumnChooserDragColumnName = "";
          this.TableProperties.ColumnChooserDragColumnIndex = -1;
        }
      }
      this.Grid.AutoScroller.AutoScrollBounds = this.Grid.GetScrollBoundsForAutoScroll(ScrollAxisRegion.Header, ScrollAxisRegion.Header);
      Rect insideScrollBounds = this.Grid.AutoScroller.InsideScrollBounds;
      if (!insideScrollBounds.Contains(mouseEventArgs.Location))
        return;
      this.Grid.AutoScroller.AutoScrolling = AutoScrollOrientation.Horizontal;
    }

    internal GridModelSelections Selections
    {
      get
      {
        return this.Grid.Model.Selections;
      }
    }

    /// <summary>
    /// Selects the whole column under the point, skipping header columns. It also returns early
    /// when the AllowSelection flag that matches the range kind is not set.
    /// </summary>
    internal void SelectAtLocation(Point point)
    {
      Point location = point;
      RowColumnIndex rcindex = this.Grid.PointToRowColumnIndex(location);
      int columnIndex = rcindex.ColumnIndex;
      if (columnIndex < this.Grid.GetHeaderColumnCount())
        return;
      GridRangeInfo range = GridRangeInfo.Col(columnIndex);
      bool allowed = (range.IsTable && (this.Grid.Model.Options.AllowSelection & GridSelectionFlags.Table) != 0)
        || (range.IsRows && (this.Grid.Model.Options.AllowSelection & GridSelectionFlags.Row) != 0)
        || (range.IsCols && (this.Grid.Model.Options.AllowSelection & GridSelectionFlags.Column) != 0)
        || (range.IsCells && (this.Grid.Model.Options.AllowSelection & GridSelectionFlags.Cell) != 0);
      if (!allowed)
        return;
      // Selects only in Excel-like current-cell mode, and only if the range is not already in the
      // selection, so the same column is not added twice.
      if (this.Grid.Model.Options.ExcelLikeCurrentCell && !this.Selections.Ranges.Contains(range))
        this.Selections.SelectRange(range);
    }

    public override void OnMouseUp(MouseControllerEventArgs mouseEventArgs)
    {
      base.OnMouseUp(mouseEventArgs);
      if (this.hitTestInfo == null)
        return;
      // A double-click, or an event already marked handled, only ends the drag; no click, grouping
      // or move happens.
      if (this.IsEventHandled || mouseEventArgs.ClickCount == 2)
      {
        this.DoDetach();
        return;
      }
      if (!this.WasDragged)
      {
        this.Grid.ProcessHeaderClick(this.hitTestInfo.RowColumnIndex.RowIndex, this.hitTestInfo.RowColumnIndex.ColumnIndex);
        // Column selection on click needs AllowSelection to equal Column exactly; a value that
        // combines Column with other flags skips it.
        if (this.Grid.Model.Options.AllowSelection == GridSelectionFlags.Column)
          this.SelectAtLocation(mouseEventArgs.Location);
      }
      else if (this.IsMouseInGroupDropArea)
      {
        // Dropped on the group area: the display column is converted to a model column index,
        // which then picks the visible column. Grouping needs AllowGroup and excludes unbound
        // columns of a legacy data table.
        int modelColumnIndex = this.GroupDropAreaGrid.Model.ToModelColumnIndex(this.hitTestInfo.RowColumnIndex.ColumnIndex);
        SpreadDataVisibleColumn draggedColumn = modelColumnIndex < this.TableProperties.VisibleColumns.Count ? this.TableProperties.VisibleColumns[modelColumnIndex] : null;
        bool isLegacyUnbound = draggedColumn.IsUnbound && this.TableModel.IsLegacyDataTable;
        if (draggedColumn != null && !isLegacyUnbound && draggedColumn.AllowGroup)
        {
          SpreadDataGroupColumn existingGroupColumn = this.TableProperties.GroupedColumns.FirstOrDefault(groupColumn => groupColumn.ColumnName == draggedColumn.MappingName);
          // If the column is already grouped, nothing changes, but the chooser index and the drop
          // area are still reset below.
          if (existingGroupColumn == null)
          {
            // The grouping change runs inside BeginGroupUpdate, IsInGroup and
            // View.BeginInit/EndInit. The new group column goes in at TargetDragGroupColumnIndex,
            // so the drop position sets the group order.
            this.TableModel.Table.BeginGroupUpdate();
            this.TableModel.IsInGroup = true;
            this.TableModel.View.BeginInit();
            SpreadDataGroupColumn newGroupColumn = new SpreadDataGroupColumn();
            newGroupColumn.ColumnName = draggedColumn.MappingName;
            this.TableProperties.GroupedColumns.Insert(this.TargetDragGroupColumnIndex, newGroupColumn);
            if (this.TableProperties.SortWhenGrouped)
            {
              this.TableModel.IsInSort = true;
              // An existing sort column for this field is removed with a Remove event, then added
              // again with Add. If RaiseSortColumnsChanging returns false, it stays removed.
              SpreadDataSortColumn sortColumn = this.TableProperties.FindSortColumn(newGroupColumn);
              if (sortColumn != null)
              {
                this.TableProperties.SortColumns.Remove(sortColumn);
                this.TableProperties.Model.Table.RaiseSortColumnsChanged(null, new List<SpreadDataSortColumn> { sortColumn }, NotifyCollectionChangedAction.Remove);
                if (this.TableProperties.Model.Table.RaiseSortColumnsChanging(new List<SpreadDataSortColumn> { sortColumn }, null, NotifyCollectionChangedAction.Add))
                {
                  this.TableProperties.SortColumns.Add(sortColumn);
                  this.TableProperties.Model.Table.RaiseSortColumnsChanged(new List<SpreadDataSortColumn> { sortColumn }, null, NotifyCollectionChangedAction.Add);
                }
              }
              else
              {
                SpreadDataSortColumn newSortColumn = new SpreadDataSortColumn();
                newSortColumn.ColumnName = draggedColumn.MappingName;
                if (this.TableProperties.Model.Table.RaiseSortColumnsChanging(new List<SpreadDataSortColumn> { newSortColumn }, null, NotifyCollectionChangedAction.Add))
                {
                  // A new sort column goes at index Count, the end of the list; with two sort
                  // columns it lands at index 2.
                  int insertIndex = this.TableProperties.SortColumns.Count;
                  this.TableProperties.SortColumns.Insert(insertIndex, newSortColumn);
                  this.TableProperties.Model.Table.RaiseSortColumnsChanged(new List<SpreadDataSortColumn> { newSortColumn }, null, NotifyCollectionChangedAction.Add);
                }
              }
              this.TableModel.IsInSort = false;
            }
            this.TableModel.IsInGroup = false;
            this.TableModel.View.EndInit();
            // Groups are expanded only after EndInit, so the expansion applies to the regrouped
            // view.
            if (this.TableProperties.ExpandGroupsWhenGrouped)
              this.TableModel.Table.ExpandAllGroups();
          }
          if (this.ColumnChooserGrid != null)
            this.ColumnChooserGrid.DragColIndex = -1;
          // Refreshed whenever the column may be grouped, even when the column was already
          // grouped.
          this.GroupDropAreaGrid.RefreshDropArea();
        }
      }
      else if (this.hitTestInfo.RowColumnIndex.ColumnIndex != this.TargetDragColumnIndex)
      {
        // Reorder path, used only when the target column differs from the source. chooserRowIndex
        // stays 0 unless the release is over the column chooser; a non-zero row there blocks the
        // move.
        int chooserRowIndex = 0;
        if (this.ColumnChooserGrid != null && this.IsMouseOverColumnChooser())
        {
          chooserRowIndex = this.ColumnChooserGrid.Grid.PointToRowColumnIndex(mouseEventArgs.Location).RowIndex;
        }
        else
        {
          this.TableProperties.IsColumnChooserDragging = false;
          this.TableProperties.ColumnChooserDragColumnName = "";
          this.TableProperties.ColumnChooserDragColumnIndex = -1;
          if (this.ColumnChooserGrid != null)
            this.ColumnChooserGrid.IsDraggingColumn = false;
        }
        if (chooserRowIndex == 0 && this.Grid.CanDragColumnHeader(this.hitTestInfo.RowColumnIndex.ColumnIndex, this.TargetDragColumnIndex, GridQueryDragColumnHeaderReason.MouseUp))
        {
          this.TableModel.IsInSourceListChanged = true;
          // Moves one column (count 1) from the source index to the target index, with
          // IsInSourceListChanged set only during the move.
          this.TableModel.MoveRangeInTree(this.hitTestInfo.RowColumnIndex.ColumnIndex, 1, this.TargetDragColumnIndex);
          this.TableModel.IsInSourceListChanged = false;
          if (this.ColumnChooserGrid != null)
            this.ColumnChooserGrid.IsDraggingColumn = false;
        }
      }
      // Auto-scrolling stops on every path that reaches here; the early double-click path only
      // detaches.
      this.Grid.AutoScroller.AutoScrolling = AutoScrollOrientation.None;
      this.DoDetach();
    }

    /// <summary>
    /// Detaches and restores the drag window only while it is dragging, but always clears
    /// DragWindow and the hit-test record.
    /// </summary>
    private void DoDetach()
    {
      if (this.DragWindow != null && this.DragWindow.IsDragging)
      {
        this.DragWindow.Detach();
        this.RestoreDragWindow();
      }
      this.DragWindow = null;
      this.hitTestInfo = null;
    }

    /// <summary>
    /// Snapshot taken at press time of the cell, the visible row and column lines, and whether the
    /// hit was in a header row.
    /// </summary>
    internal sealed class SpreadDataGroupDragHeaderHitTestInfo : ISpreadDataDragHeaderHitTestInfo
    {
      private GridControlBase mGrid;
      private bool mIsHeader;
      private Point mPoint;
      private RowColumnIndex mRowColIndex;
      private VisibleLineInfo mVisibleColumn;
      private VisibleLineInfo mVisibleRow;

      private SpreadDataGroupDragHeaderHitTestInfo()
      {
        this.mRowColIndex = RowColumnIndex.Empty;
      }

      internal SpreadDataGroupDragHeaderHitTestInfo(GridControlBase grid, Point point)
        : this()
      {
        // If HitTestCell returns Empty, Grid stays null and IsHeader stays false, so
        // HandleMouseDown throws the record away.
        this.mRowColIndex = grid.HitTestCell(point, true);
        if (!(this.mRowColIndex != RowColumnIndex.Empty))
          return;
        this.mGrid = grid;
        this.mVisibleColumn = grid.ScrollColumns.LookupByLineIndex(this.RowColumnIndex.ColumnIndex);
        this.mVisibleRow = grid.ScrollRows.LookupByLineIndex(this.RowColumnIndex.RowIndex);
        // IsHeader is true only when the visible row exists and its line index is below
        // HeaderRows; the point is kept only in that case.
        if (this.VisibleRow != null && this.VisibleRow.LineIndex < grid.Model.HeaderRows)
        {
          this.mIsHeader = true;
          this.mPoint = point;
        }
      }

      public GridControlBase Grid
      {
        get
        {
          return this.mGrid;
        }
      }

      public bool IsHeader
      {
        get
        {
          return this.mIsHeader;
        }
      }

      public Point Point
      {
        get
        {
          return this.mPoint;
        }
      }

      public RowColumnIndex RowColumnIndex
      {
        get
        {
          return this.mRowColIndex;
        }
      }

      public VisibleLineInfo VisibleColumn
      {
        get
        {
          return this.mVisibleColumn;
        }
      }

      public VisibleLineInfo VisibleRow
      {
        get
        {
          return this.mVisibleRow;
        }
      }
    }
  }
}
