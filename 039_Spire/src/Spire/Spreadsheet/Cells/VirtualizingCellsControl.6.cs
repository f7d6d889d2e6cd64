/*
 * Arranges, refreshes and hit-tests single cells of a virtualized grid whose rows and columns come
 * from the ScrollRows and ScrollColumns axes. CreateArrangeCellArgs is the shared first step: it
 * moves a requested index to the top-left cell of any covered or overlapping range, picks the
 * lines and bounds for that cell, and packages them with render info. TryEnsureVisuals and
 * RefreshCell then build a child frame from those args and arrange the cell into it.
 * RenderCellArea either redraws a cell in the frames that rendered it or cuts its rectangle out of
 * a clip geometry. Nested helpers hold border ranges, background spans and a per-row span layout
 * that is marked dirty and rebuilt from the visible line counts.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Media;
using System.Windows.Input;
using Spire.Spreadsheet.Scroll;

namespace Spire.Spreadsheet.Cells
{
    internal abstract partial class VirtualizingCellsControl : ScrollAxisControl
    {
        /// <summary>
        /// Returns null for an empty index or when the cell falls in an ambiguous covered or
        /// overlapping section; callers treat null as "nothing to arrange". When both lines are
        /// visible, the bounds come from the column and row origin and corner. Otherwise the index
        /// is still redirected through the covered and overlapping lookups, the lines are fetched
        /// from the axes, and the bounds are a zero rect.
        /// </summary>
        private ArrangeCellArgs CreateArrangeCellArgs(RowColumnIndex A_0)
        {
            VisibleLineInfo row = null;
            VisibleLineInfo column = null;
            Rect exactBounds = default(Rect);
            VisibleCoveredCellInfo visibleCoveredCellInfo = null;
            CoveredCellInfo info = null;
            VisibleOverlappingCellInfo visibleOverlappingCellInfo = null;
            OverlappingCellInfo overlappingCellInfo = null;
            CellUIElements cache;
            ArrangeCellArgs args;

            if (A_0.IsEmpty)
            {
                return null;
            }

            FindVisibleLines(A_0, out row, out column);
            if (row != null && column != null)
            {
                exactBounds = WpfHelper.CreateRectFromBounds(column.Origin, row.Origin, column.Corner, row.Corner);
                visibleCoveredCellInfo = GetCoveredCellInfo(row, column);
                visibleOverlappingCellInfo = GetOverlappingCellInfo(row, column);

                // A covered cell moves the index to the range's top-left cell and swaps in the
                // lines at the span's Top and Left, so the whole merged area's ExactBounds is
                // used. For example, a request for (4,3) inside a range covering rows 3–5 and
                // columns 2–4 arranges cell (3,2).
                if (visibleCoveredCellInfo != null)
                {
                    if (visibleCoveredCellInfo.IsAmbiguousSection)
                    {
                        return null;
                    }

                    A_0 = new RowColumnIndex(visibleCoveredCellInfo.CoveredCell.Top, visibleCoveredCellInfo.CoveredCell.Left);
                    row = ScrollRows.c()[visibleCoveredCellInfo.Top];
                    column = ScrollColumns.c()[visibleCoveredCellInfo.Left];
                    exactBounds = visibleCoveredCellInfo.ExactBounds;
                }

                // This check runs after the covered one, so when both infos exist the overlapping
                // index, lines and bounds replace the covered ones; the covered info is still
                // passed on in the args.
                if (visibleOverlappingCellInfo != null)
                {
                    if (visibleOverlappingCellInfo.IsAmbiguousSection)
                    {
                        return null;
                    }

                    A_0 = new RowColumnIndex(visibleOverlappingCellInfo.OverlappingCell.Top, visibleOverlappingCellInfo.OverlappingCell.Left);
                    row = ScrollRows.c()[visibleOverlappingCellInfo.Top];
                    column = ScrollColumns.c()[visibleOverlappingCellInfo.Left];
                    exactBounds = visibleOverlappingCellInfo.ExactBounds;
                }
            }
            else
            {
                // Lines not visible: the covered redirection is applied first, and the overlapping
                // lookup then runs on the already redirected index.
                info = GetCoveredCell(A_0);
                if (info != null)
                {
                    A_0 = new RowColumnIndex(info.Top, info.Left);
                }

                overlappingCellInfo = GetOverlappingCell(A_0);
                if (overlappingCellInfo != null)
                {
                    A_0 = new RowColumnIndex(overlappingCellInfo.Top, overlappingCellInfo.Left);
                }

                row = ScrollRows.a(A_0.RowIndex, true);
                column = ScrollColumns.a(A_0.ColumnIndex, true);
                // A zero rect and null visible infos record that no on-screen geometry is known
                // for this cell.
                exactBounds = new Rect(0, 0, 0, 0);
                visibleCoveredCellInfo = null;
                visibleOverlappingCellInfo = null;
            }

            cache = GetCellUIElements(A_0);
            IRenderCellInfo info2 = CreateRenderCellInfo(A_0.RowIndex, A_0.ColumnIndex);
            args = new ArrangeCellArgs(this, row, column, exactBounds, info2);
            args.VisibleCoveredCellInfo = visibleCoveredCellInfo;
            args.VisibleoverlappingCellInfo = visibleOverlappingCellInfo;
            args.a(cache);
            return args;
        }
        /// <summary>
        /// Returns false when no args can be built or either line is not visible, and true when
        /// visuals already exist. It also returns true after an arrange that produced no visuals;
        /// RenderCellArea is called only when visuals exist afterwards.
        /// </summary>
        public bool TryEnsureVisuals(RowColumnIndex A_0)
        {
            ArrangeCellArgs cellArgs = this.CreateArrangeCellArgs(A_0);
            VirtualizingCellsControlChildFrame frame;

            if (cellArgs == null)
            {
                return false;
            }

            if (!cellArgs.VisibleColumn.IsVisible)
            {
                return false;
            }

            if (!cellArgs.VisibleRow.IsVisible)
            {
                return false;
            }

            if (cellArgs.HasVisuals)
            {
                return true;
            }

            // Set before the frame is created so the arrange pass receives the request to create
            // visuals for this cell.
            cellArgs.ShouldCreateVisuals = true;
            frame = this.CreateChildFrame(cellArgs, ElementsFrame);
            this.ArrangeCellChildren(cellArgs, frame);

            if (cellArgs.HasVisuals)
            {
                this.RenderCellArea(cellArgs.CellRowColumnIndex, cellArgs.OriginalCellRect);
            }

            return true;
        }
        /// <summary>
        /// Reinitializes the content of a cell that already has visuals. It does nothing when no
        /// args can be built, when the cell has no visuals, or when it lies in a visible
        /// overlapping range.
        /// </summary>
        public void RefreshCell(RowColumnIndex A_0)
        {
            ArrangeCellArgs cellArgs = this.CreateArrangeCellArgs(A_0);
            VirtualizingCellsControlChildFrame frame;

            if (cellArgs == null)
            {
                return;
            }

            if (!cellArgs.HasVisuals)
            {
                return;
            }
            
            if (cellArgs.VisibleoverlappingCellInfo != null)
            {
                return;
            }

            cellArgs.ShouldReinitializeContent = true;
            frame = this.CreateChildFrame(cellArgs, ElementsFrame);
            this.ArrangeCellChildren(cellArgs, frame);
        }

        /// <summary>
        /// The mode depends on enableRenderCellDrawingVisuals. When it is set, each child frame
        /// whose RenderedCells check passes for A_0 redraws the cell through RenderCell with rect
        /// A_1, and frames where either line lookup returns null are skipped. Otherwise A_1 is
        /// subtracted from clipVisual's clip.
        /// </summary>
        public void RenderCellArea(RowColumnIndex A_0, Rect A_1)
        {
            if (enableRenderCellDrawingVisuals)
            {
                foreach (Visual item in InnerFrame.Children)
                {
                    VirtualizingCellsControlChildFrame frame = item as VirtualizingCellsControlChildFrame;
                    if (frame == null)
                    {
                        continue;
                    }

                    if (!frame.RenderedCells.a(A_0))
                    {
                        continue;
                    }

                    VisibleLineInfo row = ScrollRows.b(A_0.RowIndex);
                    VisibleLineInfo column = ScrollColumns.b(A_0.ColumnIndex);
                    if (row == null || column == null)
                    {
                        continue;
                    }

                    RenderCellArgs args = new RenderCellArgs(this, row, column, A_1, CreateRenderCellInfo(row, column));
                    RenderCell(null, args);
                }

                return;
            }

            // With no clip yet, the clip starts as the full RenderSize. For example, at 800x600,
            // excluding (10,10,50,20) leaves the 800x600 rectangle with that hole in it. Each call
            // stores the combined geometry back, so holes accumulate across calls.
            Geometry geometry = clipVisual.Clip;
            if (geometry == null)
            {
                double x = 0;
                double y = 0;
                Size c = RenderSize;
                double width = c.Width;
                c = RenderSize;
                geometry = new RectangleGeometry(new Rect(x, y, width, c.Height));
            }

            geometry = Geometry.Combine(geometry, new RectangleGeometry(A_1), GeometryCombineMode.Exclude, null);
            clipVisual.Clip = geometry;
        }
        /// <summary>
        /// Takes the mouse position relative to this control and passes A_1 through unchanged to
        /// HitTestCell.
        /// </summary>
        public RowColumnIndex PointToCellRowColumnIndex(MouseEventArgs A_0, bool A_1)
        {
            Point position = A_0.GetPosition(this);
            return HitTestCell(position, A_1);
        }
        /// <summary>
        /// Returns Empty when either axis gives no line for the coordinate. With A_1 false the raw
        /// line indices are returned. With A_1 true a covered range takes precedence over an
        /// overlapping one, and each maps to its Top and Left.
        /// </summary>
        public RowColumnIndex HitTestCell(Point A_0, bool A_1)
        {
            VisibleLineInfo row = ScrollRows.d(A_0.Y);
            VisibleLineInfo column = ScrollColumns.d(A_0.X);

            if (row == null || column == null)
            {
                return RowColumnIndex.Empty;
            }

            if (!A_1)
            {
                return new RowColumnIndex(row.LineIndex, column.LineIndex);
            }

            CoveredCellInfo info = FindCoveredCell(row, column);
            if (info != null)
            {
                return new RowColumnIndex(info.Top, info.Left);
            }

            OverlappingCellInfo coveredCellInfo = this.FindOverlappingCell(row, column);
            if (coveredCellInfo != null)
            {
                return new RowColumnIndex(coveredCellInfo.Top, coveredCellInfo.Left);
            }

            return new RowColumnIndex(row.LineIndex, column.LineIndex);
        }
        /// <summary>
        /// Only covered ranges are considered here; an index outside any covered range, including
        /// one inside an overlapping range, is returned unchanged.
        /// </summary>
        public RowColumnIndex GetCoveredCellIndex(RowColumnIndex A_0)
        {
            CoveredCellInfo info = GetCoveredCell(A_0);
            if (info != null)
            {
                return new RowColumnIndex(info.Top, info.Left);
            }
            else
            {
                return A_0;
            }
        }

        /// <summary>
        /// The covered lookup runs only when a provider exists and is not empty. In every other
        /// case, including a line pair outside any covered range, render info is built for the
        /// lines' own indices.
        /// </summary>
        protected IRenderCellInfo CreateRenderCellInfo(VisibleLineInfo A_0, VisibleLineInfo A_1)
        {
            CoveredCellInfo coveredCellInfo;
            if (coveredCellsProvider == null)
            {
                return CreateRenderCellInfo(A_0.LineIndex, A_1.LineIndex);
            }

            if (!coveredCellsProvider.IsEmpty)
            {
                coveredCellInfo = this.FindCoveredCell(A_0, A_1);
                if (coveredCellInfo != null)
                {
                    return this.GetCoveredRenderCellInfo(coveredCellInfo);
                }
            }
            return CreateRenderCellInfo(A_0.LineIndex, A_1.LineIndex);
        }
        protected IRenderCellInfo GetCoveredRenderCellInfo(CoveredCellInfo A_0)
        {
            return CreateRenderCellInfo(A_0.Top, A_0.Left);
        }

        /// <summary>
        /// The base reset runs first. Then, only when A_0 is true, the references to the border
        /// ranges, the background visual and the covered span layout are dropped, and both scroll
        /// axes are disposed.
        /// </summary>
        public override void ResetScrollState(bool A_0)
        {
            base.ResetScrollState(A_0);
            if (A_0)
            {
                if (verticalBorderRanges != null)
                {
                    verticalBorderRanges = null;
                }

                if (horizontalBorderRanges != null)
                {
                    horizontalBorderRanges = null;
                }

                if (backgroundVisual != null)
                {
                    backgroundVisual = null;
                }

                if (this.coveredCellSpanLayout != null)
                {
                    this.coveredCellSpanLayout = null;
                }

                if (ScrollColumns != null)
                {
                    ScrollColumns.Dispose();
                }

                if (ScrollRows != null)
                {
                    ScrollRows.Dispose();
                }
            }
        }

        /// <summary>
        /// Registers the dependency properties once per type. The ArrangeCellArgs property is
        /// registered under the name "CellArgs". CellRowColumnIndex defaults to
        /// RowColumnIndex.Empty. ShowGridLines defaults to false and calls OnShowGridLinesChanged
        /// when its value changes.
        /// </summary>
        static VirtualizingCellsControl()
        {
            CellsControlProperty = DependencyProperty.Register("CellsControl", typeof(VirtualizingCellsControl), typeof(VirtualizingCellsControl), new FrameworkPropertyMetadata(null));
            CellUIElementProperty = DependencyProperty.Register("CellUIElement", typeof(UIElement), typeof(VirtualizingCellsControl), new FrameworkPropertyMetadata(null));
            ArrangeCellArgsProperty = DependencyProperty.Register("CellArgs", typeof(ArrangeCellArgs), typeof(VirtualizingCellsControl), new FrameworkPropertyMetadata(null));
            CellRowColumnIndexProperty = DependencyProperty.Register("CellRowColumnIndex", typeof(RowColumnIndex), typeof(VirtualizingCellsControl), new FrameworkPropertyMetadata(RowColumnIndex.Empty));
            RenderCellInfoProperty = DependencyProperty.Register("RenderCellInfo", typeof(IRenderCellInfo), typeof(VirtualizingCellsControl), new FrameworkPropertyMetadata(null));
            CellRendererProperty = DependencyProperty.Register("CellRenderer", typeof(ICellRenderer), typeof(VirtualizingCellsControl), new FrameworkPropertyMetadata(null));
            ShowGridLinesProperty = DependencyProperty.Register("ShowGridLines", typeof(bool), typeof(VirtualizingCellsControl), new PropertyMetadata(false,OnShowGridLinesChanged));
        }

        /// <summary>
        /// Border ranges belonging to one visible line and one cell side. Dispose only clears the
        /// line reference and leaves the ranges in the list.
        /// </summary>
        private class CellBorderRangeList : List<CellBorderRange>, IDisposable
        {
            internal VisibleLineInfo line;
            internal CellBorderSide side;

            public CellBorderRangeList(VisibleLineInfo A_0, CellBorderSide A_1)
            {
                line = A_0;
                side = A_1;
            }

            public void Dispose()
            {
                if (line != null)
                {
                    line = null;
                }
            }
        }
        /// <summary>
        /// A run of cell indices drawn with one pen. A new range starts and ends at A_1, so it
        /// spans a single index, and ToString then gives "Start: 4 End: 4" for A_1 = 4.
        /// </summary>
        private class CellBorderRange
        {
            internal Pen pen;
            internal int startIndex;
            internal int endIndex;

            public CellBorderRange(Pen A_0, int A_1)
            {
                pen = A_0;
                startIndex = A_1;
                this.endIndex = A_1;
            }

            public override string ToString()
            {
                return string.Format("Start: {0} End: {1}", startIndex, this.endIndex);
            }
        }
        /// <summary>
        /// Span info that also carries the brush used to paint the combined background.
        /// </summary>
        private class VisibleCombinedCellBackgroundInfo : VisibleCellSpanInfo
        {
            internal Brush brush;

            public VisibleCombinedCellBackgroundInfo(int A_0, int A_1, Brush A_2) : base(A_0, A_1)
            {
                brush = A_2;
            }

            public override string ToString()
            {
                return string.Format("a: {0}\r\n b: {1}\r\n c: {2}\r\n d: {3}\r\n e: {4}", base.a, b, this.c, dyo, brush);
            }
        }
        private partial class VisibleCellSpanLayout<T> : IEnumerable<T> where T : VisibleCellSpanInfo, new()
        {
            private VirtualizingCellsControl owner;
            /// <summary>
            /// Every entry that FillSpan writes is the type's default, which is null because T
            /// derives from a class.
            /// </summary>
            private List<T> spanCells = new List<T>();
            /// <summary>
            /// Holds one list per visible row. After RebuildSpans each list has at least as many
            /// entries as there are visible columns.
            /// </summary>
            private List<List<T>> spanRows = new List<List<T>>();
            private GetCellSpanDelegate getCellSpan;
            /// <summary>
            /// Set only by Invalidate; UpdateLayout does nothing while it is false.
            /// </summary>
            private bool isDirty;

            public VisibleCellSpanLayout(VirtualizingCellsControl A_0, GetCellSpanDelegate A_1)
            {
                owner = A_0;
                getCellSpan = A_1;
            }

            /// <summary>
            /// Throws while the owner is arranging cells, so the layout is never invalidated in the
            /// middle of an arrange pass. It marks the layout dirty only when span cells exist, so
            /// an empty layout stays clean.
            /// </summary>
            public void Invalidate()
            {
                if (owner.isArrangingCells)
                {
                    throw new InvalidOperationException();
                }

                if (spanCells.Count > 0)
                {
                    isDirty = true;
                }
            }
            /// <summary>
            /// Both axis properties read the owner's axes, so the span code always uses the same
            /// lines as the control.
            /// </summary>
            public ScrollAxisBase ScrollRows
            {
                get
                {
                    return owner.ScrollRows;
                }
            }
            public ScrollAxisBase ScrollColumns
            {
                get
                {
                    return owner.ScrollColumns;
                }
            }
            /// <summary>
            /// Adds lists until there is one per visible row, then resets every list to the visible
            /// column count. Extra lists are kept, so with 10 cached and 6 visible rows all 10 are
            /// reset. For example, 3 visible rows, none cached and 5 columns give three lists of
            /// five default entries, each new list being filled twice.
            /// </summary>
            public void RebuildSpans()
            {
                VisibleLinesCollection rows = ScrollRows.c();
                VisibleLinesCollection columns = ScrollColumns.c();

                int num = columns.Count;
                int num2 = rows.Count;

                while (spanRows.Count < num2)
                {
                    List<T> item = new List<T>();
                    this.FillSpan(item, num);
                    spanRows.Add(item);
                }

                for (int i = 0; i < spanRows.Count; i++)
                {
                    this.FillSpan(spanRows[i], num);
                }
            }
            /// <summary>
            /// Clears every existing entry to default, then pads up to A_1 entries. The list never
            /// shrinks, so a list of 8 with A_1 = 5 keeps 8 default entries.
            /// </summary>
            public void FillSpan(List<T> A_0, int A_1)
            {
                for (int i = 0; i < A_0.Count; i++)
                {
                    A_0[i] = default(T);
                }

                while (A_0.Count < A_1)
                {
                    A_0.Add(default(T));
                }
            }
            /// <summary>
            /// Does nothing unless Invalidate has marked the layout dirty; this method does not
            /// clear the flag.
            /// </summary>
            private void UpdateLayout()
            {
                if (!isDirty)
                {
                    return;
                }

                this.a(owner.RenderSize, false);
            }
        }
    }
}
