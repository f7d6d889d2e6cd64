/*
 * Computes the rectangle in which a paragraph's borders are drawn for one laid-out block. It
 * starts from the block bounds, removes the indents, and snaps the right edge to the cell or page
 * edge. It then moves the top to a computed extent, sizes frame paragraphs from their children,
 * clips against a region, and widens the rectangle for border spacing. Finally it stretches into
 * the spacing before and after when neighbouring sibling paragraphs share the same borders or
 * shading, and reports that grouping through the out flags.
 */
using System;
using System.Drawing;
using WelriTec;
using WelriTec.Documents;
using WelriTec.Documents.Rendering;
using WelriTec.Formatting;

internal partial class ParagraphLayouter : RendererBase, IDisposable
{
	/// <summary>
	/// Both out flags start true and are cleared only when the next or previous sibling paragraph
	/// is found to join this paragraph's border group.
	/// </summary>
	private RectangleF ComputeBorderRectangle(Paragraph paragraph, LayoutBlock block, out bool isLastInGroup, out bool isFirstInGroup)
	{
		isLastInGroup = true;
		isFirstInGroup = true;
		ParagraphFormat format = paragraph.Format;
		ParagraphFormat mergedFormat = paragraph.GetMergedFormat();
		Borders borders = format.Borders;
		Borders styleBorders = paragraph.ParaStyle.ParagraphFormat.Borders;
		Border leftBorder;
		// Each side uses the paragraph's own border when it has a type or is marked changed, so a
		// direct border changed to none still overrides the style's border.
		if (borders.Left.BorderType != BorderStyle.None || borders.Left.IsChanged)
		{
			leftBorder = borders.Left;
		}
		else
		{
			leftBorder = styleBorders.Left;
		}
		Border rightBorder;
		if (borders.Right.BorderType != BorderStyle.None || borders.Right.IsChanged)
		{
			rightBorder = borders.Right;
		}
		else
		{
			rightBorder = styleBorders.Right;
		}
		Border topBorder;
		if (borders.Top.BorderType != BorderStyle.None || borders.Top.IsChanged)
		{
			topBorder = borders.Top;
		}
		else
		{
			topBorder = styleBorders.Top;
		}
		Border bottomBorder;
		if (borders.Bottom.BorderType != BorderStyle.None || borders.Bottom.IsChanged)
		{
			bottomBorder = borders.Bottom;
		}
		else
		{
			bottomBorder = styleBorders.Bottom;
		}
		RectangleF bounds = block.Bounds();
		LineSpacingInfo lineSpacing = block.Owner().GetLayoutInfo().GetLineSpacing();
		// A single paragraph child that starts left of the block pulls the left edge out to it,
		// keeping the right edge: block X 72 and child X 60 give X 60 and 12 more width.
		if (block.Children().Count == 1 && block.Children().GetItem(0).Owner() is Paragraph)
		{
			RectangleF firstBounds = block.Children().GetItem(0).Bounds();
			if (firstBounds.X < bounds.X)
			{
				float previousWidth = bounds.X - block.Children().GetItem(0).Bounds().X;
				bounds = new RectangleF(new PointF(bounds.X - previousWidth, bounds.Y), new SizeF(bounds.Width + previousWidth, bounds.Height));
			}
		}
		// Indents come off the width before the right edge is compared with the target below.
		bounds.Width = bounds.Width - format.LeftIndent - format.RightIndent;
		float right = bounds.Right;
		// In a cell the target right edge is cell left plus layout width, minus cell spacing,
		// right padding and right indent.
		if (paragraph.IsInCell)
		{
			TableCell cell = paragraph.Owner as TableCell;
			TableRow row = cell != null ? cell.OwnerRow : null;
			Table table = row != null ? row.OwnerTable : null;
			if (cell != null)
			{
				float cellLeft = cell.Bounds.Left;
				float cellWidth = cell.LayoutWidth;
				float padding = 0f;
				float spacing;
				if (row.RowFormat != null && row.RowFormat.CellSpacingEx != -1f)
				{
					spacing = row.RowFormat.CellSpacingEx;
				}
				else
				{
					spacing = table.TableFormat.CellSpacingEx;
				}
				// A negative spacing, including the -1 inherited from the table, counts as zero.
				spacing = spacing > 0f ? spacing : 0f;
				// Padding comes from the cell's own paddings, then the row's, then the table's;
				// 5.4 applies only when row and table paddings are both default, otherwise it
				// stays 0.
				if (!cell.CellFormat.SamePaddingsAsTable)
				{
					padding = cell.CellFormat.Paddings.Right;
				}
				else if (!row.RowFormat.Paddings.IsEmpty)
				{
					padding = row.RowFormat.Paddings.Right;
				}
				else if (!table.TableFormat.Paddings.IsEmpty)
				{
					padding = table.TableFormat.Paddings.Right;
				}
				else if (row.RowFormat.Paddings.IsDefault && table.TableFormat.Paddings.IsDefault)
				{
					padding = 5.4f;
				}
				right = cellLeft + cellWidth - spacing - padding - format.RightIndent;
			}
		}
		else
		{
			// Outside a table the target is page width minus right margin minus right indent, only
			// for a section with at most one column; otherwise bounds.Right is kept.
			Section section;
			if (block.Section != null && block.Section.SourceSection() != null)
			{
				section = block.Section.SourceSection() as Section;
			}
			else
			{
				section = paragraph.GetOwnerSection();
			}
			if (section != null && section.Columns.Count <= 1)
			{
				right = section.PageSetup.PageSize.Width - section.PageSetup.Margins.Right - format.RightIndent;
			}
		}
		// Comparing at two decimals keeps tiny float drift from resetting the width; X is kept and
		// only the width changes.
		if (System.Math.Round(bounds.Right, 2) != System.Math.Round(right, 2))
		{
			bounds.Width = right - bounds.X;
		}
		float extent = ComputeBorderExtent(block);
		// The top moves to the extent only if it differs, within 0.005, from both the top and the
		// top plus space before; the height grows by the same shift so the bottom stays put.
		if (FloatComparer.Compare(extent, bounds.Top, 0.005f) != 0 && FloatComparer.Compare((float)(bounds.Top + lineSpacing.SpaceBefore()), extent, 0.005f) != 0)
		{
			float topShift = bounds.Y - extent;
			bounds.Y = extent;
			bounds.Height = bounds.Height + topShift;
		}
		// Frame width is the first child's right edge, or the exact frame width; AtLeast widens it
		// to the widest child, child heights are summed, and indents are subtracted.
		if (format.IsFrame && block.Children().Count > 0 && block.Children().GetItem(0).Owner() is Paragraph)
		{
			RectangleF firstChildBounds = block.Children().GetItem(0).Bounds();
			SizeF frameSize = new SizeF(firstChildBounds.Right - bounds.X, block.Children().GetItem(0).Bounds().Height);
			if (format.FrameWidthRule == FrameSizeRule.Exact)
			{
				frameSize.Width = format.FrameWidthEx;
			}
			int index = 1;
			int count = block.Children().Count;
			while (index < count)
			{
				RectangleF childBounds = block.Children().GetItem(index).Bounds();
				if (format.FrameWidthRule == FrameSizeRule.AtLeast)
				{
					frameSize.Width = Math.Max(frameSize.Width, childBounds.Right - bounds.X);
				}
				frameSize.Height = frameSize.Height + childBounds.Height;
				index++;
			}
			if (format.LeftIndent != 0f)
			{
				frameSize.Width = frameSize.Width - format.LeftIndent;
			}
			if (format.RightIndent != 0f)
			{
				frameSize.Width = frameSize.Width - format.RightIndent;
			}
			bounds = new RectangleF(bounds.Location, frameSize);
		}
		// While drawing the body with more than two regions, a non-text-box rectangle is cut at
		// the top of region 1: bottom 700 against region top 680 loses 20 of height.
		if (block.Section != null && block.Section.DrawState == DrawPageState.DrawBody && block.Section.Regions().Count > 2 && !paragraph.IsInTextBox() && bounds.Bottom > block.Section.Regions().GetItem(1).Bounds().Top)
		{
			float overflow = bounds.Bottom - block.Section.Regions().GetItem(1).Bounds().Top;
			bounds = new RectangleF(bounds.Location, new SizeF(bounds.Width, bounds.Height - overflow));
		}
		if (leftBorder != null)
		{
			// Gap is 1.4 minus 0.6 times line width, floored at 0: width 1 and space 4 give 0.8
			// and an offset of 4.8, moving X left by 4.8 and widening by 4.8.
			float leftGap = 1.4f - leftBorder.LineWidth * 0.6f;
			leftGap = leftGap > 0f ? leftGap : 0f;
			float leftOffset = leftBorder.Space + leftGap;
			bounds.X = bounds.X - leftOffset;
			bounds.Width = bounds.Width + leftOffset;
		}
		if (rightBorder != null)
		{
			float rightGap = 1.4f - rightBorder.LineWidth * 0.6f;
			rightGap = rightGap > 0f ? rightGap : 0f;
			float rightOffset = rightBorder.Space + rightGap;
			// The right side only adds width, since X is already fixed.
			bounds.Width = bounds.Width + rightOffset;
		}
		if (paragraph.NextSibling != null && paragraph.NextSibling is Paragraph)
		{
			Paragraph next = paragraph.NextSibling as Paragraph;
			ParagraphFormat nextFormat = next.GetMergedFormat();
			Borders nextBorders;
			// The neighbour's borders are its own unless it has none, then its style's.
			if (!next.Format.Borders.NoBorder)
			{
				nextBorders = next.Format.Borders;
			}
			else if (next.ParaStyle != null && next.ParaStyle.ParagraphFormat != null)
			{
				nextBorders = next.ParaStyle.ParagraphFormat.Borders;
			}
			else
			{
				nextBorders = null;
			}
			if (nextBorders != null && !nextBorders.NoBorder)
			{
				// The group continues when formats share borders and indents, the next paragraph
				// is not an empty section-end mark, and its non-none top matches this bottom or
				// both its sides match.
				if (mergedFormat.HasSameBorders(nextFormat) && mergedFormat.HasSameIndents(nextFormat) && (!next.SectionEndMark || !next.IsEmptyParagraph))
				{
					if ((nextBorders.Top.BorderType != BorderStyle.None && BordersEqual(nextBorders.Top, bottomBorder)) || (BordersEqual(nextBorders.Bottom, bottomBorder) && BordersEqual(nextBorders.Top, topBorder)))
					{
						isLastInGroup = false;
					}
				}
				// A grouped paragraph extends through after spacing plus line spacing after so the
				// borders meet; contextual spacing between same-named styles suppresses this.
				if (!isLastInGroup && (!format.IsContextualSpacing || next.ParaStyle == null || paragraph.ParaStyle.Name != next.ParaStyle.Name))
				{
					bounds.Height = bounds.Height + (format.AfterSpacing + (float)lineSpacing.SpaceAfter());
				}
			}
			else if (mergedFormat.HasSameBorders(nextFormat) && mergedFormat.HasSameIndents(nextFormat))
			{
				Color nextBackColor = next.Format.BackColor;
				// ToArgb -1 is opaque white, so white counts as unshaded; an empty colour falls
				// back to the style's back colour.
				bool nextShaded = (!nextBackColor.IsEmpty && nextBackColor.ToArgb() != -1) || (nextBackColor.IsEmpty && next.ParaStyle != null && !next.ParaStyle.ParagraphFormat.BackColor.IsEmpty);
				if (nextShaded && (!format.IsContextualSpacing || next.ParaStyle == null || paragraph.ParaStyle.Name != next.ParaStyle.Name))
				{
					bounds.Height = bounds.Height + (format.AfterSpacing + (float)lineSpacing.SpaceAfter());
				}
			}
		}
		if (paragraph.PreviousSibling != null && paragraph.PreviousSibling is Paragraph)
		{
			Paragraph previous = paragraph.PreviousSibling as Paragraph;
			ParagraphFormat previousFormat = previous.GetMergedFormat();
			Borders previousBorders;
			if (!previous.Format.Borders.NoBorder)
			{
				previousBorders = previous.Format.Borders;
			}
			else if (previous.ParaStyle != null && previous.ParaStyle.ParagraphFormat != null)
			{
				previousBorders = previous.ParaStyle.ParagraphFormat.Borders;
			}
			else
			{
				previousBorders = null;
			}
			if (previousBorders != null && !previousBorders.NoBorder)
			{
				if ((mergedFormat.HasSameBorders(previousFormat) && mergedFormat.HasSameIndents(previousFormat) && previousBorders.Bottom.BorderType != BorderStyle.None && BordersEqual(previousBorders.Bottom, topBorder)) || (BordersEqual(previousBorders.Bottom, bottomBorder) && BordersEqual(previousBorders.Top, topBorder)))
				{
					// Mirrors the next-sibling test, with the previous bottom matched against this
					// top.
					isFirstInGroup = false;
				}
				if (!isFirstInGroup && (!format.IsContextualSpacing || paragraph.ParaStyle.Name != previous.ParaStyle.Name))
				{
					// Moving Y up while adding the same height keeps the bottom fixed.
					bounds.Y = bounds.Y - format.BeforeSpacing;
					bounds.Height = bounds.Height + format.BeforeSpacing;
				}
			}
			else if (mergedFormat.HasSameBorders(previousFormat) && mergedFormat.HasSameIndents(previousFormat))
			{
				Color previousBackColor = previous.Format.BackColor;
				bool previousShaded = (!previousBackColor.IsEmpty && previousBackColor.ToArgb() != -1) || (previousBackColor.IsEmpty && previous.ParaStyle != null && !previous.ParaStyle.ParagraphFormat.BackColor.IsEmpty);
				if (previousShaded && (!format.IsContextualSpacing || paragraph.ParaStyle.Name != previous.ParaStyle.Name))
				{
					// Shaded previous paragraphs only extend upward by the part of before spacing
					// exceeding their after spacing: 12 against 6 gives 6.
					float overlap = format.BeforeSpacing > previous.Format.AfterSpacing ? format.BeforeSpacing - previous.Format.AfterSpacing : 0f;
					bounds.Y = bounds.Y - overlap;
					bounds.Height = bounds.Height + overlap;
				}
			}
		}
		float layoutOffset = 0f;
		LayoutParagraphBounds(paragraph, block, ref layoutOffset);
		LayoutFormatBase layoutFormat = block.Owner().GetLayoutInfo() as LayoutFormatBase;
		if (layoutFormat != null && layoutFormat.GetHorizontalPosition() != 0f)
		{
			// A nonzero horizontal position becomes the new X, with the width adjusted so the
			// right edge stays: X 80 and position 72 give X 72 and 8 more width.
			float horizontalShift = bounds.X - layoutFormat.GetHorizontalPosition();
			bounds.X = bounds.X - horizontalShift;
			bounds.Width = bounds.Width + horizontalShift;
		}
		return bounds;
	}
}
