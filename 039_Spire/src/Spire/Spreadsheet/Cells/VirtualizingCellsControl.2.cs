/*
 * Paints the cell area of a virtualizing spreadsheet view onto a WPF DrawingContext. Merged-cell
 * and span backgrounds are drawn first. Rows are then drawn cell by cell, and covered-cell spans
 * are drawn whole. Each cell is rendered in one of three modes: background-only when a clip region
 * is active, into a cached per-cell DrawingVisual when drawing visuals are enabled, or directly
 * with edge clipping. The row and column visible-line collections supply every coordinate, and the
 * public invalidation methods only set dirty flags that later drawing reads.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Spire.Spreadsheet.Scroll;
using System.Windows;
using System.Windows.Media;

namespace Spire.Spreadsheet.Cells
{
    internal abstract partial class VirtualizingCellsControl : ScrollAxisControl
    {
        protected virtual void DrawCellSpanBackgrounds(DrawingContext context)
        {
            // Both lists are indexed by visible index, so info.Top, info.Bottom, info.Left and
            // info.Right must be positions within the current visible lines.
            VisibleLinesCollection clippedYLines = ScrollRows.GetVisibleLines();
            VisibleLinesCollection clippedXLines = ScrollColumns.GetVisibleLines();
            foreach (VisibleCombinedCellBackgroundInfo info in combinedCellBackgrounds)
            {
                VisibleLineInfo yScrollLine = clippedYLines[info.Top];
                VisibleLineInfo yLastScrollLine = clippedYLines[info.Bottom];
                VisibleLineInfo xScrollLine = clippedXLines[info.Left];
                VisibleLineInfo xLastScrollLine = clippedXLines[info.Right];
                // A span whose clipped right edge is not past its clipped left edge has no visible
                // width and is skipped; the same test follows for height.
                if (!(xLastScrollLine.ClippedCorner > xScrollLine.ClippedOrigin))
                    continue;
                if (!(yLastScrollLine.ClippedCorner > yScrollLine.ClippedOrigin))
                    continue;
                Rect clippedOrigin = WpfHelper.CreateRectFromBounds(
                    xScrollLine.ClippedOrigin,
                    yScrollLine.ClippedOrigin,
                    xLastScrollLine.ClippedCorner,
                    yLastScrollLine.ClippedCorner);
                Rect origin = WpfHelper.CreateRectFromBounds(
                    xScrollLine.Origin,
                    yScrollLine.Origin,
                    xLastScrollLine.Corner,
                    yLastScrollLine.Corner);
                // A solid brush looks the same at any size, and an unclipped span has identical
                // rectangles, so filling just the visible part is enough. Other brushes are mapped
                // over the rectangle they fill, so they are drawn over the full span inside a clip
                // to keep the same look while scrolled. For example, a gradient across columns 2–5
                // with column 2 scrolled half out still starts at column 2's true left edge.
                if (info.brush is SolidColorBrush || clippedOrigin == origin)
                {
                    context.DrawRectangle(info.brush, null, clippedOrigin);
                }
                else
                {
                    WpfHelper.PushRectClip(context, clippedOrigin);
                    context.DrawRectangle(info.brush, null, origin);
                    context.Pop();
                }
            }

            // Each inner list holds the span backgrounds of one row; unlike the first loop, these
            // carry a border pen as well as a fill.
            if (backgroundRows != null)
            {
                foreach (List<VisibleCellSpanBackgroundInfo> infoList in backgroundRows)
                {
                    foreach (VisibleCellSpanBackgroundInfo info in infoList)
                    {
                        Rect exactBounds = info.ExactBounds;
                        // When the span is partly off-view, its full exact bounds are drawn under
                        // the section's border-widening clip, so the pen stroke is cut at the
                        // section edge rather than redrawn at the clipped edge.
                        if (info.ClippedBounds != exactBounds)
                        {
                            Rect clip = base.GetBorderWideningClip(info.RowSection, info.ColumnSection);
                            PushClipRect(context, clip);
                            context.DrawRectangle(info.CellSpanBackground.Background, info.CellSpanBackground.Border, exactBounds);
                            context.Pop();
                        }
                        else
                        {
                            context.DrawRectangle(info.CellSpanBackground.Background, info.CellSpanBackground.Border, exactBounds);
                        }
                    }
                }
            }
        }

        protected virtual void DrawRows(DrawingContext context)
        {
            // Bottom-right corner of the view in scroll coordinates, passed through to every row.
            Point viewCorner = new Point(ScrollColumns.ViewCorner, ScrollRows.ViewCorner);

            VisibleLinesCollection clippedYLines = ScrollRows.GetVisibleLines();

            double viewportWidth = ScrollColumns.ViewSize;
            // Both counters advance once per call, so each draw pass can be told apart from the
            // previous one.
            arrangePassId++;
            drawCount++;
            // A positive top or bottom margin lets rows at that edge count as edge-clipped; with
            // zero margin an edge row is drawn unclipped.
            bool renderTop = Margin.Top > 0.0;
            bool renderBottom = Margin.Bottom > 0.0;

            foreach (VisibleLineInfo yLine in clippedYLines)
            {
                // Hidden rows of zero height produce nothing and are skipped.
                if (yLine.Size == 0)
                    continue;

                bool clipRow;
                // With no clip region and drawing visuals enabled, cells draw into their own
                // visuals, so a clip pushed here would not reach them. With a null context there
                // is nothing to push onto, and the later Pop would fail.
                if (!hasClipRegion && enableRenderCellDrawingVisuals)
                    clipRow = false;
                else if (context == null)
                    clipRow = false;
                else
                    clipRow = yLine.IsEdgeClipped(renderTop, renderBottom);

                if (clipRow)
                {
                    // The clip spans the full viewport width and only the visible part of the row;
                    // the Pop below must pair with this push.
                    PushClipRect(
                        context,
                        new Rect(
                            0,
                            yLine.ClippedOrigin,
                            viewportWidth,
                            yLine.ClippedSize));
                }

                DrawRowCells(context, yLine, viewCorner);

                if (clipRow)
                {
                    context.Pop();
                }
            }
        }

        internal virtual void DrawRowCells(DrawingContext context, VisibleLineInfo yLine, Point viewCorner)
        {
            // Built from the unclipped row origin and size, so cells keep their full height even
            // when the row is partly scrolled out.
            Rect lineRect = new Rect(
                0,
                yLine.Origin,
                ScrollColumns.ViewSize,
                yLine.Size);

            VisibleLinesCollection clippedXLines = ScrollColumns.GetVisibleLines();
            foreach (VisibleLineInfo xScrollLine in clippedXLines)
            {
                // Cells inside a covered span or an overlapping region are not drawn here; covered
                // spans are drawn whole by DrawCoveredCells.
                if (GetCoveredCellInfo(yLine, xScrollLine) != null)
                    continue;
                if (GetOverlappingCellInfo(yLine, xScrollLine) != null)
                    continue;

                // lineRect is reused across columns, but Rect is a struct, so each RenderCellArgs
                // receives its own copy with this column's origin and width.
                lineRect.X = xScrollLine.Origin;
                lineRect.Width = xScrollLine.Size;
                IRenderCellInfo cellInfoCopy = CreateRenderCellInfo(yLine, xScrollLine);
                RenderCellArgs cellArgs = new RenderCellArgs(this, yLine, xScrollLine, lineRect, cellInfoCopy);
                RenderCell(context, cellArgs);
            }
        }

        protected void RenderCell(DrawingContext context, RenderCellArgs cellArgs)
        {
            VisibleLineInfo colInfo = cellArgs.VisibleColumn;

            bool renderLeft = Margin.Left > 0.0;
            bool renderRight = Margin.Right > 0.0;

            // With a clip region, only the background fill is drawn, through DrawCellBorder; cell
            // content is not rendered in this mode.
            if (hasClipRegion)
            {
                Rect cellClipRect = cellArgs.CellClipRect;
                if (AllowBorderRounding && colInfo.IsClipped)
                {
                    cellClipRect = new Rect(cellClipRect.Left, cellClipRect.Top, cellClipRect.Width, cellClipRect.Height);
                    // Inflating by 0.5 vertically grows the height by 1 in total: a rect at Y=20
                    // with height 18 becomes Y=19.5, height 19. This covers gaps that rounding can
                    // leave between rows.
                    cellClipRect.Inflate(0.0, 0.5);
                }
                bool clipCell = colInfo.IsEdgeClipped(renderLeft, renderRight);
                if (clipCell)
                {
                    PushClipRect(context, cellClipRect);
                }
                DrawCellBorder(context, cellArgs);
                if (clipCell)
                {
                    context.Pop();
                }
            }
            else if (enableRenderCellDrawingVisuals)
            {
                // Each cell gets a child frame under InnerFrame, and its cached visual is redrawn
                // only when the cache reports a change. Disposing the context opened by RenderOpen
                // commits the new drawing.
                VirtualizingCellsControlChildFrame cachedVisual = CreateChildFrame(cellArgs, InnerFrame);
                DrawingVisual drawingVisual;
                if (cachedVisual.RenderedCells.CheckIfCachedVisualNeedsRerender(cellArgs, out drawingVisual))
                {
                    using (DrawingContext drawingContext = drawingVisual.RenderOpen())
                    {
                        DrawCellContent(drawingContext, cellArgs);
                    }
                }
            }
            else
            {
                // Direct mode: column-edge clipping uses the left and right margins, just as
                // DrawRows uses top and bottom for rows.
                bool clipCell = colInfo.IsEdgeClipped(renderLeft, renderRight);
                if (clipCell)
                {
                    PushClipRect(context, cellArgs.CellClipRect);
                }
                DrawCellContent(context, cellArgs);
                if (clipCell)
                {
                    context.Pop();
                }
            }
        }

        internal virtual void DrawCellContent(DrawingContext drawingContext, RenderCellArgs cellArgs)
        {
            Rect cellRect = cellArgs.CellRect;
            // The rect is checked before and after the span adjustment, because the adjustment can
            // shrink a valid rect to empty.
            if (cellRect.IsEmpty)
                return;

            // The adjusted rect is written back into cellArgs, so the renderer and anything
            // reading cellArgs later see the span-adjusted bounds.
            cellArgs.CellRect = cellArgs.ApplyCellSpanToRectSizeAdjust(cellArgs.CellRect, cellArgs.CellInfo.GetCellSpanAdjust());
            cellRect = cellArgs.CellRect;
            if (cellRect.IsEmpty)
                return;

            // A null renderer means the cell has no content to draw and is silently skipped.
            ICellRenderer renderer = CreateCellRenderer(cellArgs.CellInfo);
            if (renderer != null)
            {
                renderer.Render(drawingContext, cellArgs);
            }
        }

        protected virtual void DrawCoveredCell(DrawingContext context, VisibleCoveredCellInfo info, RenderCellArgs cellArgs)
        {
            int cclRow, cclColumn;
            System.Windows.Media.Brush brush = null;
            bool skipBackground = false;

            if (info != null)
            {
                // Visits every cell of the inclusive span column by column. For example, Left=2,
                // Right=3, Top=Bottom=5 visits (5,2) then (5,3). Each visited cell writes the
                // typical span adjustment back into cellArgs.CellRect and fills it.
                for (cclColumn = info.Left; cclColumn <= info.Right; cclColumn++)
                {
                    for (cclRow = info.Top; cclRow <= info.Bottom; cclRow++)
                    {
                        ResolveCellBrush(cellArgs.CellInfo, cclRow, cclColumn, out brush, out skipBackground);
                        if (skipBackground)
                            continue;
                        cellArgs.CellRect = cellArgs.ApplyCellSpanToRectSizeAdjust(cellArgs.CellRect, cellArgs.CellInfo.GetCellSpanTypicalAdjust());
                        context.DrawRectangle(brush, null, cellArgs.CellRect);
                    }
                }
            }
        }

        protected virtual void DrawOverlappingCell(DrawingContext context, VisibleOverlappingCellInfo info, RenderCellArgs cellArgs)
        {
            int cclRow, cclColumn;
            System.Windows.Media.Brush brush = null;
            bool skipBackground = false;

            if (info != null)
            {
                // Same inclusive column-then-row walk as DrawCoveredCell, applied to an
                // overlapping region.
                for (cclColumn = info.Left; cclColumn <= info.Right; cclColumn++)
                {
                    for (cclRow = info.Top; cclRow <= info.Bottom; cclRow++)
                    {
                        ResolveCellBrush(cellArgs.CellInfo, cclRow, cclColumn, out brush, out skipBackground);
                        if (skipBackground)
                            continue;
                        cellArgs.CellRect = cellArgs.ApplyCellSpanToRectSizeAdjust(cellArgs.CellRect, cellArgs.CellInfo.GetCellSpanTypicalAdjust());
                        context.DrawRectangle(brush, null, cellArgs.CellRect);
                    }
                }
            }
        }

        /// <summary>
        /// Despite the name, this fills the cell rectangle with its background brush and draws no
        /// pen.
        /// </summary>
        protected virtual void DrawCellBorder(DrawingContext drawingContext, RenderCellArgs cellArgs)
        {
            System.Windows.Media.Brush brush = null;
            bool skipBackground = false;
            // The background is skipped when no brush exists or when the cell belongs to the
            // active span and already uses the active brush.
            ResolveArgsBrush(cellArgs, out brush, out skipBackground);
            if (skipBackground)
                return;

            cellArgs.CellRect = cellArgs.ApplyCellSpanToRectSizeAdjust(cellArgs.CellRect, cellArgs.CellInfo.GetCellSpanTypicalAdjust());
            Rect cellRect = cellArgs.CellRect;
            if (AllowBorderRounding)
            {
                cellRect = new Rect(cellRect.Left, cellRect.Top, cellRect.Width, cellRect.Height);
                cellRect.Inflate(0.0, 0.5);
            }
            drawingContext.DrawRectangle(brush, null, cellRect);
        }

        private void ResolveCellBrush(IRenderCellInfo cellInfo, int visibleRow, int visibleColumn, out System.Windows.Media.Brush brush, out bool skipBackground)
        {
            brush = this.CreateBackgroundBrush(cellInfo, false);
            // Skipping requires all of the following: border index groups exist, this cell's group
            // entry equals activeSpanIndex, and the normal brush compares equal to the one created
            // with the second argument true. Otherwise a non-null brush is drawn.
            skipBackground = (brush == null) || ((this.borderIndexGroups.Count > 0) && (this.borderIndexGroups[visibleRow][visibleColumn] == this.activeSpanIndex) && (brush == this.CreateBackgroundBrush(cellInfo, true)));
        }

        private void ResolveArgsBrush(RenderCellArgs cellArgs, out System.Windows.Media.Brush brush, out bool skipBackground)
        {
            this.ResolveCellBrush(cellArgs.CellInfo, cellArgs.VisibleRow.VisibleIndex, cellArgs.VisibleColumn.VisibleIndex, out brush, out skipBackground);
        }

        public void InvalidateCells(int srcRow, int srcColumn)
        {
            // Without border index groups there is nothing to refresh; cells outside the visible
            // lines are ignored too.
            if (this.borderIndexGroups.Count <= 0)
                return;
            VisibleLineInfo yScrollLine = ScrollRows.GetVisibleLineAtLineIndex(srcRow);
            VisibleLineInfo xScrollLine = ScrollColumns.GetVisibleLineAtLineIndex(srcColumn);
            if (yScrollLine == null || xScrollLine == null)
                return;
            // Only sets a flag; no drawing happens here.
            this.isCoveredCellsDirty = true;
        }

        public void MarkScrollDirty(RowColumnIndex index)
        {
            MarkScrollDirty(index.RowIndex, index.ColumnIndex);
        }

        public void MarkScrollDirty(int srcRow, int srcColumn)
        {
            // Like InvalidateCells, this acts only when the row and column are currently visible,
            // then sets bordersReady.
            VisibleLineInfo yScrollLine = ScrollRows.GetVisibleLineAtLineIndex(srcRow);
            VisibleLineInfo xScrollLine = ScrollColumns.GetVisibleLineAtLineIndex(srcColumn);
            if (yScrollLine == null || xScrollLine == null)
                return;
            this.bordersReady = true;
        }

        public void InvalidateCellsAt(RowColumnIndex associatedRowColumnIndex)
        {
            InvalidateCells(associatedRowColumnIndex.RowIndex, associatedRowColumnIndex.ColumnIndex);
        }

        public void ClearCellIndex(RowColumnIndex associatedRowColumnIndex)
        {
        }

        protected virtual void DrawCoveredCells(DrawingContext context)
        {
            // With no covered-span layout, no covered cells are drawn.
            if (coveredCellSpanLayout == null)
                return;

            // Advances the same pass counter that DrawRows advances.
            this.arrangePassId++;
            foreach (VisibleCoveredCellInfo info in coveredCellSpanLayout)
            {
                // some cells in the rows were not measured
                if (info.IsAmbiguousSection)
                    continue;
                // The span's top-left visible lines identify the cell whose info and style drive
                // the whole span.
                VisibleLineInfo yScrollLine = ScrollRows.GetVisibleLines()[info.Top];
                VisibleLineInfo xScrollLine = ScrollColumns.GetVisibleLines()[info.Left];
                // ExactBounds gives the span's full, unclipped rectangle, not a single cell's.
                Rect origRect = info.ExactBounds;
                IRenderCellInfo cellInfoCopy = CreateRenderCellInfo(yScrollLine, xScrollLine);
                RenderCellArgs cellArgs = new RenderCellArgs(this, yScrollLine, xScrollLine, origRect, cellInfoCopy);
                cellArgs.VisibleCoveredCellInfo = info;
                // The mode choice matches RenderCell: a direct draw when clipping or with visuals
                // disabled, otherwise a cached visual that is redrawn only when needed.
                if (hasClipRegion || !enableRenderCellDrawingVisuals)
                {
                    RenderCoveredCell(context, info, cellArgs);
                }
                else
                {
                    VirtualizingCellsControlChildFrame innerFrame = CreateChildFrame(cellArgs, InnerFrame);
                    DrawingVisual drawingVisual;
                    if (innerFrame.RenderedCells.CheckIfCachedVisualNeedsRerender(cellArgs, out drawingVisual))
                    {
                        using (DrawingContext drawingContext = drawingVisual.RenderOpen())
                        {
                            RenderCoveredCell(drawingContext, info, cellArgs);
                        }
                    }
                }
            }
        }
    }
}
