/*
 * Draws the labels, tick marks and grouped node captions for an axis that runs vertically across a
 * pixel rectangle. The public DrawNodes splits the rectangle's height into equal steps, one per
 * entry. It places each entry's label on the side chosen by the axis index and draws ticks at
 * regular intervals through the tick overload. It then hands any levels of grouped nodes to the
 * level overload, which stacks each node over as many steps as it has leaves. That overload calls
 * the child overload to draw separators between a node's children.
 */
using System;
using System.Collections;
using System.Drawing;
using System.Drawing.Drawing2D;
using LanvoDex;
using LanvoDex.Graphics;

internal partial struct LabelRenderer
{
	internal static void DrawNodes(Canvas canvas, LogarithmicAxis axis, bool isRightSide, float axisX, Rectangle bounds, int count)
	{
		if (RenderHelpers.HasPositiveSize(bounds))
		{
			return;
		}
		if (axis.Orientation() == Orientation2.Vertical)
		{
			DrawVerticalAxisLabels(canvas, axis, isRightSide, axisX, bounds);
			return;
		}
		axis.MajorAxis().DrawLine(axisX, (float)bounds.Y, axisX, (float)bounds.Bottom);
		PagePreview preview = axis.Owner2();
		float labelLeft = 0f;
		float labelAnchor = 0f;
		// Gap between the axis line and the labels: the sum of ColumnCount, RowCount and the label
		// font's point size.
		float tickSpace = axis.ColumnCount() + axis.RowCount() + axis.Painter().GetPointSize();
		float halfTop = axis.topMargin / 2f;
		PatternKind alignment = PatternKind.Right;
		float labelExtent = 0f;
		// Labels are centred only when the margin for the current text angle is more than 1.5 font
		// heights; for example, with a 12-pixel font the margin must exceed 18. Angles other than
		// 0 and ±90 keep an extent of 0, so they stay right-aligned.
		if (axis.Painter().Depth() == 0)
		{
			labelExtent = axis.topMargin;
		}
		else if (Math.Abs(axis.Painter().Depth()) == 90)
		{
			labelExtent = axis.leftMargin;
		}
		if (labelExtent > axis.Painter().Font().Height * 1.5f)
		{
			alignment = PatternKind.Center;
		}
		// Index 1 puts labels left of the rectangle and index 2 to its right. Index 3 puts them
		// beside axisX, on the side set by isRightSide. Index 0 draws no labels and no level
		// captions.
		if (axis.index == 1)
		{
			labelLeft = bounds.X - axis.bottomMargin - tickSpace;
			labelAnchor = bounds.X - tickSpace;
		}
		else if (axis.index == 2)
		{
			labelLeft = bounds.Right + tickSpace;
			labelAnchor = bounds.Right + tickSpace;
			alignment = PatternKind.Left;
		}
		else if (axis.index == 3)
		{
			if (isRightSide)
			{
				labelLeft = axisX + tickSpace;
				labelAnchor = axisX + tickSpace;
				alignment = PatternKind.Left;
			}
			else
			{
				labelLeft = axisX - tickSpace - axis.bottomMargin;
				labelAnchor = axisX - tickSpace;
			}
		}
		// When labels sit between categories, or when printing, each entry gets its own slot.
		// Otherwise the entries mark count-1 intervals, with at least one. For example, count 5
		// over a height of 200 gives a step of 40 in the first case and 50 in the second.
		int slots;
		if (axis.IsBetweenCategories() || preview.IsPrinting())
		{
			slots = count;
		}
		else
		{
			slots = count - 1;
			if (slots == 0)
			{
				slots = 1;
			}
		}
		double step = (double)bounds.Height / (double)slots;
		ItemTextFormat format = axis.Painter();
		ArrayList items;
		ArrayList[] levels;
		if (axis.Mode2() == 0)
		{
			items = preview.PageListHost().PrimaryList;
			levels = preview.PageListHost().PrimaryBuckets;
		}
		else
		{
			items = preview.PageListHost().SecondaryList;
			levels = preview.PageListHost().SecondaryBuckets;
		}
		bool useNodes = false;
		if (format.IsAutoText && items.Count > 0)
		{
			useNodes = true;
		}
		for (int index = 0; index < count; index++)
		{
			// In between-category mode, the extra half step moves each label to the middle of its
			// slot rather than onto the boundary.
			double labelEnd = (index + 1) * step;
			if (axis.IsBetweenCategories() || axis.Owner2().IsPrinting())
			{
				labelEnd += step / 2d;
			}
			float tickY;
			float labelY;
			// With FitToPage, positions grow downward from the top. Otherwise they grow upward
			// from the bottom. For example, Y 0, height 200, step 40, between-category mode, index
			// 0: tickY = 160, labelEnd = 60, labelY = 180, the centre of the first slot.
			if (axis.FitToPage())
			{
				tickY = (float)(bounds.Y + (index + 1) * step);
				labelY = (float)(bounds.Y + labelEnd - step);
			}
			else
			{
				tickY = (float)(bounds.Y + bounds.Height - (index + 1) * step);
				labelY = (float)(bounds.Y + bounds.Height - labelEnd + step);
			}
			// Only every Copies()-th entry gets a label, and only while the axis has a value for
			// it.
			if (axis.index != 0 && index % axis.Copies() == 0 && index < axis.values.Count)
			{
				string text;
				Color color = format.ForeColor();
				if (useNodes)
				{
					// Entries beyond the node list get an empty name and no value.
					string name = (index < items.Count) ? ((ModelNode)items[index]).GetName() : "";
					bool hasValue = (index < items.Count) ? ((ModelNode)items[index]).HasValue() : false;
					text = CellTextRenderer.FormatValue(preview.RendererHost(), axis.values[index], name, hasValue);
					color = CellTextRenderer.PickHighlightColor(axis.values[index], name, color);
				}
				else
				{
					text = FormatAxisValue(axis, axis.values[index]);
					color = CellTextRenderer.PickHighlightColor(axis.values[index], format.Caption(), color);
				}
				// The label box is shifted up by half the top margin so that its middle lines up
				// with labelY.
				RectangleF labelRect = new RectangleF(labelLeft, labelY - halfTop, axis.bottomMargin, axis.rightMargin);
				// Angles 0 and 90 fit the text inside the box. Any other angle is drawn from the
				// anchor point instead.
				if (format.Depth() == 0 || format.Depth() == 90)
				{
					DrawRotatedText(canvas, Rectangle.Round(labelRect), text, format.Depth(), format.Font(), color, alignment, PatternKind.Center);
				}
				else
				{
					DrawAngledText(canvas, text, new PointF(labelAnchor, labelY), new SizeF(axis.bottomMargin, axis.rightMargin), format.Depth(), format.Font(), color, axis.Pane());
				}
			}
			// The loop's ticks fall at index+1, so the starting edge gets its own tick and
			// half-interval node here, once.
			if (index == 0)
			{
				float firstY;
				if (axis.FitToPage())
				{
					firstY = bounds.Y;
				}
				else
				{
					firstY = bounds.Bottom;
				}
				if (firstY >= bounds.Y && firstY <= bounds.Y + bounds.Height)
				{
					DrawDecoration(canvas, axis, isRightSide, axisX, firstY);
				}
				float firstNodeY = firstY;
				if (axis.FitToPage())
				{
					// The node mark sits half of FirstPageNumber steps away from the tick, midway
					// to the next tick.
					firstNodeY -= (float)(step * axis.FirstPageNumber() / 2d);
				}
				else
				{
					firstNodeY += (float)(step * axis.FirstPageNumber() / 2d);
				}
				if (firstNodeY >= bounds.Y && firstNodeY <= bounds.Y + bounds.Height)
				{
					DrawNodes(canvas, axis, isRightSide, axisX, firstNodeY, bounds);
				}
			}
			// A tick is drawn every FirstPageNumber entries. Ticks and node marks falling outside
			// the rectangle are skipped.
			if ((index + 1) % axis.FirstPageNumber() == 0)
			{
				if (tickY >= bounds.Y && tickY <= bounds.Y + bounds.Height)
				{
					DrawDecoration(canvas, axis, isRightSide, axisX, tickY);
				}
				float nodeY = tickY;
				if (axis.FitToPage())
				{
					nodeY -= (float)(step * axis.FirstPageNumber() / 2d);
				}
				else
				{
					nodeY += (float)(step * axis.FirstPageNumber() / 2d);
				}
				if (nodeY >= bounds.Y && nodeY <= bounds.Y + bounds.Height)
				{
					DrawNodes(canvas, axis, isRightSide, axisX, nodeY, bounds);
				}
			}
		}
		if (levels == null || levels.Length <= 0 || items.Count <= 0 || axis.index == 0)
		{
			return;
		}
		// Room for the levels: one gap per level, plus one more.
		float levelSpace = tickSpace * (levels.Length + 1);
		bool leftToRight = false;
		float lineStart = bounds.X;
		if (axis.index == 1)
		{
			labelLeft = bounds.X - axis.leftMargin - levelSpace;
			leftToRight = true;
			lineStart = bounds.X;
		}
		else if (axis.index == 2)
		{
			labelLeft = bounds.Right + levelSpace + axis.leftMargin;
			leftToRight = false;
			lineStart = bounds.Right;
		}
		else if (axis.index == 3)
		{
			if (isRightSide)
			{
				labelLeft = axisX + levelSpace + axis.leftMargin;
				leftToRight = false;
			}
			else
			{
				labelLeft = axisX - levelSpace - axis.leftMargin;
				leftToRight = true;
			}
			lineStart = axisX;
		}
		float startY;
		if (axis.FitToPage())
		{
			startY = bounds.Y;
		}
		else
		{
			startY = bounds.Bottom;
		}
		DrawNodes(canvas, levels, leftToRight, axis, format, step, bounds, tickSpace, lineStart, labelLeft, startY);
	}

