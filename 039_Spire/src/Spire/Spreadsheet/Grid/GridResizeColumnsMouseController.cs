/*
 * Turns mouse actions on column boundaries into column width changes in the grid view. HitTest and
 * MouseDown both call CalcResizeLine, which finds the boundary under the pointer and also sets
 * isHidden and the cursor. MouseDown keeps that boundary in resizeLine. While it is set, MouseMove
 * applies a width worked out from how far the pointer has moved, and MouseUp makes one last
 * attempt and then clears it. The double-click, MouseMove and MouseUp paths check the view's b
 * method and stop when it returns false. Suspend and Resume save and restore an active drag
 * through SuspendState.
 */
namespace Spire.Spreadsheet.Grid
{
    using Spire.Spreadsheet.Scroll;
    using Spire.Spreadsheet.Cells;
    using System;
    using System.Windows;
    using System.Windows.Input;

    internal class GridResizeColumnsMouseController : IMouseController, IDisposable
    {
        /// <summary>
        /// Set by CalcResizeLine. It is true only when the wider hidden search matched and
        /// ColumnWidths.c gave 0.0 for the column after the matched line.
        /// </summary>
        private bool isHidden;
        private GridControlBase m_view;
        /// <summary>
        /// The boundary being worked on between MouseDown and MouseUp. While it is null, MouseMove
        /// does nothing.
        /// </summary>
        private VisibleLineInfo resizeLine;
        private SuspendState state;
        private Cursor myCursor;
        /// <summary>
        /// Margins passed to the column axis lookups in CalcResizeLine. The wider one is tried only
        /// after the normal lookup finds nothing and Excel-like resizing is on.
        /// </summary>
        private double hitMargin = 4.0;
        private double hiddenHitMargin = 6.0;
        /// <summary>
        /// A pointer X below this value counts as the grid's left edge, where a line at index 0 is
        /// made up when no boundary was found.
        /// </summary>
        private double headerEdgeWidth = 5.0;
        /// <summary>
        /// Set in HitTest, either to the CalcResizeLine result or to a made-up edge line at index
        /// 0.
        /// </summary>
        private VisibleLineInfo resizeLineCursor;

        private ScrollAxisBase scrollRows
        {
            get
            {
                return this.m_view.ScrollRows;
            }
        }

        private ScrollAxisBase scrollColumns
        {
            get
            {
                return this.m_view.ScrollColumns;
            }
        }

        public GridResizeColumnsMouseController(GridControlBase view)
        {
            this.m_view = view;
            if (this.isHidden && this.m_view.Model.Options.AllowExcelLikeResizing)
            {
                this.myCursor = Spire.Spreadsheet.Cells.CellCursors.ResizeHiddenColumnCursor;
            }
            else
            {
                this.myCursor = Spire.Spreadsheet.Cells.CellCursors.ResizeWidthCursor;
            }
        }

        /// <summary>
        /// Tries three lookups in order: a margin-less lookup when X is exactly 0, then a match
        /// within hitMargin, then a Right-side match within hiddenHitMargin. The third match is
        /// kept only if the next column's value is 0.0. For example, a pointer 5 units from a
        /// boundary misses the 4.0 margin but can hit the 6.0 one. isHidden is reset at the start,
        /// so each call judges the pointer afresh.
        /// </summary>
        private VisibleLineInfo CalcResizeLine(Point point)
        {
            this.isHidden = false;
            // This path leaves the cursor as it was.
            if (point.X == 0.0)
            {
                return this.scrollColumns.d(point.X);
            }
            VisibleLineInfo info = this.scrollColumns.d(point.X, this.hitMargin);
            // A normal match always wins. Without Excel-like resizing, no hidden search is tried.
            if ((info != null) || !this.m_view.Model.Options.AllowExcelLikeResizing)
            {
                this.myCursor = Spire.Spreadsheet.Cells.CellCursors.ResizeWidthCursor;
                return info;
            }
            VisibleLineInfo info2 = this.scrollColumns.a(point.X, this.hiddenHitMargin, Spire.Spreadsheet.Scroll.CornerSide.Right);
            if (info2 == null)
            {
                return info;
            }
            int lineIndex = info2.LineIndex;
            int count;
            bool flag = this.m_view.Model.ColumnWidths.c(lineIndex + 1, out count) == 0.0;
            if (flag)
            {
                this.isHidden = true;
                this.myCursor = Spire.Spreadsheet.Cells.CellCursors.ResizeHiddenColumnCursor;
                return info2;
            }
            // Reaching this point means info was null, so the result is null.
            return info;
        }

        public string Name
        {
            get
            {
                return "GridResizeColumnsMouseController";
            }
        }

        public System.Windows.Input.Cursor Cursor
        {
            get
            {
                return this.myCursor;
            }
            set
            {
                this.myCursor = value;
            }
        }

