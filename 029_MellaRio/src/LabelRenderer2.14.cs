/*
 * Draws a chart's category axis line and one text label per category value along the inner edge of
 * the chart data. The axis is first offset by where the right section's crossing value sits in its
 * range. The edge is then split into equal steps from a DiffDatesByUnit interval count. Each value
 * gets text and color, possibly overridden by a matching custom entry, and a rectangle whose side
 * and alignment depend on the edge's slope and direction. RenderStroke runs last with the same
 * shift.
 */
using System;
using System.Collections;
using System.Drawing;

internal partial struct LabelRenderer2
{
	private static void DrawDataLabels(Canvas A_0, AxisScale2 A_1)
	{
		ChartData chartData = A_1.GetChartData();
		chartData.GetHeader();
		PointF[] points = ChartLayout.GetInnerCorners(chartData);
		bool crossesAtMinimum = false;
		// Only read when the margin is negative, to decide whether labels may go on the opposite
		// side of the axis.
		if (chartData.GetRightSection().GetMinimum() == chartData.GetRightSection().GetCrossesAt())
		{
			crossesAtMinimum = true;
		}
		double distance;
		if (chartData.GetRightSection().GetIsReversed())
		{
			distance = chartData.GetRightSection().GetMaximum() - chartData.GetRightSection().GetCrossesAt();
		}
		else
		{
			distance = chartData.GetRightSection().GetCrossesAt() - chartData.GetRightSection().GetMinimum();
		}
		// Shift is the crossing point's fraction of the range times the header length, truncated.
		// Example: minimum 0, maximum 100, crossing 25, length 200 gives 0.25 × 200 = 50 pixels.
		int shift = (int)(distance / (chartData.GetRightSection().GetMaximum() - chartData.GetRightSection().GetMinimum()) * chartData.GetHeader().GetLength());
		if (shift != 0)
		{
			// Subtracting shift moves the line toward smaller Y.
			LineStyleRenderer.DrawLineXY(A_0, points[0].X, points[0].Y - shift, points[1].X, points[1].Y - shift, A_1.GetLineStyle());
		}
		if (chartData.GetMargin() >= 0)
		{
			LineStyleRenderer.DrawLineXY(A_0, points[0].X, points[0].Y, points[1].X, points[1].Y, A_1.GetLineStyle());
		}
		// Only horizontal orientation moves the corner points, so only its labels follow the
		// shifted line.
		if (A_1.GetOrientation() == Orientation.Horizontal)
		{
			points[0].Y -= shift;
			points[1].Y -= shift;
		}
		chartData.GetPictures();
		TextLabel tickLabels = A_1.GetTickLabels();
		ArrayList entries = chartData.GetPictures().GetItems();
		float offset = A_1.GetTickLabels().GetOffset();
		double angle;
		// A vertical edge is set to 90 degrees directly, avoiding a division by zero. Otherwise
		// the absolute slope keeps the angle between 0 and 90 degrees.
		if (points[1].X == points[0].X)
		{
			angle = Math.PI / 2.0;
		}
		else
		{
			angle = Math.Atan((double)Math.Abs((points[0].Y - points[1].Y) / (points[1].X - points[0].X)));
		}
		int degrees = ChartRenderHelper.RoundToNearestInt(180d * angle / Math.PI);
		bool shallow = false;
		// Edges no steeper than ChartRenderHelper.HeaderRowHeight degrees are laid out like flat
		// ones, centered under each step.
		if (degrees <= ChartRenderHelper.HeaderRowHeight)
		{
			shallow = true;
		}
		int maximum = (int)A_1.GetMaximum();
		int minimum = (int)A_1.GetMinimum();
		ScaleInfo scaleInfo = A_1.GetScaleInfo();
		bool betweenCategories;
		if (A_1.IsCrossBetween())
		{
			betweenCategories = true;
		}
		else
		{
			betweenCategories = chartData.GetIsAutoScale();
		}
		int count;
		// Between categories, there is one slot more than the interval count and each label sits
		// mid-slot. Example: a difference of 4 over 500 pixels gives 5 slots, stepX 100, centers
		// at 50, 150 and so on. Otherwise the 4 slots give stepX 125, and the later stepX/2
		// subtraction puts labels on the boundaries. A zero count is raised to 1 to avoid dividing
		// by zero.
		if (betweenCategories)
		{
			count = DiffDatesByUnit(scaleInfo, maximum, minimum, A_1.GetChartData().GetIsLocked()) + 1;
		}
		else
		{
			count = DiffDatesByUnit(scaleInfo, maximum, minimum, A_1.GetChartData().GetIsLocked());
			if (count == 0)
			{
				count = 1;
			}
		}
		float stepX = (float)(points[1].X - points[0].X) / count;
		float stepY = (float)(points[1].Y - points[0].Y) / count;
		ArrayList values = A_1.CategoryValues;
		for (int index = 0; index < values.Count; index++)
		{
			int valueIndex = index;
			// Reversal changes which value is read; positions still advance by index.
			if (A_1.GetIsReversed())
			{
				valueIndex = values.Count - 1 - index;
			}
			object value = A_1.CategoryValues[valueIndex];
			Color color = tickLabels.GetForeColor();
			string text = FormatCellValue(A_1, value);
			color = CellTextLayout.PickColorForValue(value, tickLabels.GetText(), color);
			// The first entry whose converted key equals the value as an integer replaces both
			// text and color.
			if (tickLabels.HasCustomEntries() && chartData.GetPictures().HasItems)
			{
				foreach (TreeNode3 node in entries)
				{
					if (ListHelper.ConvertKey(node.GetKey(), chartData.GetIsLocked()) == Convert.ToInt32(value))
					{
						string label = node.get_Label();
						bool visible = node.get_Visible();
						text = CellTextLayout.FormatValue(A_1.GetChartData().GetPageSetup(), value, label, visible);
						color = CellTextLayout.PickColorForValue(value, label, color);
						break;
					}
				}
			}
			// Hidden orientation still computes the text but draws nothing. RenderStroke still
			// runs after the loop.
			if (A_1.GetOrientation() == Orientation.Hidden)
			{
				continue;
			}
			RectangleF bounds = RectangleF.Empty;
			Alignment4 horizontalAlignment = Alignment4.Center;
			Alignment4 verticalAlignment = Alignment4.Center;
			// A non-negative margin puts labels on the larger-Y side of the edge, pushed out by
			// offset.
			if (chartData.GetMargin() >= 0)
			{
				if (points[0].Y == points[1].Y)
				{
					bounds.X = points[0].X + index * stepX + stepX / 2f - A_1.LabelWidth / 2f;
					bounds.Y = points[0].Y + offset;
					verticalAlignment = Alignment4.Top;
					if (!betweenCategories)
					{
						bounds.X -= stepX / 2f;
					}
					bounds.Width = A_1.LabelWidth;
					bounds.Height = A_1.LabelHeight;
				}
				else if (shallow)
				{
					bounds.X = points[0].X + index * stepX + stepX / 2f - A_1.LabelWidth / 2f;
					bounds.Y = points[0].Y + index * stepY + stepY / 2f;
					bounds.Y += offset;
					verticalAlignment = Alignment4.Top;
					bounds.Width = A_1.LabelWidth;
					bounds.Height = A_1.LabelHeight;
					if (!betweenCategories)
					{
						bounds.X -= stepX / 2f;
						bounds.Y -= stepY / 2f;
					}
				}
				else
				{
					// Gap is the horizontal distance that clears half the label height from the
					// slanted edge, plus the offset. Example: at 45 degrees with height 20 and
					// offset 5, this is 10 + 7.07 = 17.07.
					float gap = (float)(A_1.LabelHeight / 2f / Math.Tan(angle) + offset / Math.Sin(angle));
					// The signs of the steps give the edge's direction. That direction decides
					// whether the label sits left of the edge, right-aligned, or right of it,
					// left-aligned.
					if (stepX > 0f && stepY > 0f)
					{
						bounds.X = points[0].X + index * stepX + stepX / 2f - gap - A_1.LabelWidth;
						horizontalAlignment = Alignment4.Right;
					}
					else if (stepX < 0f && stepY > 0f)
					{
						bounds.X = points[0].X + index * stepX + stepX / 2f + gap;
						horizontalAlignment = Alignment4.Left;
					}
					else if (stepX < 0f && stepY < 0f)
					{
						bounds.X = points[0].X + index * stepX + stepX / 2f - gap - A_1.LabelWidth;
						horizontalAlignment = Alignment4.Right;
					}
					else
					{
						bounds.X = points[0].X + index * stepX + stepX / 2f + gap;
						horizontalAlignment = Alignment4.Left;
					}
					bounds.Y = points[0].Y + index * stepY + stepY / 2f - A_1.LabelHeight / 2f;
					bounds.Width = A_1.LabelWidth;
					bounds.Height = A_1.LabelHeight;
					if (!betweenCategories)
					{
						bounds.X -= stepX / 2f;
						bounds.Y -= stepY / 2f;
					}
				}
			}
			else if (!crossesAtMinimum && A_1.GetOrientation() == Orientation.Horizontal)
			{
				if (points[0].Y == points[1].Y)
				{
					bounds.X = points[0].X + index * stepX + stepX / 2f - A_1.LabelWidth / 2f;
					bounds.Y = points[0].Y - A_1.LabelHeight - offset;
					verticalAlignment = Alignment4.Bottom;
					if (!betweenCategories)
					{
						bounds.X -= stepX / 2f;
					}
					bounds.Width = A_1.LabelWidth;
					bounds.Height = A_1.LabelHeight;
				}
				else if (shallow)
				{
					bounds.X = points[0].X + index * stepX + stepX / 2f - A_1.LabelWidth / 2f;
					bounds.Y = points[0].Y + index * stepY + stepY / 2f;
					bounds.Y -= offset;
					bounds.Y -= A_1.LabelHeight;
					verticalAlignment = Alignment4.Bottom;
					bounds.Width = A_1.LabelWidth;
					bounds.Height = A_1.LabelHeight;
					if (!betweenCategories)
					{
						bounds.X -= stepX / 2f;
						bounds.Y -= stepY / 2f;
					}
				}
				else
				{
					float gap = (float)(A_1.LabelHeight / 2f / Math.Tan(angle) + offset / Math.Sin(angle));
					// The sign tests are flipped against the first steep branch, so each direction
					// gets the opposite side.
					if (stepX > 0f && stepY < 0f)
					{
						bounds.X = points[0].X + index * stepX + stepX / 2f - gap - A_1.LabelWidth;
						horizontalAlignment = Alignment4.Right;
					}
					else if (stepX < 0f && stepY < 0f)
					{
						bounds.X = points[0].X + index * stepX + stepX / 2f + gap;
						horizontalAlignment = Alignment4.Left;
					}
					else if (stepX < 0f && stepY > 0f)
					{
						bounds.X = points[0].X + index * stepX + stepX / 2f - gap - A_1.LabelWidth;
						horizontalAlignment = Alignment4.Right;
					}
					else
					{
						bounds.X = points[0].X + index * stepX + stepX / 2f + gap;
						horizontalAlignment = Alignment4.Left;
					}
					bounds.Y = points[0].Y + index * stepY + stepY / 2f - A_1.LabelHeight / 2f;
					bounds.Width = A_1.LabelWidth;
					bounds.Height = A_1.LabelHeight;
					if (!betweenCategories)
					{
						bounds.X -= stepX / 2f;
						bounds.Y -= stepY / 2f;
					}
				}
			}
			// Skips empty or non-positive rectangles. Rectangle.Round then snaps the bounds to
			// whole pixels.
			if (!bounds.IsEmpty && bounds.Width > 0f && bounds.Height > 0f)
			{
				DrawRotatedText(A_0, Rectangle.Round(bounds), text, tickLabels.GetRotation(), tickLabels.GetFont(), color, horizontalAlignment, verticalAlignment);
			}
		}
		RenderStroke(A_0, A_1, shift);
	}
}