	/// <summary>
	/// Each level forms a column. Every node spans its leaf count times step along the axis,
	/// stacking from startY. y resets to startY for each level, and labelX moves outward by the
	/// text width plus the gap.
	/// </summary>
	private static void DrawNodes(Canvas canvas, ArrayList[] levels, bool leftToRight, LogarithmicAxis axis, ItemTextFormat format, double step, Rectangle bounds, float gap, float lineStart, float labelX, float startY)
	{
		PagePreview preview = axis.Owner2();
		float y = startY;
		for (int i = 0; i < levels.Length; i++)
		{
			Size size = new Size(0, 0);
			ArrayList level = levels[i];
			for (int j = 0; j < level.Count; j++)
			{
				ModelNode item = (ModelNode)level[j];
				int leaves = CountLeaves(item);
				float span = (float)(leaves * step);
				string text = CellTextRenderer.FormatValue(preview.RendererHost(), item.GetValue(), item.GetName(), item.HasValue());
				Canvas measureCanvas = axis.Owner2().Canvas;
				// Text is measured at 90 degrees, matching how it is drawn below.
				size = RotatedTextHelper.MeasureRotatedTextArea(measureCanvas, text, 90, format.Font(), new SizeF((float)bounds.Size.Width, (float)bounds.Size.Height), PatternKind.Center, PatternKind.Center);
				float textX;
				if (leftToRight)
				{
					textX = labelX;
				}
				else
				{
					// When drawing outward to the left, the text ends at labelX instead of
					// starting there.
					textX = labelX - size.Width;
				}
				float textY;
				if (axis.FitToPage())
				{
					// Centres the caption within the node's span.
					textY = y + span / 2f - size.Height / 2;
				}
				else
				{
					textY = y - span / 2f - size.Height / 2;
				}
				RectangleF textRect = new RectangleF(textX, textY, (float)size.Width, (float)size.Height);
				DrawRotatedText(canvas, Rectangle.Round(textRect), text, 90, format.Font(), format.ForeColor(), PatternKind.Center, PatternKind.Middle);
				// A separator marks where each node begins.
				axis.MajorAxis().DrawLine(lineStart, y, labelX, y);
				if (axis.TickAlignment() != PaneKind.None)
				{
					float childX;
					if (leftToRight)
					{
						childX = labelX + (gap + size.Width);
					}
					else
					{
						childX = labelX - (gap + size.Width);
					}
					// Child separators start beyond this node's caption.
					DrawNodes(canvas, item.Children(), lineStart, childX, y, axis, step);
				}
				if (axis.FitToPage())
				{
					y += span;
				}
				else
				{
					y -= span;
				}
			}
			// Closes the last node of the level.
			axis.MajorAxis().DrawLine(lineStart, y, labelX, y);
			y = startY;
			if (leftToRight)
			{
				// Uses the size of the level's last node. An empty level leaves the size at zero,
				// so only the gap is added.
				labelX = labelX + size.Width + gap;
			}
			else
			{
				labelX = labelX - size.Width - gap;
			}
		}
	}