        public void OnMouseEnter(MouseEventArgs e)
        {
        }

        public void OnMouseCaptureLost(MouseControllerEventArgs e)
        {
        }

        public void OnMouseLeave(MouseEventArgs e)
        {
        }

        /// <summary>
        /// Every press records the boundary for a later drag. Only a double-click acts at once.
        /// </summary>
        public void MouseDown(MouseControllerEventArgs e)
        {
            Point location = e.Location;
            this.resizeLine = this.CalcResizeLine(location);
            // A double-click near the left edge with no boundary found gets a made-up line at
            // index 0.
            if ((e.ClickCount == 2) && (location.X < this.headerEdgeWidth))
            {
                if ((location.X == 0.0) || ((this.resizeLine == null) && (location.X > 0.0)))
                {
                    this.resizeLine = new VisibleLineInfo(0, 0, 0.0, location.X, 0.0, true, false);
                }
            }
            // A single click returns here and leaves resizeLine set so that MouseMove can drag it.
            if ((this.resizeLine == null) || (e.ClickCount != 2))
            {
                return;
            }
            int lineIndex = this.resizeLine.LineIndex;
            int count;
            int hiddenCount;
            double width = this.m_view.Model.ColumnWidths.c(lineIndex + 1, out count);
            bool hasHidden = this.m_view.Model.ColumnWidths.f(lineIndex + 1, out hiddenCount);
            // For a hidden column, the index moves past the hidden run by hiddenCount before n1
            // and b are called.
            if (this.isHidden && hasHidden && this.m_view.Model.Options.AllowExcelLikeResizing)
            {
                lineIndex += hiddenCount;
                this.m_view.ColumnWidths.n1(lineIndex, lineIndex, false);
            }
            if (this.m_view.b(GridRangeInfo.c(lineIndex), ref width, GridResizeCellsReason.DoubleClick, e.Location, true, this.isHidden))
            {
                // When b leaves width at 0.0 and Excel-like resizing is on, ny is called with the
                // default line size.
                if ((width == 0.0) && this.m_view.Model.Options.AllowExcelLikeResizing)
                {
                    this.m_view.Model.ColumnWidths.ny(lineIndex, lineIndex, this.m_view.Model.ColumnWidths.DefaultLineSize);
                }
            }
            // Cleared so that no drag follows a double-click.
            this.resizeLine = null;
        }

        public void MouseMove(MouseControllerEventArgs e)
        {
            Point location = e.Location;
            if (this.resizeLine == null)
            {
                return;
            }
            // For example, with Corner 100 and Size 64, a pointer at 80 gives delta -20 and width
            // 44. A pointer at 20 gives 0, because the width is clamped.
            double delta = location.X - this.resizeLine.Corner;
            double width = System.Math.Max(0.0, this.resizeLine.Size + delta);
            int hiddenCount;
            bool hasHidden = this.m_view.Model.ColumnWidths.f(this.resizeLine.LineIndex + 1, out hiddenCount);
            bool hidden = false;
            // The hidden-column path works on the index past the hidden run and then recomputes
            // resizeLine from the pointer, so the calls below use the new line.
            if (hasHidden && this.isHidden && this.m_view.Model.Options.AllowExcelLikeResizing)
            {
                int index = this.resizeLine.LineIndex + hiddenCount;
                this.m_view.ScrollColumns.dm(index, delta);
                this.m_view.ColumnWidths.n1(index, index, false);
                this.m_view.ScrollColumns.dm(index, delta);
                // For example, with Maximum 100 and LargeChange 20, acv runs once Value reaches
                // 81.
                if ((this.m_view.ScrollColumns.ScrollBar.Maximum - this.m_view.ScrollColumns.ScrollBar.LargeChange) + 1.0 <= this.m_view.ScrollColumns.ScrollBar.Value)
                {
                    this.m_view.ScrollColumns.acv();
                }
                this.resizeLine = this.CalcResizeLine(e.Location);
                hidden = true;
            }
            if (!this.m_view.b(GridRangeInfo.c(this.resizeLine.LineIndex), ref width, GridResizeCellsReason.MouseMove, e.Location, true, hidden))
            {
                return;
            }
            // The hidden path ends with dn and skips adh.
            if (hidden)
            {
                this.m_view.ScrollColumns.dn();
                return;
            }
            // A zero width with Excel-like resizing goes to n1 with true instead of adh.
            if ((width == 0.0) && this.m_view.Model.Options.AllowExcelLikeResizing)
            {
                this.m_view.Model.ColumnWidths.n1(this.resizeLine.LineIndex, this.resizeLine.LineIndex, true);
                return;
            }
            this.m_view.adh(this.resizeLine.LineIndex, width);
        }

