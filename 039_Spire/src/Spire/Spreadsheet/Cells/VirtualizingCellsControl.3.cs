/*
 * Draws a virtualized grid's cell borders and its covered and overlapping cells through a WPF
 * DrawingContext. RenderCells rebuilds border ranges when bordersReady is set, empties each child
 * frame's first visual, then runs the horizontal and vertical border passes. Border segments that
 * meet a view edge with a dashed pen go into a child frame's visual; all other segments go
 * straight to the main context, cut to their visible bounds. A child frame's drawing context is
 * opened on first use and kept on the frame until CloseChildDrawingContexts closes it at the end
 * of RenderCells.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Threading;
using Spire.Spreadsheet.Scroll;

namespace Spire.Spreadsheet.Cells
{
	internal abstract partial class VirtualizingCellsControl : ScrollAxisControl
	{
		/// <summary>
		/// A clip is only considered when a clip region exists or cell drawing visuals are off, and
		/// it is pushed only when the clipped bounds differ from the exact bounds. The matching Pop
		/// at the end keeps the context's push stack balanced.
		/// </summary>
		private void RenderCoveredCell(DrawingContext dc, VisibleCoveredCellInfo ccell, RenderCellArgs renderArgs)
		{
			bool isClipped;
			if (hasClipRegion || !enableRenderCellDrawingVisuals)
				isClipped = (ccell.ClippedBounds != ccell.ExactBounds);
			else
				isClipped = false;

			if (isClipped)
				PushClipRect(dc, ccell.ClippedBounds);

			if (hasClipRegion)
				DrawCoveredCell(dc, ccell, renderArgs);
			else
				DrawCellContent(dc, renderArgs);

			if (isClipped)
				dc.Pop();
		}


		/// <summary>
		/// Does nothing when there is no overlapping-cell layout. drawCount goes up once per call,
		/// not once per cell.
		/// </summary>
		protected virtual void RenderOverlappingCells(DrawingContext dc)
		{
			if(null == overlappingCellSpanLayout)
				return;

			Point p = new Point(ScrollColumns.ViewCorner, ScrollRows.ViewCorner);
			VisibleLinesCollection rows = ScrollRows.c();
			Size s = ScrollColumns.ViewSize;
			drawCount++;

			foreach (VisibleOverlappingCellInfo cellInfo in overlappingCellSpanLayout)
			{
				if (cellInfo.IsAmbiguousSection)
					continue;

				// Position comes from the overlapping cell when one is set, otherwise from the
				// section itself.
				int y = (cellInfo.OverlappingCell == null)
					? cellInfo.Top
					: cellInfo.OverlappingCell.Top;
				VisibleLineInfo before = new VisibleLineInfo(y);

				int x = (cellInfo.OverlappingCell == null)
					? cellInfo.Left
					: cellInfo.OverlappingCell.Left;
				VisibleLineInfo after = new VisibleLineInfo(x);
				overlappingCellSpanLayout.CalculateLineIndex(before, after);

				RenderOverlappingCell(dc, cellInfo, before, after);
			}
		}

		/// <summary>
		/// Same clip-then-draw-then-pop pattern as RenderCoveredCell, applied to an overlapping
		/// cell.
		/// </summary>
		private void RenderOverlappingCell(DrawingContext dc, VisibleOverlappingCellInfo ccell, RenderCellArgs renderArgs)
		{
			bool isClipped;
			if (hasClipRegion || !enableRenderCellDrawingVisuals)
				isClipped = ccell.ClippedBounds != ccell.ExactBounds;
			else
				isClipped = false;

			if (isClipped)
				PushClipRect(dc, ccell.ClippedBounds);

			if (hasClipRegion)
				DrawOverlappingCell(dc, ccell, renderArgs);
			else
				DrawCellContent(dc, renderArgs);

			if (isClipped)
				dc.Pop();
		}

		protected virtual void RenderCells(DrawingContext dc)
		{
			if (bordersReady)
				BuildBorderRanges(RenderSize);

			// Removing each frame's first visual drops the previous pass's dashed borders, so
			// OpenChildDrawingContext adds a fresh visual for this pass.
			ClearChildFrames();
			VisibleLinesCollection rows = ScrollRows.c();
			VisibleLinesCollection columns = ScrollColumns.c();

			// The pass drawn second lands on top where lines cross, so the order flips when
			// rendering is suspended.
			if (IsRenderingSuspended())
			{
				DrawVerticalBorders(dc, rows, columns);
				DrawHorizontalBorders(dc, rows, columns);
			}
			else
			{
				DrawHorizontalBorders(dc, rows, columns);
				DrawVerticalBorders(dc, rows, columns);
			}

			// Must follow both border passes, because a DrawingVisual's content is only committed
			// when its context is closed.
			CloseChildDrawingContexts();
		}

		protected virtual bool IsRenderingSuspended()
		{
			return false;
		}

		/// <summary>
		/// Returns the frame's open context if there is one; otherwise it reuses the frame's first
		/// visual or adds a NoHitTestDrawingVisual, and opens it with RenderOpen, which replaces
		/// that visual's earlier content.
		/// </summary>
		private DrawingContext OpenChildDrawingContext(VirtualizingCellsControlChildFrame child)
		{
			if (null == child.DrawingContext)
			{
				DrawingVisual dv;
				if (child.Children.Count == 0)
				{
					dv = new NoHitTestDrawingVisual();
					child.Children.Add(dv);
				}
				else
					dv = (DrawingVisual)child.Children[0];
				child.DrawingContext = dv.RenderOpen();
			}
			return child.DrawingContext;
		}


		private void CloseChildDrawingContexts()
		{
			foreach (VirtualizingCellsControlChildFrame child in cellVisualContainer.Children)
			{
				if(null != child.DrawingContext)
				{
					child.DrawingContext.Close();
					child.DrawingContext = null;
				}
			}
		}
		private void ClearChildFrames()
		{
			foreach (VirtualizingCellsControlChildFrame child in cellVisualContainer.Children)
			{
				// Only index 0 is removed, matching OpenChildDrawingContext, which draws into the
				// visual at index 0.
				if(child.Children.Count > 0)
					child.Children.RemoveAt(0);
			}
		}


		internal void DrawVerticalBorders(DrawingContext dc, VisibleLinesCollection rows,
											VisibleLinesCollection columns)
		{
			// A positive margin on a side is passed to the edge hit tests for that side.
			bool renderLeft = Margin.Left > 0;
			bool renderRight = Margin.Right > 0;
			foreach (CellBorderRangeList ranges in verticalBorderRanges)
			{
				VisibleLineInfo cellVert = ranges.line;
				CellBorderSide side = ranges.side;

				// Top borders of a line clipped at its origin and Bottom borders of a line clipped
				// at its corner are skipped, as they fall outside the view.
				if (side == CellBorderSide.Top && cellVert.IsClippedOrigin)
					continue;
				if (side == CellBorderSide.Bottom && cellVert.IsClippedCorner)
					continue;

				foreach (CellBorderRange range in ranges)
				{
					VisibleLineInfo isCurrentVert = columns[range.startIndex];
					VisibleLineInfo isCurrentHorz = columns[range.endIndex];

					bool nonSolidDashing = false;
					// A segment counts as dashed only when it touches a view edge and its pen is
					// not solid; everything else is drawn on dc from clipped positions, so it
					// stops at the visible edge.
					if (isCurrentVert.HitTestOrigin(renderLeft) || isCurrentHorz.HitTestCorner(renderRight))
						nonSolidDashing = range.pen.DashStyle != DashStyles.Solid;

					if(!nonSolidDashing)
					{
						Rect bounds = WpfHelper.CreateRectFromBounds(isCurrentVert.ClippedOrigin, cellVert.Origin,
								isCurrentHorz.ClippedCorner, cellVert.Corner);

						DrawCellBorder(dc, bounds, bounds, side, range.pen);
						continue;
					}

					// Dashed edge segments use unclipped Origin and Corner, so the dash pattern is
					// laid out from the line's true start rather than from the clipped edge. They
					// are drawn into a child frame picked by the header and footer flags.
					Rect r = WpfHelper.CreateRectFromBounds(isCurrentVert.Origin, cellVert.Origin,
								isCurrentHorz.Corner, cellVert.Corner);

					bool isHeader = isCurrentVert.IsHeader;
					bool isFooter = isCurrentHorz.IsFooter;
					VirtualizingCellsControlChildFrame border = getBorderBottomCell(isHeader, true, isFooter, true, cellVisualContainer);
					DrawingContext ddc = OpenChildDrawingContext(border);
					DrawCellBorder(ddc, r,
								r, side, range.pen);
				}
			}
		}

		internal void DrawHorizontalBorders(DrawingContext dc, VisibleLinesCollection rows,
											VisibleLinesCollection columns)
		{
			// Mirrors DrawVerticalBorders with rows in place of columns, top and bottom margins,
			// and Left and Right sides.
			bool renderTop = Margin.Top > 0;
			bool renderBottom = Margin.Bottom > 0;
			foreach (CellBorderRangeList ranges in horizontalBorderRanges)
			{
				VisibleLineInfo cellVert = ranges.line;
				CellBorderSide side = ranges.side;

				if (side == CellBorderSide.Left && cellVert.IsClippedOrigin)
					continue;
				if (side == CellBorderSide.Right && cellVert.IsClippedCorner)
					continue;

				foreach (CellBorderRange range in ranges)
				{
					VisibleLineInfo isCurrentVert = rows[range.startIndex];
					VisibleLineInfo isCurrentHorz = rows[range.endIndex];

					bool nonSolidDashing = false;
					if (isCurrentVert.HitTestOrigin(renderTop) || isCurrentHorz.HitTestCorner(renderBottom))
						nonSolidDashing = range.pen.DashStyle != DashStyles.Solid;

					if(!nonSolidDashing)
					{
						Rect bounds = WpfHelper.CreateRectFromBounds(cellVert.Origin, isCurrentVert.ClippedOrigin,
								cellVert.Corner, isCurrentHorz.ClippedCorner);

						DrawCellBorder(dc, bounds, bounds, side, range.pen);
						continue;
					}

					Rect r = WpfHelper.CreateRectFromBounds(cellVert.Origin, isCurrentVert.Origin,
								cellVert.Corner, isCurrentHorz.Corner);

					bool isHeader = isCurrentVert.IsHeader;
					bool isFooter = isCurrentHorz.IsFooter;
					// The header and footer flags go into the opposite argument slots from the
					// vertical pass.
					VirtualizingCellsControlChildFrame border = getBorderBottomCell(true, isHeader, true, isFooter, cellVisualContainer);
					DrawingContext ddc = OpenChildDrawingContext(border);
					DrawCellBorder(ddc, r,
								r, side, range.pen);
				}
			}
		}

		protected void PushClipRect(DrawingContext dc, Rect rect)
		{
			// The geometry is frozen before pushing; every push needs a dc.Pop from the caller.
			RectangleGeometry clip = new RectangleGeometry(rect);
			clip.Freeze();
			dc.PushClip(clip);
		}

		protected void PushClipExcludingRect(DrawingContext dc, Rect rect, Rect exclusion)
		{
			RectangleGeometry regionClipGeometry = new RectangleGeometry(rect);
			regionClipGeometry.Freeze();

			// With an empty exclusion, the clip is just the rectangle.
			if (exclusion.IsEmpty)
			{
				dc.PushClip(regionClipGeometry);
				return;
			}

			RectangleGeometry indexClipGeometry = new RectangleGeometry(exclusion);
			indexClipGeometry.Freeze();

			// Exclude keeps the rectangle minus the exclusion. For example, rect (0,0,100,20) with
			// exclusion (0,0,30,20) leaves x from 30 to 100.
			CombinedGeometry combinedGeometry = new CombinedGeometry(GeometryCombineMode.Exclude,
				regionClipGeometry, indexClipGeometry);
			combinedGeometry.Freeze();

			dc.PushClip(combinedGeometry);
		}

		protected virtual void DrawCellBorder(DrawingContext dc, Rect lineSegment,
			Rect behindBorder, CellBorderSide side, Pen pen)
		{
			// A zero width returns before any side is checked, so a Left or Right segment with
			// zero width draws nothing either.
			if(lineSegment.Width == 0)
				return;

			if(pen.Brush == null)
				return;

			// A zero-thickness pen with grid lines shown is turned into a light grey 0.5 line. The
			// passed pen object itself is changed, so its later uses keep these values.
			if(pen.Thickness == 0.0 && ShowGridLines)
			{
				pen.Brush = new SolidColorBrush(Color.FromArgb(255, 218, 220, 221));
				pen.Thickness = 0.5;
			}

			// Math.Round rounds halves to even, so (10.4, 5.6, 20.5, 0) becomes (10, 6, 20, 0).
			lineSegment = new Rect(Math.Round(lineSegment.Left),
								   Math.Round(lineSegment.Top),
								   Math.Round(lineSegment.Width),
								   Math.Round(lineSegment.Height));

			// Each side draws one edge of the rounded rectangle; any other side value draws
			// nothing.
			switch (side)
			{
				case CellBorderSide.Top:
					dc.DrawLine(pen, lineSegment.TopLeft, lineSegment.TopRight);
					break;
				case CellBorderSide.Left:
					dc.DrawLine(pen, lineSegment.TopLeft, lineSegment.BottomLeft);
					break;
				case CellBorderSide.Bottom:
					dc.DrawLine(pen, lineSegment.BottomLeft, lineSegment.BottomRight);
					break;
				case CellBorderSide.Right:
					dc.DrawLine(pen, lineSegment.TopRight, lineSegment.BottomRight);
					break;
			}
		}
	}
}
