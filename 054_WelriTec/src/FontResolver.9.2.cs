/*
 * Turns laid-out document items into drawing calls: tab leaders, text runs, and the borders around
 * bordered character runs. RenderTextRange is the main path. It sets CurrentRange, builds a
 * DrawState from the section, table cell and bidi settings, measures the run, and draws it with
 * DrawText or DrawTextRun. It then calls DrawRangeBorder and records hyperlink bounds. Most
 * measuring is done one of two ways depending on eic(): with a resolved format through
 * MeasureText, or with a Font through MeasureTextWithFont.
 */
using System;
using System.Drawing;
using WelriTec;
using WelriTec.Documents;
using WelriTec.Fields;
using WelriTec.Formatting;

internal partial class FontResolver : DocumentLayouter, IDisposable
{
	private void DrawLeader(Paragraph paragraph, BoxMetrics metrics, float start, float end, float top)
	{
		// The leader string comes from the tab's line mode. For any mode other than the three
		// cases handled, it stays empty and nothing is drawn.
		string leader = GetLeaderText(metrics);
		if (leader == string.Empty)
		{
			return;
		}
		SizeF sizeF;
		if (eic())
		{
			sizeF = MeasureText(leader, ResolveFormat(metrics.pdo()), null);
		}
		else
		{
			sizeF = MeasureTextWithFont(leader, metrics.pdo().Font, null);
		}
		float width = sizeF.Width;
		// num is the space left after start is rounded up to a whole leader width. For example,
		// with width 4, start 10 and pcz() 50: Math.Ceiling(10/4)=3 gives 12, so num=38 and
		// num2=Math.Floor(38/4)=9 copies.
		float num = metrics.pcz() - (float)Math.Ceiling(start / width) * width;
		string text = string.Empty;
		int num2 = (int)Math.Floor(num / width);
		for (int i = 0; i < num2; i++)
		{
			text += leader;
		}
		SizeF sizeF2;
		if (eic())
		{
			// The repeated string is measured again so that the drawn rectangle fits the joined
			// leader rather than a multiple of the single width.
			sizeF2 = MeasureText(text, ResolveFormat(metrics.pdo()), null);
		}
		else
		{
			sizeF2 = MeasureTextWithFont(text, metrics.pdo().Font, null);
		}
		CharacterFormat characterFormat = metrics.pdo();
		ParagraphFormat format = paragraph.Format;
		// The rectangle is anchored so that it ends at end and extends num to the left.
		RectangleF bounds = new RectangleF(end - num, top, sizeF2.Width, sizeF2.Height);
		float bodyBounds = sizeF2.Width;
		DrawText(text, characterFormat, format, bounds, bodyBounds, new DrawState
		{
			esm = RenderMode2.const_0
		});
	}

	private string GetLeaderText(BoxMetrics metrics)
	{
		string text = string.Empty;
		switch (metrics.pds().ewk())
		{
		case LineMode.const_1:
			text = "";
			break;
		case LineMode.const_2:
			text = "";
			break;
		case LineMode.const_3:
			text = "";
			break;
		}
		return text;
	}

	/// <summary>
	/// Walks children in order and returns the Y of the first text-like child: a text range, a
	/// field result, an inline picture, or an inline text-box table. If no child matches, the
	/// item's own box Y is used.
	/// </summary>
	private float GetFirstContentTop(LayoutItem item)
	{
		for (int i = 0; i < item.Children().Count; i++)
		{
			LayoutItem child = item.Children().ivk(i);
			if (child.Owner() is TextRange)
			{
				return child.Box().Y;
			}
			if (child.Owner() is FieldResult)
			{
				return child.Box().Y;
			}
			if (child.Owner() is DocPicture && (child.Owner() as DocPicture).TextWrappingStyle == TextWrappingStyle.Inline)
			{
				return child.Box().Y;
			}
			if (child.Owner() is Table && (child.Owner() as Table).IsTextBox && (child.Owner() as Table).TextBoxFormat.TextWrappingStyle == TextWrappingStyle.Inline)
			{
				return child.Box().Y;
			}
			// The first Paragraph child decides the result by recursion, even if that recursion
			// falls back to the child's own Y, so later siblings are not examined.
			if (child.Owner() is Paragraph)
			{
				return GetFirstContentTop(child);
			}
		}
		return item.Box().Y;
	}

	internal bool IsEmptyParagraph(Paragraph paragraph)
	{
		// A null paragraph counts as not empty; a paragraph must have empty text and no items to
		// count as empty.
		bool result = false;
		if (paragraph != null && paragraph.Text == "" && paragraph.Items.Count == 0)
		{
			result = true;
		}
		return result;
	}

