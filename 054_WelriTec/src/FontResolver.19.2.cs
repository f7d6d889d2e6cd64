/*
 * Draws the borders of one laid-out paragraph. Each side's border comes from the paragraph's
 * direct format or from its style. The item's box is widened to the cell or page edge and pushed
 * out past border spacing. Neighbouring paragraphs are then checked, looking through structured
 * document tags, so that a run of paragraphs with matching borders shares one box with no inner
 * top or bottom lines. When the section aligns borders and edges, drawing is clipped to margin
 * edges, and the final block undoes that clip on the same path that set it.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;

using WelriTec;
using WelriTec.Documents;
using WelriTec.Formatting;
using WelriTec.Interface;

internal partial class FontResolver : DocumentLayouter, IDisposable
{
	/// <summary>
	/// format supplies indents, spacing, frame settings and direct borders; paragraph supplies the
	/// style, owners and siblings used for joining with neighbours.
	/// </summary>
	private void DrawParagraphBorders(Paragraph paragraph, ParagraphFormat format, LayoutItem item)
	{
		// Only the first line and its first child are checked; a Break there of any type other
		// than LineBreak returns before any clip is set, so there is nothing to restore.
		LayoutItem firstLine = item.Children.ivg();
		if (firstLine != null && firstLine.Children.ivg() != null)
		{
			Break lineBreak = firstLine.Children.ivg().Owner as Break;
			if (lineBreak != null && lineBreak.BreakType != BreakType.LineBreak)
			{
				return;
			}
		}
		ParagraphFormat paraFormat = paragraph.adon();
		Section section = paragraph.adpb();
		bool alignBordersAndEdges = section.PageSetup.AlignBordersAndEdges;
		// Stays null on the branch where eic() is true, which tells the final block which restore
		// path to take.
		GraphicsState graphicsState = null;
		if (alignBordersAndEdges)
		{
			// The clip is read from leftBorderX and rightBorderX after CaptureMarginEdges; a field
			// holding float.MinValue leaves that side at -1 or emq().Width + 1, just outside the
			// area.
			this.CaptureMarginEdges(section, item);
			float clipLeft = this.leftBorderX == float.MinValue ? -1f : this.leftBorderX;
			float clipRight = this.rightBorderX == float.MinValue ? this.emq().Width + 1f : this.rightBorderX;
			RectangleF clipRect = new RectangleF(clipLeft, -1f, clipRight - clipLeft, this.emq().Height + 1f);
			// When eic() is false, the state from enb().Save() is kept for Restore; otherwise
			// emk().hgi() and hgh(clipRect) are used, paired with hgk() and hgj() at the end.
			if (!this.eic())
			{
				graphicsState = this.enb().Save();
				this.enb().SetClip(clipRect);
			}
			else
			{
				this.emk().hgi();
				this.emk().hgh(clipRect);
			}
		}
		Borders borders = format.Borders;
		Borders styleBorders = paragraph.ParaStyle.ParagraphFormat.Borders;
		// A direct border is used if it has a type or IsChanged is set, so an explicit None on the
		// paragraph still hides the style's border; otherwise the style's border is taken.
		Border leftBorder = (borders.Left.BorderType != BorderStyle.None || borders.Left.IsChanged) ? borders.Left : styleBorders.Left;
		Border rightBorder = (borders.Right.BorderType != BorderStyle.None || borders.Right.IsChanged) ? borders.Right : styleBorders.Right;
		Border topBorder = (borders.Top.BorderType != BorderStyle.None || borders.Top.IsChanged) ? borders.Top : styleBorders.Top;
		Border bottomBorder = (borders.Bottom.BorderType != BorderStyle.None || borders.Bottom.IsChanged) ? borders.Bottom : styleBorders.Bottom;
		Border betweenBorder = (borders.Horizontal.BorderType != BorderStyle.None || borders.Horizontal.IsChanged) ? borders.Horizontal : styleBorders.Horizontal;
		// If no side and no between border has a type, nothing is drawn, but any clip set above is
		// still undone.
		bool hasBorder = leftBorder.BorderType != BorderStyle.None || rightBorder.BorderType != BorderStyle.None || topBorder.BorderType != BorderStyle.None || bottomBorder.BorderType != BorderStyle.None || betweenBorder.BorderType != BorderStyle.None;
		if (hasBorder)
		{
			RectangleF layoutArea = item.Box;
			bool drawBottom = true;
			bool drawTop = true;
			ShapeBounds margins = item.Owner.__n6b86b273ff34fce19d6b804e().__ne29c9c180c6279b0b02abd6a();
			// A first line starting left of the box extends the box left while keeping its right
			// edge. Example: box X 72, width 400, first line X 54 gives X 54, width 418.
			if (item.Children.Count >= 1 && item.Children.ivk(0).Owner is Paragraph)
			{
				RectangleF firstBounds = item.Children.ivk(0).Box;
				if (firstBounds.X < layoutArea.X)
				{
					float num = layoutArea.X - firstBounds.X;
					layoutArea = new RectangleF(new PointF(layoutArea.X - num, layoutArea.Y), new SizeF(layoutArea.Width + num, layoutArea.Height));
				}
			}
			// Indents shrink the width only; X is not moved here.
			layoutArea.Width = layoutArea.Width - format.LeftIndent - format.RightIndent;
			float right = layoutArea.Right;
			if (paragraph.IsInCell)
			{
				TableCell tableCell = paragraph.Owner as TableCell;
				if (tableCell != null)
				{
					TableRow ownerRow = tableCell.OwnerRow;
					Table ownerTable = ownerRow.OwnerTable;
					float x = tableCell.Bounds.Left;
					float layoutWidth = tableCell.LayoutWidth;
					float padding = 0f;
					// Row cell spacing is used unless it is -1, in which case the table's is used;
					// negative results count as 0.
					float spacing = (ownerRow.RowFormat != null && ownerRow.RowFormat.CellSpacingEx != -1f) ? ownerRow.RowFormat.CellSpacingEx : ownerTable.TableFormat.CellSpacingEx;
					spacing = spacing > 0f ? spacing : 0f;
					// Right padding comes from the cell unless it shares the table's paddings,
					// then from the row, then from the table. It is 5.4 only when both row and
					// table paddings are default, and otherwise stays 0.
					if (!tableCell.CellFormat.SamePaddingsAsTable)
					{
						padding = tableCell.CellFormat.Paddings.Right;
					}
					else if (!ownerRow.RowFormat.Paddings.IsEmpty)
					{
						padding = ownerRow.RowFormat.Paddings.Right;
					}
					else if (!ownerTable.TableFormat.Paddings.IsEmpty)
					{
						padding = ownerTable.TableFormat.Paddings.Right;
					}
					else if (ownerRow.RowFormat.Paddings.IsDefault && ownerTable.TableFormat.Paddings.IsDefault)
					{
						padding = 5.4f;
					}
					// Example: cell left 100, layout width 200, spacing 0, padding 5.4, right
					// indent 0 gives right 294.6.
					right = x + layoutWidth - spacing - padding - format.RightIndent;
				}
			}
			else
			{
				Section ownerSection = paragraph.adpb();
				// Only single-column sections use the page margin; with several columns, right
				// stays the box's own right edge.
				if (ownerSection != null && ownerSection.Columns.Count <= 1)
				{
					SizeF pageSize = ownerSection.PageSetup.PageSize;
					right = pageSize.Width - ownerSection.PageSetup.Margins.Right - format.RightIndent;
				}
			}
			// Compared at two decimals so float noise does not resize the box; when they differ,
			// the width is set so the right edge lands on right, with X unchanged.
			if (Math.Round((double)layoutArea.Right, 2) != Math.Round((double)right, 2))
			{
				layoutArea.Width = right - layoutArea.X;
			}
			float contentBottom = this.ComputeContentBottom(item);
			// The top is pulled up to the content bottom unless it already sits there, or sits
			// exactly one top margin above it. The 0.005 tolerance absorbs float error.
			if (FloatComparer.cnw(contentBottom, layoutArea.Top, 0.005f) != 0 && FloatComparer.cnw((float)(layoutArea.Top + margins.Top()), contentBottom, 0.005f) != 0)
			{
				// Y and Height change by the same amount, so the bottom edge stays where it was.
				float num6 = layoutArea.Y - contentBottom;
				layoutArea.Y = contentBottom;
				layoutArea.Height += num6;
			}
			// A frame box is rebuilt from its lines. The width is the first line's right edge, or
			// FrameWidthEx under Exact, or the widest line under Auto. The height is the sum of
			// the line heights, and the indents are then taken off.
			if (format.IsFrame && item.Children.Count > 0 && item.Children.ivk(0).Owner is Paragraph)
			{
				RectangleF firstLineBounds = item.Children.ivk(0).Box;
				SizeF frameSize = new SizeF(firstLineBounds.Right - layoutArea.X, firstLineBounds.Height);
				if (format.FrameWidthRule == FrameHeightRule2.Exact)
				{
					frameSize.Width = format.FrameWidthEx;
				}
				int count = item.Children.Count;
				for (int i = 1; i < count; i++)
				{
					RectangleF childBounds = item.Children.ivk(i).Box;
					if (format.FrameWidthRule == FrameHeightRule2.Auto)
					{
						frameSize.Width = Math.Max(frameSize.Width, childBounds.Right - layoutArea.X);
					}
					frameSize.Height += childBounds.Height;
				}
				frameSize.Width -= format.LeftIndent;
				frameSize.Width -= format.RightIndent;
				layoutArea = new RectangleF(layoutArea.Location, frameSize);
			}
			ParagraphLayout paragraphLayout = item.Owner.__n6b86b273ff34fce19d6b804e() as ParagraphLayout;
			// A nonzero pdh() moves the left edge to it while keeping the right edge. Example: X
			// 90, pdh 72 gives shift 18, X 72, width +18.
			if (paragraphLayout != null && paragraphLayout.pdh() != 0f)
			{
				float shift = layoutArea.X - paragraphLayout.pdh();
				layoutArea.X -= shift;
				layoutArea.Width += shift;
			}
			// Each side grows by its Space plus 1.4 minus 0.6 of its line width. Example: Space 4,
			// LineWidth 1 gives 4.8; the right side grows by width only.
			float leftExtent = leftBorder.Space + (1.4f - leftBorder.LineWidth * 0.6f);
			layoutArea.X -= leftExtent;
			layoutArea.Width += leftExtent;
			float rightExtent = rightBorder.Space + (1.4f - rightBorder.LineWidth * 0.6f);
			layoutArea.Width += rightExtent;
			// When the next sibling is not a paragraph and this paragraph sits in a structured
			// document tag's content, the object after the tag in the tag's own container is used,
			// or null if the tag is last.
			IDocumentObject documentObject = paragraph.NextSibling;
			if (!(documentObject is Paragraph) && paragraph.Owner is SDTContent && paragraph.Owner.Owner is StructureDocumentTag)
			{
				ICompositeObject nextContainer = paragraph.Owner.Owner.Owner as ICompositeObject;
				int nextIndex = nextContainer.ChildObjects.IndexOf(paragraph.Owner.Owner);
				documentObject = (nextIndex >= 0 && nextIndex <= nextContainer.ChildObjects.Count - 2) ? nextContainer.ChildObjects[nextIndex + 1] : null;
			}
			// A following tag is entered so that its first child is compared instead.
			if (documentObject is StructureDocumentTag)
			{
				documentObject = (documentObject as StructureDocumentTag).ChildObjects.FirstItem;
			}
			Paragraph nextParagraph = documentObject as Paragraph;
			Borders nextFormatBorders = null;
			if (nextParagraph != null)
			{
				ParagraphFormat nextFormat = nextParagraph.adon();
				Borders nextBorders = null;
				// nextBorders, found via NoBorder, decides joining; nextFormatBorders, found via
				// NoBorderEx, only gates the between line at the end.
				if (!nextParagraph.Format.Borders.NoBorder)
				{
					nextBorders = nextParagraph.Format.Borders;
				}
				else if (nextParagraph.ParaStyle != null && nextParagraph.ParaStyle.ParagraphFormat != null)
				{
					nextBorders = nextParagraph.ParaStyle.ParagraphFormat.Borders;
				}
				if (!nextParagraph.Format.Borders.NoBorderEx)
				{
					nextFormatBorders = nextParagraph.Format.Borders;
				}
				else if (nextParagraph.ParaStyle != null && nextParagraph.ParaStyle.ParagraphFormat != null)
				{
					nextFormatBorders = nextParagraph.ParaStyle.ParagraphFormat.Borders;
				}
				// The bottom line is dropped when the next paragraph has borders, passes ajgb and
				// ajgj against this format, and is not an empty section end mark. Its top must
				// also match this bottom, or its top and bottom must both match this paragraph's.
				if (nextBorders != null && !nextBorders.NoBorder && paraFormat.ajgb(nextFormat) && paraFormat.ajgj(nextFormat) && (!nextParagraph.SectionEndMark || !string.IsNullOrEmpty(nextParagraph.Text)))
				{
					if ((nextBorders.Top.BorderType != BorderStyle.None && this.BordersEqual(nextBorders.Top, bottomBorder)) || (this.BordersEqual(nextBorders.Bottom, bottomBorder) && this.BordersEqual(nextBorders.Top, topBorder)))
					{
						drawBottom = false;
					}
				}
				// With the bottom dropped, the box is stretched by the after spacing and bottom
				// margin to meet the next box, unless contextual spacing is on and both paragraphs
				// have the same style name.
				if (!drawBottom && (!format.IsContextualSpacing || paragraph.ParaStyle.Name != nextParagraph.ParaStyle.Name))
				{
					layoutArea.Height += format.AfterSpacing;
					layoutArea.Height += (float)margins.Bottom();
				}
			}
			// Mirrors the next-paragraph lookup: a preceding tag yields its last child, and a tag
			// at index 0 yields null.
			IDocumentObject previousObject = paragraph.PreviousSibling;
			if (!(previousObject is Paragraph) && paragraph.Owner is SDTContent && paragraph.Owner.Owner is StructureDocumentTag)
			{
				ICompositeObject previousContainer = paragraph.Owner.Owner.Owner as ICompositeObject;
				int previousIndex = previousContainer.ChildObjects.IndexOf(paragraph.Owner.Owner);
				previousObject = (previousIndex >= 1 && previousIndex <= previousContainer.ChildObjects.Count - 1) ? previousContainer.ChildObjects[previousIndex - 1] : null;
			}
			if (previousObject is StructureDocumentTag)
			{
				previousObject = (previousObject as StructureDocumentTag).ChildObjects.LastItem;
			}
			Paragraph previousParagraph = previousObject as Paragraph;
			if (previousParagraph != null)
			{
				ParagraphFormat previousFormat = previousParagraph.adon();
				Borders previousBorders = null;
				if (!previousParagraph.Format.Borders.NoBorder)
				{
					previousBorders = previousParagraph.Format.Borders;
				}
				else if (previousParagraph.ParaStyle != null && previousParagraph.ParaStyle.ParagraphFormat != null)
				{
					previousBorders = previousParagraph.ParaStyle.ParagraphFormat.Borders;
				}
				// Same joining rule for the top line, without the section end mark check.
				if (previousBorders != null && !previousBorders.NoBorder && paraFormat.ajgb(previousFormat) && paraFormat.ajgj(previousFormat))
				{
					if ((previousBorders.Bottom.BorderType != BorderStyle.None && this.BordersEqual(previousBorders.Bottom, topBorder)) || (this.BordersEqual(previousBorders.Bottom, bottomBorder) && this.BordersEqual(previousBorders.Top, topBorder)))
					{
						drawTop = false;
					}
				}
				if (!drawTop && (!format.IsContextualSpacing || paragraph.ParaStyle.Name != previousParagraph.ParaStyle.Name))
				{
					layoutArea.Y -= format.BeforeSpacing;
					layoutArea.Height += format.BeforeSpacing;
					layoutArea.Y -= (float)margins.Top();
					layoutArea.Height += (float)margins.Top();
				}
			}
			float leftWidth = leftBorder.LineWidth;
			float rightWidth = rightBorder.LineWidth;
			float topWidth = topBorder.LineWidth;
			float bottomWidth = bottomBorder.LineWidth;
			// A drawn bottom line sits one line width inside the box; when joined, the side lines
			// run to the box bottom.
			float bottom = drawBottom ? layoutArea.Bottom - bottomWidth : layoutArea.Bottom;
			float betweenWidth = betweenBorder.LineWidth;
			bool bottomDrawn = false;
			// Lines sit 0.6 of their width outside the box edge, and their ends shift by half the
			// width difference to the adjoining side. Example: left width 1, top width 2 puts the
			// left line's top end at Top - 1.7.
			if (leftBorder.BorderType != BorderStyle.None)
			{
				this.DrawBorderLine(leftBorder, new PointF(layoutArea.Left - leftWidth * 0.6f, layoutArea.Top + (leftWidth - topWidth) / 2f - topWidth * 0.6f), new PointF(layoutArea.Left - leftWidth * 0.6f, bottom - (leftWidth - bottomWidth) / 2f + bottomWidth * 0.6f));
			}
			if (topBorder.BorderType != BorderStyle.None && drawTop)
			{
				this.DrawBorderLine(topBorder, new PointF(layoutArea.Left + (topWidth - leftWidth) / 2f, layoutArea.Top - topWidth * 0.6f), new PointF(layoutArea.Right - (topWidth - rightWidth) / 2f, layoutArea.Top - topWidth * 0.6f));
			}
			if (rightBorder.BorderType != BorderStyle.None)
			{
				// A shadowed side first gets a black line one line width further out, drawn before
				// the border itself.
				if (rightBorder.Shadow)
				{
					this.DrawColoredBorderLine(rightBorder, new PointF(layoutArea.Right + rightWidth * 0.6f + rightWidth, layoutArea.Top - (rightWidth - topWidth) / 2f - topWidth * 0.6f + topWidth), new PointF(layoutArea.Right + rightWidth * 0.6f + rightWidth, layoutArea.Bottom + (rightWidth - bottomWidth) / 2f + bottomWidth * 0.6f + bottomWidth), Color.Black);
				}
				this.DrawBorderLine(rightBorder, new PointF(layoutArea.Right + rightWidth * 0.6f, layoutArea.Top + (rightWidth - topWidth) / 2f - topWidth * 0.6f), new PointF(layoutArea.Right + rightWidth * 0.6f, bottom - (rightWidth - bottomWidth) / 2f + bottomWidth * 0.6f));
			}
			if (bottomBorder.BorderType != BorderStyle.None && drawBottom)
			{
				if (bottomBorder.Shadow)
				{
					this.DrawColoredBorderLine(bottomBorder, new PointF(layoutArea.Left + (bottomWidth - leftWidth) / 2f + leftWidth, bottom + bottomWidth * 0.6f + bottomWidth), new PointF(layoutArea.Right - (bottomWidth - rightWidth) / 2f + leftWidth, bottom + bottomWidth * 0.6f + bottomWidth), Color.Black);
				}
				this.DrawBorderLine(bottomBorder, new PointF(layoutArea.Left + (bottomWidth - leftWidth) / 2f, bottom + bottomWidth * 0.6f), new PointF(layoutArea.Right - (bottomWidth - rightWidth) / 2f, bottom + bottomWidth * 0.6f));
				bottomDrawn = true;
			}
			// The between line needs no drawn bottom, a next sibling that is directly a paragraph,
			// and borders on it by NoBorderEx.
			if (!bottomDrawn && paragraph.NextSibling is Paragraph && nextFormatBorders != null && !nextFormatBorders.NoBorderEx && betweenBorder.BorderType != BorderStyle.None)
			{
				this.DrawBorderLine(betweenBorder, new PointF(layoutArea.Left + (bottomWidth - leftWidth) / 2f, bottom + betweenWidth * 0.6f), new PointF(layoutArea.Right - (bottomWidth - rightWidth) / 2f, bottom + betweenWidth * 0.6f));
			}
		}
		// Undoes the clip on the path that set it; graphicsState being null means Save was never
		// called.
		if (alignBordersAndEdges)
		{
			if (this.eic())
			{
				this.emk().hgk();
				this.emk().hgj();
			}
			else if (graphicsState != null)
			{
				this.enb().ResetClip();
				this.enb().Restore(graphicsState);
			}
		}
	}
}