        /// <summary>
        /// A hidden-column drag skips the final b check and adh. dn runs and resizeLine is cleared
        /// in both cases.
        /// </summary>
        public void MouseUp(MouseControllerEventArgs e)
        {
            if (this.resizeLine != null)
            {
                Point location = e.Location;
                double delta = location.X - this.resizeLine.Corner;
                double num3 = System.Math.Max(0.0, this.resizeLine.Size + delta);
                if (!this.isHidden)
                {
                    if (this.m_view.b(GridRangeInfo.c(this.resizeLine.LineIndex), ref num3, GridResizeCellsReason.MouseUp, e.Location))
                    {
                        this.m_view.adh(this.resizeLine.LineIndex, System.Math.Max(0.0, num3));
                    }
                }
                this.m_view.ScrollColumns.dn();
                this.resizeLine = null;
            }
        }

        /// <summary>
        /// SuspendState is built only while a drag is active, since its constructor reads the line
        /// index. resizeLine is cleared either way.
        /// </summary>
        public void Suspend()
        {
            if (this.resizeLine != null)
            {
                this.state = new SuspendState(this);
                this.scrollColumns.dn();
            }
            this.resizeLine = null;
        }

        public virtual bool IsResizingHiddenColumn()
        {
            return this.isHidden;
        }

        /// <summary>
        /// Reports the margin that matches the current isHidden state.
        /// </summary>
        public virtual double GetHitMargin()
        {
            if (this.isHidden && this.m_view.Model.Options.AllowExcelLikeResizing)
            {
                return this.hiddenHitMargin;
            }
            return this.hitMargin;
        }

        /// <summary>
        /// Returns 1 when this controller accepts the pointer and 0 otherwise. It also updates
        /// isHidden, the cursor and resizeLineCursor through CalcResizeLine.
        /// </summary>
        public int HitTest(MouseControllerEventArgs e, IMouseController controller)
        {
            Point location = e.Location;
            RowColumnIndex cell = ((VirtualizingCellsControl)this.m_view).HitTestCell(location, true);
            CoveredCellInfo coveredCell = this.m_view.GetCoveredCell(cell);
            VisibleLineInfo visibleLine = this.CalcResizeLine(location);
            this.resizeLineCursor = visibleLine;
            bool flag = (location.X < this.headerEdgeWidth) && (location.X > 0.0);
            if ((this.resizeLineCursor == null) && flag)
            {
                this.resizeLineCursor = new VisibleLineInfo(0, 0, 0.0, location.X, 0.0, true, false);
            }
            if (visibleLine == null)
            {
                return 0;
            }
            // Inside a covered cell, only a boundary at index Left - 1 or Right is accepted,
            // unless the pointer is in the left edge band.
            if ((coveredCell != null) && (coveredCell.Left - 1 != visibleLine.LineIndex) && (coveredCell.Right != visibleLine.LineIndex) && !flag)
            {
                return 0;
            }
            // The pointer must also be over a visible row. Whether that row is a header is passed
            // on to b.
            VisibleLineInfo rowLine = this.scrollRows.d(location.Y);
            if (rowLine == null)
            {
                return 0;
            }
            int num3 = visibleLine.LineIndex;
            int count;
            double width = this.m_view.Model.ColumnWidths.c(num3, out count);
            if (!this.m_view.b(GridRangeInfo.c(num3), ref width, GridResizeCellsReason.HitTest, location, rowLine.IsHeader, this.isHidden))
            {
                return 0;
            }
            return 1;
        }

        public bool SupportsCancelMouseCapture
        {
            get
            {
                return false;
            }
        }

        public bool SupportsMouseTracking
        {
            get
            {
                return false;
            }
        }

        /// <summary>
        /// state is cleared after any restore, so a second Resume restores nothing. d3 and
        /// UpdateLayout run every time.
        /// </summary>
        public void Resume()
        {
            if (this.state != null)
            {
                this.state.Restore();
            }
            this.state = null;
            this.m_view.d3();
            this.m_view.UpdateLayout();
        }

        /// <summary>
        /// Drops the view reference. Any later call that uses m_view would fail.
        /// </summary>
        public void Dispose()
        {
            if (this.m_view != null)
            {
                this.m_view = null;
            }
        }

        /// <summary>
        /// Snapshot of an active drag: the line, plus the ScrollColumns.f value at its index, which
        /// Restore passes back to dm.
        /// </summary>
        internal class SuspendState
        {
            private double m_fCurrentWidth;
            private VisibleLineInfo linfo;
            private GridResizeColumnsMouseController parentInstance;

            public SuspendState(GridResizeColumnsMouseController controller)
            {
                this.parentInstance = controller;
                this.linfo = controller.resizeLine;
                this.m_fCurrentWidth = controller.m_view.ScrollColumns.f(this.linfo.LineIndex);
            }

            public void Restore()
            {
                this.parentInstance.resizeLine = this.linfo;
                this.parentInstance.m_view.ScrollColumns.dm(this.linfo.LineIndex, this.m_fCurrentWidth);
            }
        }
    }
}
