/*
 * Draws a horizontal category axis: its baseline, one label per item, tick guides and rules, and
 * then an optional stack of grouped level headers passed to DrawColumnLayout. Radial axes are
 * handed to DrawCells instead. DrawItems places everything from one step width, bounds.Width
 * divided by a division count. When FitToPage is set, positions are mirrored so items run from the
 * right edge. DrawGuide draws each short tick above, below or across the line, as chosen by tick
 * alignment, reversal and the resolved cell style.
 */
using System;
using System.Collections;
using System.Drawing;

internal partial struct LabelRenderer
{
	internal static void DrawItems(Canvas canvas, LogarithmicAxis axis, bool reversed, float linePosition, Rectangle bounds, int itemCount, bool clip)
	{
		if (RenderHelpers.HasPositiveSize(bounds))
		{
			return;
		}
		if (axis.Orientation() == Orientation2.Radial)
		{
			DrawCells(canvas, axis, reversed, linePosition, bounds);
			return;
		}
		axis.MajorAxis().DrawLine((float)bounds.X, linePosition, (float)bounds.Right, linePosition);
		// top is the label row's y, anchor is the reference point for angled labels, and alignment
		// is used for the level headers. Index 1 puts labels below bounds, index 2 above bounds,
		// and index 3 on either side of linePosition depending on reversed.
		float top = 0f;
		PatternKind alignment = PatternKind.Top;
		float spacing = axis.Painter().GetPointSize();
		if (axis.index != 0)
		{
			// For non-zero indexes, the tick lengths are added so labels clear the ticks.
			spacing += axis.ColumnCount() + axis.RowCount();
		}
		float anchor = 0f;
		if (axis.index == 1)
		{
			top = bounds.Bottom + spacing;
			anchor = bounds.Bottom + spacing;
		}
		else if (axis.index == 2)
		{
			alignment = PatternKind.Bottom;
			top = bounds.Y - spacing - axis.rightMargin;
			anchor = bounds.Y - spacing;
		}
		else if (axis.index == 3)
		{
			if (reversed)
			{
				top = linePosition - spacing - axis.rightMargin;
				anchor = linePosition - spacing;
				alignment = PatternKind.Bottom;
			}
			else
			{
				top = linePosition + spacing;
				anchor = linePosition + spacing;
			}
		}

		PagePreview preview = axis.Owner2();
		preview.PageListHost();
		ItemTextFormat format = axis.Painter();
		ArrayList items;
		ArrayList[] levels;
		if (axis.Mode2() != 0)
		{
			items = preview.PageListHost().SecondaryList;
			levels = preview.PageListHost().SecondaryBuckets;
		}
		else
		{
			items = preview.PageListHost().PrimaryList;
			levels = preview.PageListHost().PrimaryBuckets;
		}

		bool showLabels = true;
		if (items != null && items.Count > 0)
		{
			ModelNode firstItem = (ModelNode)items[0];
			// Labels are hidden when the axis is not centered, Copies is positive and the first
			// item has a null or empty value.
			if (!axis.CenterHorizontally() && axis.Copies() > 0 && (firstItem.GetValue() == null || firstItem.GetValue().Equals("")))
			{
				showLabels = false;
			}
		}

		// Item-based formatting is used when auto text is on or level buckets exist, as long as
		// there are items.
		bool useItemText = false;
		if (format.IsAutoText && items.Count > 0)
		{
			useItemText = true;
		}
		if (levels != null && levels.Length > 0 && items.Count > 0)
		{
			useItemText = true;
		}

		int count = itemCount;
		if (axis.isSelectable)
		{
			count = (int)axis.LeftMargin();
		}
		// Between categories or when printing, each item gets a full cell. Otherwise labels sit on
		// the divisions, so 5 items give 4 divisions, and a single item is kept at 1 to avoid
		// dividing by zero.
		int divisions;
		if (axis.IsBetweenCategories() || preview.IsPrinting())
		{
			divisions = count;
		}
		else
		{
			divisions = count - 1;
			if (divisions == 0)
			{
				divisions = 1;
			}
		}

		double step = (double)bounds.Width / (double)divisions;
		SizeF labelArea = new SizeF(axis.bottomMargin, axis.rightMargin);
		float lastGuide = -1f;
		float lastRule = -1f;
		for (int i = 0; i < count; i++)
		{
			// Example with width 400 and 5 items, not between categories: step is 100 and offset
			// for i=0 is 50. labelLeft is X-50, so the label is centered on X, and the later
			// labels on X+100 through X+400. Between categories, step is 80 and the first label is
			// centered on X+40.
			double offset = (i + 1) * step;
			if (!axis.IsBetweenCategories() && !axis.Owner2().IsPrinting())
			{
				offset -= step / 2d;
			}
			float tickX;
			float labelLeft;
			float labelCenter;
			if (axis.FitToPage())
			{
				tickX = (float)(bounds.X + bounds.Width - (i + 1) * step);
				labelLeft = (float)(bounds.X + bounds.Width - offset);
				labelCenter = (float)(bounds.X + bounds.Width - offset + step / 2d);
			}
			else
			{
				tickX = (float)(bounds.X + (i + 1) * step);
				labelLeft = (float)(bounds.X + offset - step);
				labelCenter = (float)(bounds.X + offset - step / 2d);
			}

			// Labels are drawn only for every Copies-th item that has a value in axis.values.
			if (axis.index != 0 && i % axis.Copies() == 0 && i < axis.values.Count && showLabels)
			{
				string labelText;
				Color color = format.ForeColor();
				if (useItemText)
				{
					string numberFormat = i < items.Count ? ((ModelNode)items[i]).GetName() : "";
					bool hasValue = i < items.Count ? ((ModelNode)items[i]).HasValue() : false;
					labelText = CellTextRenderer.FormatValue(preview.RendererHost(), axis.values[i], numberFormat, hasValue);
					color = CellTextRenderer.PickHighlightColor(axis.values[i], numberFormat, color);
				}
				else
				{
					labelText = FormatAxisValue(axis, axis.values[i]);
					color = CellTextRenderer.PickHighlightColor(axis.values[i], format.Caption(), color);
				}

				// Label height is the measured text height, capped at rightMargin.
				float labelHeight = axis.rightMargin;
				Size measured = RotatedTextHelper.MeasureRotatedTextArea(canvas, labelText, format.Depth(), format.Font(), labelArea, PatternKind.Center, PatternKind.Center);
				if (measured.Height < axis.rightMargin)
				{
					labelHeight = measured.Height;
				}
				RectangleF labelBounds = new RectangleF((float)(labelLeft + step / 2d - axis.bottomMargin / 2f), top, axis.bottomMargin, labelHeight);

				// Angles beyond ±90 are folded and written back through format.Depth, for example
				// 135 becomes 45. The value 1000 resets the angle to 0.
				if (Math.Abs(format.Depth()) > 90)
				{
					if (format.Depth() != 1000)
					{
						format.Depth(format.Depth() % 90);
					}
					else
					{
						format.Depth(0);
					}
				}

				if (format.Depth() == 0 || format.Depth() == 90 || format.Depth() == -90)
				{
					PatternKind horizontal = PatternKind.Center;
					PatternKind vertical = PatternKind.Center;
					if (format.Depth() == 90 || format.Depth() == -90)
					{
						// For vertical text, the ellipsized size is measured with width and height
						// swapped. The box is then raised by half the gap between the rotated
						// height and the text length, and widened to the text height plus 1 when
						// it is narrower than the rotated height.
						Size rotatedSize = RotatedTextHelper.MeasureRotatedTextArea(canvas, labelText, format.Depth(), format.Font(), labelBounds.Size, horizontal, vertical);
						SizeF textSize = RotatedTextHelper.MeasureEllipsizedText(canvas, labelText, format.Font(), new SizeF(labelBounds.Height, labelBounds.Width));
						RectangleF textBounds = new RectangleF((float)(labelLeft + step / 2d - rotatedSize.Width / 2), top, (float)rotatedSize.Width, (float)rotatedSize.Height);
						textBounds.Y -= (rotatedSize.Height - textSize.Width) / 2f;
						if (textBounds.Width < rotatedSize.Height)
						{
							textBounds.Width = textSize.Height + 1f;
						}
						DrawRotatedTrimmedText(canvas, Rectangle.Round(textBounds), labelText, format.Depth(), format.Font(), color, horizontal, vertical);
					}
					else
					{
						DrawRotatedTrimmedText(canvas, Rectangle.Round(labelBounds), labelText, format.Depth(), format.Font(), color, horizontal, vertical);
					}
				}
				else
				{
					// Other angles are drawn around labelCenter and anchor on the preview canvas
					// rather than the passed canvas.
					DrawAngledText(preview.Canvas, labelText, new PointF(labelCenter, anchor), new SizeF(axis.bottomMargin, labelHeight), format.Depth(), format.Font(), color, axis.Pane());
				}
			}

			// Ticks inside the loop fall at (i+1)*step, so the start edge gets its guide and rule
			// here on the first pass.
			if (i == 0)
			{
				float start;
				if (axis.FitToPage())
				{
					start = bounds.Right;
				}
				else
				{
					start = bounds.X;
				}
				if (start >= bounds.X && start <= bounds.X + bounds.Width)
				{
					DrawGuide(canvas, axis, reversed, start, linePosition, bounds);
				}
				// The start rule is shifted half a group span past the start edge and drawn only
				// if it lies strictly inside bounds.
				float startRule = start;
				if (axis.FitToPage())
				{
					startRule += (float)(step * axis.FirstPageNumber() / 2d);
				}
				else
				{
					startRule -= (float)(step * axis.FirstPageNumber() / 2d);
				}
				if (startRule > bounds.X && startRule < bounds.X + bounds.Width)
				{
					DrawRule(canvas, axis, reversed, startRule, linePosition, bounds);
				}
			}

			// Guides fall every FirstPageNumber items, and rules sit half a group back. With 2 and
			// step 80, guides land at X+160 and X+320, and rules at X+80 and X+240.
			if ((i + 1) % axis.FirstPageNumber() == 0)
			{
				// A guide or rule within half the line width of the previous one is skipped, so
				// near-duplicate strokes are avoided.
				if (tickX >= bounds.X && tickX <= bounds.X + bounds.Width && Math.Abs(lastGuide - tickX) > axis.MajorAxis().ComputeWidth() / 2f)
				{
					DrawGuide(canvas, axis, reversed, tickX, linePosition, bounds);
					lastGuide = tickX;
				}
				float ruleX = tickX;
				if (axis.FitToPage())
				{
					ruleX += (float)(step * axis.FirstPageNumber() / 2d);
				}
				else
				{
					ruleX -= (float)(step * axis.FirstPageNumber() / 2d);
				}
				if (ruleX > bounds.X && ruleX < bounds.X + bounds.Width && Math.Abs(lastRule - ruleX) > axis.MajorAxis().ComputeWidth() / 2f)
				{
					DrawRule(canvas, axis, reversed, ruleX, linePosition, bounds);
					lastRule = ruleX;
				}
			}
		}

		// Level headers need buckets, items and a non-zero index.
		if (levels == null || levels.Length <= 0 || items.Count <= 0 || axis.index == 0)
		{
			return;
		}
		// Leaves one spacing row per level plus one. For example, 2 levels with spacing 10 take
		// 30.
		float levelsHeight = (levels.Length + 1) * spacing;
		IList firstLevel = levels[0];
		ModelNode firstNode = (ModelNode)firstLevel[0];
		// Only the first node of the first level is measured. Its height adjusts top for index 3.
		string sample = CellTextRenderer.FormatValue(preview.RendererHost(), firstNode.GetValue(), firstNode.GetName(), firstNode.HasValue());
		Size sampleSize = RotatedTextHelper.MeasureRotatedText(axis.Owner2().Canvas, sample, 0, format.Font(), bounds.Size, PatternKind.Center, PatternKind.Center);
		float lineStart = 0f;
		bool upward = true;
		if (axis.index == 1)
		{
			top = bounds.Bottom + levelsHeight + axis.topMargin;
			lineStart = bounds.Bottom;
			upward = false;
		}
		else if (axis.index == 2)
		{
			top = bounds.Y - levelsHeight - axis.topMargin;
			lineStart = bounds.Y;
			upward = true;
		}
		else if (axis.index == 3)
		{
			if (reversed)
			{
				top = linePosition - levelsHeight - axis.topMargin + sampleSize.Height;
				upward = true;
			}
			else
			{
				top = linePosition + levelsHeight + axis.topMargin - sampleSize.Height;
				upward = false;
			}
			lineStart = linePosition;
		}
		float left;
		// Levels start from the same edge as the labels, so they follow the FitToPage mirroring.
		if (axis.FitToPage())
		{
			left = bounds.Right;
		}
		else
		{
			left = bounds.X;
		}
		DrawColumnLayout(canvas, levels, left, top, spacing, upward, axis, step, format, alignment, lineStart, bounds, clip);
	}