	internal void RenderTextRange(TextRange range, LayoutItem item, string text)
	{
		// CurrentRange is shared state that other members read while this range is drawn.
		CurrentRange = range;
		TextDirection cellDirection = TextDirection.TopToBottom;
		VerticalAlignment verticalAlignment = VerticalAlignment.Top;
		HorizontalAlignment horizontalAlignment = HorizontalAlignment.Left;
		bool inCell = false;
		RectangleF cellBounds = default(RectangleF);
		DrawState state = new DrawState();
		if (item.Owner() is FieldResult)
		{
			state.esv = (item.Owner() as FieldResult).mmp();
		}
		else if (((item.Owner() as TextRange).hi as BreakStyleInfo).ewe())
		{
			state.esv = ((item.Owner() as TextRange).hi as BreakStyleInfo).ewd();
		}
		Paragraph ownerParagraph = range.Owner as Paragraph;
		if (ownerParagraph != null && ownerParagraph.Owner is TableCell)
		{
			TableCell cell = ownerParagraph.Owner as TableCell;
			cellDirection = cell.CellFormat.TextDirection;
			cellBounds = cell.Bounds;
			verticalAlignment = cell.CellFormat.VerticalAlignment;
			horizontalAlignment = ownerParagraph.Format.HorizontalAlignment;
			inCell = true;
			state.est = GetCellPaddings(cell);
		}
		// The section direction sets a default render mode. A cell direction below overrides it,
		// and a bidi paragraph outside a cell overrides both.
		Section section = range.apd();
		if (section != null)
		{
			switch (section.TextDirection)
			{
			case TextDirection.TopToBottom:
				state.esm = RenderMode2.const_0;
				break;
			case TextDirection.RightToLeft:
				state.esm = RenderMode2.const_3;
				break;
			case TextDirection.LeftToRight:
				state.esm = RenderMode2.const_5;
				break;
			case TextDirection.TopToBottomRotated:
				state.esm = RenderMode2.const_1;
				break;
			case TextDirection.RightToLeftRotated:
				state.esm = RenderMode2.const_4;
				break;
			}
		}
		// In a cell, RightToLeft maps to const_4 and RightToLeftRotated to const_3, the reverse of
		// the section mapping above. Each cell case also passes the cell bounds and alignments.
		if (inCell)
		{
			switch (cellDirection)
			{
			case TextDirection.TopToBottom:
				state.esm = RenderMode2.const_0;
				state.esn = cellBounds;
				state.esp = horizontalAlignment;
				state.eso = verticalAlignment;
				break;
			case TextDirection.RightToLeft:
				state.esm = RenderMode2.const_4;
				state.esn = cellBounds;
				state.esp = horizontalAlignment;
				state.eso = verticalAlignment;
				break;
			case TextDirection.LeftToRight:
				state.esm = RenderMode2.const_5;
				state.esn = cellBounds;
				state.esp = horizontalAlignment;
				state.eso = verticalAlignment;
				break;
			case TextDirection.TopToBottomRotated:
				state.esm = RenderMode2.const_1;
				state.esn = cellBounds;
				state.esp = horizontalAlignment;
				state.eso = verticalAlignment;
				break;
			case TextDirection.RightToLeftRotated:
				state.esm = RenderMode2.const_3;
				state.esn = cellBounds;
				state.esp = horizontalAlignment;
				state.eso = verticalAlignment;
				break;
			}
		}
		if (ownerParagraph != null && !ownerParagraph.IsInCell && ownerParagraph.Format.IsBidi)
		{
			state.esm = RenderMode2.const_6;
			state.esn = item.Box();
			if (ownerParagraph.Owner is Body && ownerParagraph.Owner.Owner is Section)
			{
				Section ownerSection = ownerParagraph.Owner.Owner as Section;
				state.esq = ownerSection.PageSetup;
			}
		}
		RectangleF box = item.Box();
		float left = box.Left;
		float top = box.Top;
		float height = box.Height;
		TabLayout tab = range.hi as TabLayout;
		float margin = 0f;
		if (tab != null)
		{
			// For a tab, the range is drawn first and then its Text is cleared, so this call
			// changes the document range itself.
			DrawTextRange(range, item, ref text);
			range.Text = "";
			// The tab margin widens the bounds only when the tab has no leader.
			if (tab.Leader() == TabLeader.NoLeader)
			{
				margin = (float)tab.Margin();
			}
		}
		CharacterFormat characterFormat = range.CharacterFormat;
		((FormatAdapter)characterFormat).__n5feceb66ffc86f38d952786c();
		RectangleF rangeBounds = item.Box();
		StringFormat stringFormat = null;
		Font font = null;
		FontHandle fontHandle = null;
		if (eic())
		{
			fontHandle = MeasureRangeBounds(range, ref rangeBounds);
		}
		else
		{
			font = ResolveRangeFont(range, ref rangeBounds);
			stringFormat = CreateStringFormat(range.CharacterFormat);
		}
		SizeF size = MeasureRunSize(range, text);
		top = rangeBounds.Y;
		RectangleF bounds = new RectangleF(left, top, size.Width + item.Scale() + margin, height);
		ParagraphFormat paragraphFormat = null;
		if (range.OwnerParagraph != null)
		{
			paragraphFormat = range.OwnerParagraph.Format;
		}
		// When a right edge is set and the box is narrower than it, the method returns before
		// drawing, so no border or hyperlink bounds are produced.
		if (item.RightEdge() > 0f)
		{
			if (item.Box().Width < item.RightEdge())
			{
				return;
			}
			text = WrapTextRun(range, item, ref bounds);
		}
		// The measured width grows by 0.95 of the fallbackText width for each counted spacing. The
		// bounds were already built at the earlier step, so only the repeated-item bounds below
		// pick up this extra width.
		int spacingCount = GetSpacingCount(range, ref text, true);
		if (spacingCount > 0)
		{
			float spacing;
			if (eic())
			{
				spacing = MeasureText(fallbackText, fontHandle, stringFormat).Width * 0.95f;
			}
			else
			{
				spacing = MeasureTextWithFont(fallbackText, font, stringFormat).Width * 0.95f;
			}
			size.Width += spacing * spacingCount;
		}
		bool isBreakKind = item.Format() == ElementKind.const_4 || item.Format() == ElementKind.const_3;
		if (range.IsAddForEmptyPara)
		{
			text = string.Empty;
		}
		// Break kinds that are not repeated, and every const_4 item, go to DrawTextRun. An empty
		// bookmark that is not a break kind is skipped without any text being drawn.
		if ((isBreakKind && !item.IsRepeated()) || item.Format() == ElementKind.const_4 || IsEmptyBookmark(text))
		{
			if (isBreakKind)
			{
				DrawTextRun(text, characterFormat, paragraphFormat, bounds, item, state);
			}
		}
		else
		{
			// Repeated non-tab items are drawn at the measured size instead of the precomputed
			// bounds.
			if (item.IsRepeated() && tab == null)
			{
				bounds = new RectangleF(left, top, size.Width, height);
			}
			DrawText(text, characterFormat, paragraphFormat, bounds, item.Box().Width, state);
		}
		DrawRangeBorder(range, item);
		// A current field is wrapped as a Hyperlink so that its box is collected for link regions.
		if (item.CurrentField() != null)
		{
			Hyperlink hyperlink = new Hyperlink(item.CurrentField());
			CollectHyperlinkBounds(hyperlink, item.Box());
		}
	}

