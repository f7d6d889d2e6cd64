/*
 * Draws an axis line and its tick labels onto a canvas, then hands the same offset and tick count
 * to DrawDashedPath. The title box's limits and zoom level give a fraction along the axis range,
 * which becomes a pixel offset from the grid style margin. The line is drawn shifted by that
 * offset, at its unshifted corners, or both. Each label gets a rectangle beside the line, chosen
 * by the line's slope and direction, and is drawn by DrawAlignedText.
 */
using System;
using System.Xml.Serialization;
using System.Drawing;

internal partial struct CellRenderer3
{
	internal static void LayoutLabels(Canvas canvas, ChartLayout layout)
	{
		// Nothing is drawn, not even the line, when the plot area reports valid bounds.
		if (layout.Model().GetPlotArea().HasValidBounds())
		{
			return;
		}
		ChartView view = layout.Model();
		view.GetGridStyle();
		PointF[] corners = ChartLabelLayout.GetEdgeCorners(view);
		ChartLayout titleBox = view.GetTitleBox();
		double lower = titleBox.EffectiveLowerLimit();
		double upper = titleBox.EffectiveUpperLimit();
		double position = titleBox.EffectiveZoomLevel();
		bool crossesAtEdge = false;
		// When set, this suppresses the labels above the line in the negative legend width branch.
		if (titleBox.BottomMargin() == titleBox.ZoomLevel())
		{
			crossesAtEdge = true;
		}
		// The position is measured from the lower limit under FitToPage and from the upper one
		// otherwise. For example, lower 10, upper 0, zoom 5 and margin 100 give 5 / 10 * 100 = 50
		// pixels, truncated toward zero.
		if (titleBox.FitToPage())
		{
			position = lower - position;
		}
		else
		{
			position -= upper;
		}
		int offset = (int)(position / (lower - upper) * view.GetGridStyle().Margin());
		if (offset != 0 || view.GetLegendWidth() < 0)
		{
			// The shifted axis line is skipped for a zero offset only when the edge line below is
			// drawn, so the same line is not drawn twice.
			LineStyleRenderer.DrawLineCoords(canvas, corners[0].X, corners[0].Y - offset, corners[1].X, corners[1].Y - offset, layout.PrimaryAxis());
		}
		if (view.GetLegendWidth() >= 0)
		{
			LineStyleRenderer.DrawLineCoords(canvas, corners[0].X, corners[0].Y, corners[1].X, corners[1].Y, layout.PrimaryAxis());
		}
		// Under NextToAxis the corners move with the shifted line, so the labels follow it.
		if (layout.Scaling() == Alignment6.NextToAxis)
		{
			corners[0].Y -= offset;
			corners[1].Y -= offset;
		}
		view.GetDataSeries();
		TextStyle textStyle = layout.Renderer();
		view.GetDataSeries().FirstGroups();
		float gap = layout.Renderer().MeasuredWidth();
		double angle;
		// A vertical line takes a right angle here, because the slope would divide by zero.
		if (corners[1].X == corners[0].X)
		{
			angle = 1.5707963267948966;
		}
		else
		{
			// The absolute value keeps the angle between 0 and a right angle, whatever the line's
			// direction.
			angle = Math.Atan(Math.Abs((corners[0].Y - corners[1].Y) / (corners[1].X - corners[0].X)));
		}
		// For example, corners (0,0) and (100,10) give atan(0.1) ≈ 5.71°, which rounds to 6.
		int degrees = DrawingUtils.RoundHalfUp(180.0 * angle / Math.PI);
		bool nearlyFlat = false;
		if (degrees <= DrawingUtils.DefaultHeight)
		{
			nearlyFlat = true;
		}
		// The line is cut into one slot per tick value, and each label centres in its slot. With X
		// from 0 to 400 and 4 ticks, stepX is 100 and slot 1 centres at 150. With no ticks the
		// loop never runs.
		float stepX = (corners[1].X - corners[0].X) / layout.tickValues.Count;
		float stepY = (corners[1].Y - corners[0].Y) / layout.tickValues.Count;
		PatternKind horizontal = PatternKind.Center;
		PatternKind vertical = PatternKind.Center;
		for (int index = 0; index < layout.tickValues.Count; index++)
		{
			int labelIndex = index;
			// FitToPage reverses which value goes in each slot, but the position still comes from
			// index.
			if (layout.FitToPage())
			{
				labelIndex = layout.tickValues.Count - 1 - index;
			}
			string text = FormatAxisLabel(layout, layout.tickValues[labelIndex]);
			// Only every Copies-th value is labelled (Copies 2 labels values 0, 2, 4 and so on).
			// With Scaling None no label is drawn.
			if (layout.Scaling() == Alignment6.None || labelIndex % layout.Copies() != 0)
			{
				continue;
			}
			RectangleF bounds = RectangleF.Empty;
			horizontal = PatternKind.Center;
			vertical = PatternKind.Center;
			float centerX = corners[0].X + index * stepX + stepX / 2f;
			// With a non-negative legend width the labels sit below the line, with their top edge
			// one gap below it.
			if (view.GetLegendWidth() >= 0)
			{
				if (corners[0].Y == corners[1].Y)
				{
					bounds.X = centerX - layout.tickWidth / 2f;
					bounds.Y = corners[0].Y + gap;
					vertical = PatternKind.Top;
					bounds.Width = layout.tickWidth;
					bounds.Height = layout.tickHeight;
				}
				else if (nearlyFlat)
				{
					bounds.X = centerX - layout.tickWidth / 2f;
					bounds.Y = corners[0].Y + index * stepY + stepY / 2f;
					bounds.Y += gap;
					vertical = PatternKind.Top;
					bounds.Width = layout.tickWidth;
					bounds.Height = layout.tickHeight;
				}
				else
				{
					// This is the horizontal distance that keeps half the label height plus the
					// gap clear of a sloped line. At 45°, a tickHeight of 20 and a gap of 5 give
					// 10 + 5/0.707 ≈ 17.07.
					float shift = (float)(layout.tickHeight / 2f / Math.Tan(angle) + gap / Math.Sin(angle));
					// The signs of the steps give the line's direction, and that picks the side
					// for the label. A label on the left is right-aligned, and one on the right is
					// left-aligned.
					if (stepX > 0f && stepY > 0f)
					{
						bounds.X = centerX - shift - layout.tickWidth;
						horizontal = PatternKind.Right;
					}
					else if (stepX < 0f && stepY > 0f)
					{
						bounds.X = centerX + shift;
						horizontal = PatternKind.Left;
					}
					else if (stepX < 0f && stepY < 0f)
					{
						bounds.X = centerX - shift - layout.tickWidth;
						horizontal = PatternKind.Right;
					}
					else
					{
						bounds.X = centerX + shift;
						horizontal = PatternKind.Left;
					}
					bounds.Y = corners[0].Y + index * stepY + stepY / 2f - layout.tickHeight / 2f;
					bounds.Width = layout.tickWidth;
					bounds.Height = layout.tickHeight;
				}
			}
			else if (!crossesAtEdge && layout.Scaling() == Alignment6.NextToAxis)
			{
				if (corners[0].Y == corners[1].Y)
				{
					bounds.X = centerX - layout.tickWidth / 2f;
					bounds.Y = corners[0].Y - layout.tickHeight - gap;
					vertical = PatternKind.Bottom;
					bounds.Width = layout.tickWidth;
					bounds.Height = layout.tickHeight;
				}
				else if (nearlyFlat)
				{
					bounds.X = centerX - layout.tickWidth / 2f;
					bounds.Y = corners[0].Y + index * stepY + stepY / 2f;
					bounds.Y -= gap;
					bounds.Y -= layout.tickHeight;
					vertical = PatternKind.Bottom;
					bounds.Width = layout.tickWidth;
					bounds.Height = layout.tickHeight;
				}
				else
				{
					float shift = (float)(layout.tickHeight / 2f / Math.Tan(angle) + gap / Math.Sin(angle));
					if (stepX > 0f && stepY < 0f)
					{
						bounds.X = centerX - shift - layout.tickWidth;
						horizontal = PatternKind.Right;
					}
					else if (stepX < 0f && stepY < 0f)
					{
						bounds.X = centerX + shift;
						horizontal = PatternKind.Left;
					}
					else if (stepX < 0f && stepY > 0f)
					{
						bounds.X = centerX - layout.tickWidth - shift;
						horizontal = PatternKind.Right;
					}
					else
					{
						bounds.X = centerX + shift;
						horizontal = PatternKind.Left;
					}
					bounds.Y = corners[0].Y + index * stepY + stepY / 2f - layout.tickHeight / 2f;
					bounds.Width = layout.tickWidth;
					bounds.Height = layout.tickHeight;
				}
			}
			// Empty or zero-sized bounds are skipped, and the rest are rounded to whole pixels
			// before drawing.
			if (!bounds.IsEmpty && bounds.Width > 0f && bounds.Height > 0f)
			{
				DrawAlignedText(canvas, Rectangle.Round(bounds), text, textStyle.GetDepth(), textStyle.TextFont(), textStyle.ForeColor(), horizontal, vertical);
			}
		}
		DrawDashedPath(canvas, layout, offset, layout.tickValues.Count);
	}
}