	/// <summary>
	/// ResolveCellStyle supplies only the isHighlighted flag used here. Tick length on each side is
	/// ColumnCount.
	/// </summary>
	private static void DrawGuide(Canvas canvas, LogarithmicAxis axis, bool reversed, float x, float y, Rectangle bounds)
	{
		LogarithmicAxis style = ResolveCellStyle(axis);
		bool above = false;
		bool below = false;
		switch (axis.TickAlignment())
		{
			case PaneKind.Cross:
				above = true;
				below = true;
				break;
			// Outside draws above by default. Reversal moves it below, and a highlighted style
			// swaps it to the opposite side of whatever reversal alone would give.
			case PaneKind.Outside:
				above = true;
				if (reversed)
				{
					above = false;
					below = true;
				}
				if (style.isHighlighted)
				{
					if (reversed)
					{
						above = true;
						below = false;
					}
					else
					{
						above = false;
						below = true;
					}
				}
				break;
			// Inside mirrors Outside: below by default, above when reversed, and swapped again for
			// a highlighted style.
			case PaneKind.Inside:
				below = true;
				if (reversed)
				{
					below = false;
					above = true;
				}
				if (style.isHighlighted)
				{
					if (reversed)
					{
						above = false;
						below = true;
					}
					else
					{
						above = true;
						below = false;
					}
				}
				break;
		}
		if (above)
		{
			axis.MajorAxis().DrawLine(x, y - axis.ColumnCount(), x, y);
		}
		if (below)
		{
			axis.MajorAxis().DrawLine(x, y, x, y + axis.ColumnCount());
		}
	}
}
