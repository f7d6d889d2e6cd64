/*
 * Computes the rectangle in which a paragraph's borders and shading are drawn, starting from its
 * layout box and adjusting it in a fixed order. It picks each border side from the paragraph's
 * format or its style, then fits the right edge to the cell or page. It then fits frames to their
 * lines, trims overlap with the next body item, and widens the box by border space. It also
 * stretches across spacing toward sibling paragraphs that share borders or shading. The two out
 * flags start true and are cleared when the next or previous sibling paragraph carries matching
 * borders.
 */
using System;
using System.Drawing;

internal partial class spr᪼ : RendererBase, System.IDisposable
{
	private RectangleF ᜀ(
		WelriTec.Documents.Paragraph paragraph, spr᪃ layout, out bool isBorderEnd, out bool isBorderStart)
	{
		isBorderEnd = true;
		isBorderStart = true;
		WelriTec.Formatting.ParagraphFormat format = paragraph.Format;
		WelriTec.Formatting.ParagraphFormat effectiveFormat = paragraph.ᜰ();
		WelriTec.Documents.Borders borders = format.Borders;
		WelriTec.Documents.Borders styleBorders = paragraph.ParaStyle.ParagraphFormat.Borders;

		// A side's own border wins when it has a style or was explicitly changed, so an explicit
		// None still overrides the style's border; otherwise the style's border is used.
		WelriTec.Formatting.Border leftBorder =
			borders.Left.BorderType != WelriTec.Documents.BorderStyle.None || borders.Left.IsChanged
				? borders.Left
				: styleBorders.Left;
		WelriTec.Formatting.Border rightBorder =
			borders.Right.BorderType != WelriTec.Documents.BorderStyle.None || borders.Right.IsChanged
				? borders.Right
				: styleBorders.Right;
		WelriTec.Formatting.Border topBorder =
			borders.Top.BorderType != WelriTec.Documents.BorderStyle.None || borders.Top.IsChanged
				? borders.Top
				: styleBorders.Top;
		WelriTec.Formatting.Border bottomBorder =
			borders.Bottom.BorderType != WelriTec.Documents.BorderStyle.None || borders.Bottom.IsChanged
				? borders.Bottom
				: styleBorders.Bottom;

		RectangleF bounds = layout.dpv();
		gq lineMetrics = layout.dpy().GetLayoutInfo().ᜠ();

		// With a single paragraph child that starts further left, the box grows left and keeps its
		// right edge; for example, box X 100 width 300 and child X 90 give shift 10, X 90, width
		// 310.
		if (layout.ᜈ().Count == 1 && layout.ᜈ().ᜀ(0).dpy() is WelriTec.Documents.Paragraph)
		{
			RectangleF firstBounds = layout.ᜈ().ᜀ(0).dpv();
			if (firstBounds.X < bounds.X)
			{
				float shift = bounds.X - layout.ᜈ().ᜀ(0).dpv().X;
				bounds = new RectangleF(new PointF(bounds.X - shift, bounds.Y),
					new SizeF(bounds.Width + shift, bounds.Height));
			}
		}
		// Indents only shrink the width here; X is not moved, and the right edge read next already
		// reflects both indents.
		bounds.Width = bounds.Width - format.LeftIndent - format.RightIndent;
		float rightEdge = bounds.Right;

		if (paragraph.IsInCell)
		{
			WelriTec.TableCell cell = paragraph.Owner as WelriTec.TableCell;
			if (cell != null)
			{
				WelriTec.TableRow row = cell.OwnerRow;
				WelriTec.Table table = row.OwnerTable;
				float cellLeft = cell.Bounds.Left;
				float cellWidth = cell.LayoutWidth;
				float rightPadding = 0f;
				// Row spacing wins unless it is the -1 unset value, and negative results are
				// clamped to zero.
				float spacing = row.RowFormat != null && row.RowFormat.CellSpacingEx != -1f
					? row.RowFormat.CellSpacingEx
					: table.TableFormat.CellSpacingEx;
				spacing = spacing > 0f ? spacing : 0f;
				// Padding comes from the cell, else a non-empty row, else a non-empty table, else
				// 5.4 when both are default, otherwise zero; for example, cell left 72, width 144,
				// no spacing and 5.4 padding give right edge 210.6.
				if (!cell.CellFormat.SamePaddingsAsTable)
				{
					rightPadding = cell.CellFormat.Paddings.Right;
				}
				else if (!row.RowFormat.Paddings.IsEmpty)
				{
					rightPadding = row.RowFormat.Paddings.Right;
				}
				else if (!table.TableFormat.Paddings.IsEmpty)
				{
					rightPadding = table.TableFormat.Paddings.Right;
				}
				else if (row.RowFormat.Paddings.IsDefault && table.TableFormat.Paddings.IsDefault)
				{
					rightPadding = 5.4f;
				}
				rightEdge = cellLeft + cellWidth - spacing - rightPadding - format.RightIndent;
			}
		}
		else
		{
			WelriTec.Section section;
			// The section comes from the layout's owner when available, else from the paragraph;
			// only single-column sections reset the right edge, so multi-column text keeps its own
			// right side.
			if (layout.dpx() != null && layout.dpx().ᜪ() != null)
			{
				section = layout.dpx().ᜪ() as WelriTec.Section;
			}
			else
			{
				section = paragraph.GetOwnerSection();
			}
			if (section != null && section.Columns.Count <= 1)
			{
				SizeF pageSize = section.PageSetup.PageSize;
				rightEdge = pageSize.Width - section.PageSetup.Margins.Right - format.RightIndent;
			}
		}

		// Rounding to two decimals keeps tiny float noise from resizing the box; when they differ,
		// X stays and the right side moves to rightEdge.
		if (Math.Round((double)bounds.Right, 2) != Math.Round((double)rightEdge, 2))
		{
			bounds.Width = rightEdge - bounds.X;
		}

		float top = ᜁ(layout);
		if (t.ᜀ(top, bounds.Top, 0.005f) != 0
			&& t.ᜀ((float)(bounds.Top + lineMetrics.ᜆ()), top, 0.005f) != 0)
		{
			// Moving the top while adding the same offset to the height keeps the bottom edge
			// where it was.
			float offset = bounds.Y - top;
			bounds.Y = top;
			bounds.Height = bounds.Height + offset;
		}

		// A frame's width starts at the first line's right minus the box X, and its height at that
		// line's height; Exact replaces the width, AtLeast grows it to the widest later line, and
		// every later line adds its height. Indents are then subtracted even from an exact width.
		if (format.IsFrame && layout.ᜈ().Count > 0
			&& layout.ᜈ().ᜀ(0).dpy() is WelriTec.Documents.Paragraph)
		{
			RectangleF firstLine = layout.ᜈ().ᜀ(0).dpv();
			SizeF frameSize = new SizeF(firstLine.Right - bounds.X, layout.ᜈ().ᜀ(0).dpv().Height);
			if (format.FrameWidthRule == WelriTec.FrameSizeRule.Exact)
			{
				frameSize.Width = format.FrameWidthEx;
			}
			int count = layout.ᜈ().Count;
			for (int i = 1; i < count; i++)
			{
				RectangleF lineBounds = layout.ᜈ().ᜀ(i).dpv();
				if (format.FrameWidthRule == WelriTec.FrameSizeRule.AtLeast)
				{
					frameSize.Width = Math.Max(frameSize.Width, lineBounds.Right - bounds.X);
				}
				frameSize.Height = frameSize.Height + lineBounds.Height;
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

		// While drawing the body with more than two items, the box is cut off at the top of the
		// item at index 1; for example, bottom 500 and next top 480 remove 20 from the height.
		if (layout.dpx() != null
			&& layout.dpx().ᜏ() == WelriTec.Documents.Rendering.DrawPageState.DrawBody
			&& layout.dpx().ᜡ().Count > 2
			&& !paragraph.krs())
		{
			float bottom = bounds.Bottom;
			RectangleF nextBounds = layout.dpx().ᜡ().ᜀ(1).dpv();
			if (bottom > nextBounds.Top)
			{
				float overlap = bounds.Bottom - layout.dpx().ᜡ().ᜀ(1).dpv().Top;
				bounds = new RectangleF(bounds.Location,
					new SizeF(bounds.Width, bounds.Height - overlap));
			}
		}

		if (leftBorder != null)
		{
			// The extent is the border space plus 1.4 minus 0.6 times the line width, floored at
			// zero; for example, space 4 and width 0.5 give 5.1, which moves X left and adds 5.1
			// to the width.
			float leftWidth = 1.4f - leftBorder.LineWidth * 0.6f;
			leftWidth = leftWidth > 0f ? leftWidth : 0f;
			float leftExtent = leftBorder.Space + leftWidth;
			bounds.X = bounds.X - leftExtent;
			bounds.Width = bounds.Width + leftExtent;
		}
		if (rightBorder != null)
		{
			float rightWidth = 1.4f - rightBorder.LineWidth * 0.6f;
			rightWidth = rightWidth > 0f ? rightWidth : 0f;
			float rightExtent = rightBorder.Space + rightWidth;
			// The right side only grows the width, which already includes the left extent, so the
			// right edge moves by the right extent alone.
			bounds.Width = bounds.Width + rightExtent;
		}

		// The next paragraph's borders come from its own format, else from its style. isBorderEnd
		// is cleared only when the two effective-format comparisons hold, its borders match, and
		// it is not an empty section-end paragraph.
		WelriTec.Documents.Paragraph next = paragraph.NextSibling as WelriTec.Documents.Paragraph;
		if (next != null)
		{
			WelriTec.Formatting.ParagraphFormat nextFormat = next.ᜰ();
			WelriTec.Documents.Borders nextBorders;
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
				if (effectiveFormat.ᜂ(nextFormat) && effectiveFormat.ᜅ(nextFormat)
					&& !(next.SectionEndMark && next.IsEmptyParagraph))
				{
					if ((nextBorders.Top.BorderType != WelriTec.Documents.BorderStyle.None
							&& ᜀ(nextBorders.Top, bottomBorder))
						|| (ᜀ(nextBorders.Bottom, bottomBorder) && ᜀ(nextBorders.Top, topBorder)))
					{
						isBorderEnd = false;
					}
				}
				// A continuing border absorbs the after spacing plus a line metric, except under
				// contextual spacing between paragraphs of the same style name.
				if (!isBorderEnd
					&& (!format.IsContextualSpacing || paragraph.ParaStyle.Name != next.ParaStyle.Name))
				{
					bounds.Height = bounds.Height + (format.AfterSpacing + (float)lineMetrics.ᜃ());
				}
			}
			else if (effectiveFormat.ᜂ(nextFormat) && effectiveFormat.ᜅ(nextFormat))
			{
				Color backColor = next.Format.BackColor;
				// An explicit back color counts as shading unless it is opaque white (ARGB -1); an
				// empty one falls back to the style's color.
				bool shaded = backColor.IsEmpty
					? next.ParaStyle != null && !next.ParaStyle.ParagraphFormat.BackColor.IsEmpty
					: backColor.ToArgb() != -1;
				if (shaded
					&& (!format.IsContextualSpacing || paragraph.ParaStyle.Name != next.ParaStyle.Name))
				{
					bounds.Height = bounds.Height + (format.AfterSpacing + (float)lineMetrics.ᜃ());
				}
			}
		}

		WelriTec.Documents.Paragraph previous = paragraph.PreviousSibling as WelriTec.Documents.Paragraph;
		if (previous != null)
		{
			WelriTec.Formatting.ParagraphFormat previousFormat = previous.ᜰ();
			WelriTec.Documents.Borders previousBorders;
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

			// isBorderStart mirrors the next-sibling check, and the box then moves up across the
			// whole before spacing.
			if (previousBorders != null && !previousBorders.NoBorder)
			{
				if ((effectiveFormat.ᜂ(previousFormat) && effectiveFormat.ᜅ(previousFormat)
						&& previousBorders.Bottom.BorderType != WelriTec.Documents.BorderStyle.None
						&& ᜀ(previousBorders.Bottom, topBorder))
					|| (ᜀ(previousBorders.Bottom, bottomBorder) && ᜀ(previousBorders.Top, topBorder)))
				{
					isBorderStart = false;
				}
				if (!isBorderStart
					&& (!format.IsContextualSpacing || paragraph.ParaStyle.Name != previous.ParaStyle.Name))
				{
					bounds.Y = bounds.Y - format.BeforeSpacing;
					bounds.Height = bounds.Height + format.BeforeSpacing;
				}
			}
			else if (effectiveFormat.ᜂ(previousFormat) && effectiveFormat.ᜅ(previousFormat))
			{
				Color backColor = previous.Format.BackColor;
				bool shaded = backColor.IsEmpty
					? previous.ParaStyle != null && !previous.ParaStyle.ParagraphFormat.BackColor.IsEmpty
					: backColor.ToArgb() != -1;
				if (shaded
					&& (!format.IsContextualSpacing || paragraph.ParaStyle.Name != previous.ParaStyle.Name))
				{
					// Between shaded paragraphs only the part of the before spacing exceeding the
					// previous after spacing is covered; for example, before 12 and after 6 move
					// the top up by 6.
					float gap = format.BeforeSpacing > previous.Format.AfterSpacing
						? format.BeforeSpacing - previous.Format.AfterSpacing
						: 0f;
					bounds.Y = bounds.Y - gap;
					bounds.Height = bounds.Height + gap;
				}
			}
		}

		float extra = 0f;
		ᜀ(paragraph, layout, ref extra);

		sprἾ indentInfo = layout.dpy().GetLayoutInfo() as sprἾ;
		// A nonzero value becomes the new X, and the width grows by the difference so the right
		// edge stays; for example, X 80 and value 72 give X 72 and width plus 8.
		if (indentInfo != null && indentInfo.gax() != 0f)
		{
			float indent = indentInfo.gax();
			float shift = bounds.X - indent;
			bounds.X = bounds.X - shift;
			bounds.Width = bounds.Width + shift;
		}
		return bounds;
	}
}