	/// <summary>
	/// Moves along each child's span first and then draws its line, so every line marks where a
	/// child ends.
	/// </summary>
	private static void DrawNodes(Canvas canvas, ItemList2 items, float lineStart, float lineEnd, float startY, LogarithmicAxis axis, double step)
	{
		float y = startY;
		for (int i = 0; i < items.Count; i++)
		{
			ModelNode item = (ModelNode)(object)items[i];
			int leaves = CountLeaves(item);
			float span = (float)(leaves * step);
			if (axis.FitToPage())
			{
				y += span;
			}
			else
			{
				y -= span;
			}
			axis.MajorAxis().DrawLine(lineStart, y, lineEnd, y);
		}
	}

	/// <summary>
	/// Draws one tick of length RowCount at (x, y). Cross draws it on both sides. Inside points
	/// right, or left on the right side. Outside does the reverse. A highlighted style swaps the
	/// side in both of these modes. Any other PrintRange value draws nothing.
	/// </summary>
	private static void DrawNodes(Canvas canvas, LogarithmicAxis axis, bool isRightSide, float x, float y, Rectangle bounds)
	{
		LogarithmicAxis style = ResolveCellStyle(axis);
		bool drawRight = false;
		bool drawLeft = false;
		PaneKind kind = axis.PrintRange();
		switch (kind)
		{
		case PaneKind.Cross:
			drawRight = true;
			drawLeft = true;
			break;
		case PaneKind.Inside:
			drawRight = true;
			if (isRightSide)
			{
				drawRight = false;
				drawLeft = true;
			}
			if (style.isHighlighted)
			{
				if (isRightSide)
				{
					drawRight = true;
					drawLeft = false;
				}
				else
				{
					drawRight = false;
					drawLeft = true;
				}
			}
			break;
		case PaneKind.Outside:
			drawLeft = true;
			if (isRightSide)
			{
				drawLeft = false;
				drawRight = true;
			}
			if (style.isHighlighted)
			{
				if (isRightSide)
				{
					drawRight = false;
					drawLeft = true;
				}
				else
				{
					drawRight = true;
					drawLeft = false;
				}
			}
			break;
		}
		if (drawRight)
		{
			axis.MajorAxis().DrawLine(x, y, x + axis.RowCount(), y);
		}
		if (drawLeft)
		{
			axis.MajorAxis().DrawLine(x - axis.RowCount(), y, x, y);
		}
	}
}