	/// <summary>
	/// Draws a frame around the item box. Unbordered ranges and zero-width boxes are skipped.
	/// </summary>
	private void DrawRangeBorder(TextRange range, LayoutItem item)
	{
		Border border = range.CharacterFormat.Border;
		if (border.BorderType == BorderStyle.None || border.BorderType == BorderStyle.Cleared)
		{
			return;
		}
		RectangleF rectangleF = item.Box();
		if (rectangleF.Width == 0f)
		{
			return;
		}
		TextRange previous = range.PreviousSibling as TextRange;
		TextRange next = range.NextSibling as TextRange;
		bool joinsPrevious = false;
		bool joinsNext = false;
		// A bordered neighbour on either side suppresses the shared vertical edge, so adjacent
		// bordered runs look like one box. The left edge is still drawn for inline items, and the
		// right edge for wrapped ones.
		if (previous != null && previous.CharacterFormat.Border.BorderType != BorderStyle.None && previous.CharacterFormat.Border.BorderType != BorderStyle.Cleared && !item.IsInline())
		{
			joinsPrevious = true;
		}
		if (next != null && next.CharacterFormat.Border.BorderType != BorderStyle.None && next.CharacterFormat.Border.BorderType != BorderStyle.Cleared && !item.IsWrapped())
		{
			joinsNext = true;
		}
		if (!joinsPrevious)
		{
			DrawBorderLine(border, new PointF(rectangleF.X, rectangleF.Y), new PointF(rectangleF.X, rectangleF.Bottom));
		}
		if (!joinsNext)
		{
			DrawBorderLine(border, new PointF(rectangleF.Right, rectangleF.Y), new PointF(rectangleF.Right, rectangleF.Bottom));
		}
		// The top and bottom edges are drawn whatever the neighbours are.
		DrawBorderLine(border, new PointF(rectangleF.X, rectangleF.Y), new PointF(rectangleF.Right, rectangleF.Y));
		DrawBorderLine(border, new PointF(rectangleF.X, rectangleF.Bottom), new PointF(rectangleF.Right, rectangleF.Bottom));
	}
}
