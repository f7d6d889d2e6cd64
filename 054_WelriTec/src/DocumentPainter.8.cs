/*
 * Draws one laid-out text run onto the page. RenderRun works out a drawing direction, alignment
 * and bounds from the run's table cell, section or right-to-left paragraph. It updates any layout
 * fragments keyed by a bookmark placed directly before the run, then measures the text and sends
 * it down either the justified or the plain drawing path before drawing character borders. For tab
 * runs, RenderTabLeaderRun and its helpers replace the text with leader characters sized to the
 * block. CurrentRange and collectedText are shared state written here.
 */
using Spire.CompoundFile.Doc;
using WelriTec;
using WelriTec.Documents;
using WelriTec.Fields;
using WelriTec.Formatting;
using WelriTec.Interface;
using System;
using System.Collections.Generic;
using System.Drawing;
using DrawingTextDirection = WelriTec.Rendering.DrawingTextDirection;
using LayoutAlignment = Spire.Layouting.HorizontalAlignment;
using LayoutTabLeader = WelriTec.Documents.TabLeader;

internal partial class DocumentPainter : DocumentLayouter, IDisposable
{
	internal void RenderRun(TextRange range, LayoutBlock block, string text)
	{
		IDocumentObject documentObject = range;
		CurrentRange = range;
		TextDirection cellDirection = TextDirection.LeftToRight;
		VerticalAlignment verticalAlignment = VerticalAlignment.Top;
		HorizontalAlignment horizontalAlignment = HorizontalAlignment.Left;
		bool isInCell = false;
		RectangleF cellBounds = default(RectangleF);
		TextDirection sectionDirection = TextDirection.LeftToRight;
		bool hasSectionDirection = false;
		// Starts at default values, and each later step overwrites only the fields it sets. The
		// cell direction therefore wins over the section direction, and a bidi paragraph outside a
		// cell wins over both.
		CellLayoutInfo2 layoutInfo = new CellLayoutInfo2();
		Paragraph ownerParagraph = documentObject.Owner as Paragraph;
		if (ownerParagraph != null && ownerParagraph.Owner is TableCell)
		{
			TableCell cell = (TableCell)ownerParagraph.Owner;
			cellDirection = cell.CellFormat.TextDirection;
			cellBounds = cell.Bounds;
			verticalAlignment = cell.CellFormat.VerticalAlignment;
			horizontalAlignment = ownerParagraph.Format.HorizontalAlignment;
			isInCell = true;
			layoutInfo.Margins = GetCellPaddings(cell);
		}
		if (ownerParagraph != null && ownerParagraph.Owner is Body && ownerParagraph.Owner.Owner is Section)
		{
			sectionDirection = ((Section)ownerParagraph.Owner.Owner).TextDirection;
			hasSectionDirection = true;
		}
		if (hasSectionDirection)
		{
			// In this section mapping, RightToLeft gives Vertical and RightToLeftRotated gives
			// TopToBottom, which is the reverse of the cell mapping below.
			switch (sectionDirection)
			{
			case TextDirection.LeftToRight:
				layoutInfo.TextDirection = DrawingTextDirection.Horizontal;
				break;
			case TextDirection.LeftToRightRotated:
				layoutInfo.TextDirection = DrawingTextDirection.BottomToTop;
				break;
			case TextDirection.TopToBottomRotated:
				layoutInfo.TextDirection = DrawingTextDirection.HorizontalEastAsiaRotation;
				break;
			case TextDirection.RightToLeft:
				layoutInfo.TextDirection = DrawingTextDirection.Vertical;
				break;
			case TextDirection.RightToLeftRotated:
				layoutInfo.TextDirection = DrawingTextDirection.TopToBottom;
				break;
			}
		}
		if (isInCell)
		{
			bool applyCellLayout = true;
			// Margins were already taken from the cell above. Bounds and alignment are copied only
			// for a recognised cell direction; otherwise the section-derived direction stays in
			// place.
			switch (cellDirection)
			{
			case TextDirection.LeftToRight:
				layoutInfo.TextDirection = DrawingTextDirection.Horizontal;
				break;
			case TextDirection.LeftToRightRotated:
				layoutInfo.TextDirection = DrawingTextDirection.BottomToTop;
				break;
			case TextDirection.TopToBottomRotated:
				layoutInfo.TextDirection = DrawingTextDirection.HorizontalEastAsiaRotation;
				break;
			case TextDirection.RightToLeft:
				layoutInfo.TextDirection = DrawingTextDirection.TopToBottom;
				break;
			case TextDirection.RightToLeftRotated:
				layoutInfo.TextDirection = DrawingTextDirection.Vertical;
				break;
			default:
				applyCellLayout = false;
				break;
			}
			if (applyCellLayout)
			{
				layoutInfo.Bounds = cellBounds;
				layoutInfo.HorizontalAlign = horizontalAlignment;
				layoutInfo.VerticalAlign = verticalAlignment;
			}
		}
		// A bidi paragraph outside a table draws right-to-left within the block's own bounds. Page
		// setup is attached only when the paragraph sits directly in a section body.
		if (ownerParagraph != null && !ownerParagraph.IsInCell && ownerParagraph.Format.IsBidi)
		{
			layoutInfo.TextDirection = DrawingTextDirection.RightToLeft;
			layoutInfo.Bounds = block.Bounds();
			if (ownerParagraph.Owner is Body && ownerParagraph.Owner.Owner is Section)
			{
				layoutInfo.PageLayout = ((Section)ownerParagraph.Owner.Owner).PageSetup;
			}
		}
		BookmarkStart bookmarkStart = documentObject.PreviousSibling as BookmarkStart;
		if (bookmarkStart != null)
		{
			// Every section dictionary is searched, and each fragment keyed by the bookmark's name
			// gets the block bounds, the current page index, TOC data from the paragraph, and the
			// text of the paragraph that owns the bookmark start.
			for (int i = 0; i < Sections.Count; i++)
			{
				string previousText = "";
				Paragraph previousParagraph = documentObject.PreviousSibling.Owner as Paragraph;
				if (previousParagraph != null)
				{
					previousText = previousParagraph.Text;
				}
				foreach (KeyValuePair<string, LayoutFragment> item in Sections[i])
				{
					if (item.Key == bookmarkStart.Name)
					{
						item.Value.PaddedBounds(block.Bounds());
						item.Value.StartOffset(GetPageIndex());
						ApplyTocEntry(range.OwnerParagraph, item.Value);
						item.Value.FontName(previousText);
					}
				}
			}
			// Restarts the accumulated text with this run's text after a bookmark start.
			collectedText = "";
			collectedText += text;
		}
		float left = block.Bounds().Left;
		float top = block.Bounds().Top;
		float height = block.Bounds().Height;
		StringFormat stringFormat = CreateStringFormat(range.CharacterFormat);
		TabStopLayout tabLayout = range.LayoutInfo as TabStopLayout;
		float tabSpacing = 0f;
		// For a tab run, the displayed text becomes the leader string and range.Text is
		// overwritten. Base spacing widens the bounds only when there is no leader.
		if (tabLayout != null)
		{
			RenderTabLeaderRun(range, block, ref text);
			range.Text = ClipboardData.DecodeString("\f", 2);
			if (tabLayout.GetCurrentLeader() == LayoutTabLeader.NoLeader)
			{
				tabSpacing = (float)tabLayout.GetBaseSpacing();
			}
		}
		CharacterFormat characterFormat = range.CharacterFormat;
		RectangleF fontBounds = block.Bounds();
		// ResolveRunFont may move fontBounds, and its Y is used as the drawing top below.
		Font font = ResolveRunFont(range, ref fontBounds);
		SizeF textSize;
		if (!range.CharacterFormat.IsSmallCaps)
		{
			textSize = MeasureText(text, font, stringFormat);
		}
		else
		{
			textSize = MeasureStyledText(text, font, stringFormat, true);
		}
		top = fontBounds.Y;
		// For example, a measured width of 40, a scale of 2 and a tab spacing of 10 give a width
		// of 52.
		RectangleF textBounds = new RectangleF(left, top, textSize.Width + block.Scale() + tabSpacing, height);
		ParagraphFormat paragraphFormat = null;
		if (range.OwnerParagraph != null)
		{
			paragraphFormat = range.OwnerParagraph.Format;
		}
		// With a positive margin, a block narrower than the margin draws nothing, not even
		// borders. Otherwise the leading characters that fit inside the margin are dropped and the
		// bounds move right.
		if (block.Margin() > 0f)
		{
			if (block.Bounds().Width < block.Margin())
			{
				return;
			}
			text = WrapTextToWidth(range, block, ref textBounds);
		}
		CountAdjustedCharacters(range, ref text, true);
		bool justified = block.Alignment() == LayoutAlignment.Distributed || block.Alignment() == LayoutAlignment.Justify;
		if (range.IsAddForEmptyPara)
		{
			text = string.Empty;
		}
		// Distributed runs, justified non-placeholder runs and blank text all take this branch,
		// but only justified or distributed text is drawn. Blank text with other alignments draws
		// nothing, and its borders are still drawn.
		if ((justified && !block.IsPlaceholder()) || block.Alignment() == LayoutAlignment.Distributed || IsBlankText(text))
		{
			if (justified)
			{
				DrawJustifiedTextRun(text, characterFormat, paragraphFormat, textBounds, block, layoutInfo);
			}
		}
		else
		{
			// Placeholders drop the scale and tab spacing from the width.
			if (block.IsPlaceholder())
			{
				textBounds = new RectangleF(left, top, textSize.Width, height);
			}
			DrawTextRun(text, characterFormat, paragraphFormat, textBounds, block.Bounds().Width, layoutInfo);
		}
		DrawBorders(range, block);
	}

	/// <summary>
	/// Draws a box around the block. The left edge is skipped when the previous sibling run is also
	/// bordered and the block is not kept together. The right edge is skipped when the next run is
	/// bordered and the block is not split, so neighbouring bordered runs read as one box. Top and
	/// bottom edges are always drawn.
	/// </summary>
	private void DrawBorders(TextRange range, LayoutBlock block)
	{
		Border border = range.CharacterFormat.Border;
		if (border.BorderType == BorderStyle.None || border.BorderType == BorderStyle.Cleared)
		{
			return;
		}
		RectangleF bounds = block.Bounds();
		TextRange previousRange = range.PreviousSibling as TextRange;
		TextRange nextRange = range.NextSibling as TextRange;
		bool joinsPrevious = false;
		bool joinsNext = false;
		if (previousRange != null && previousRange.CharacterFormat.Border.BorderType != BorderStyle.None && previousRange.CharacterFormat.Border.BorderType != BorderStyle.Cleared && !block.IsKeptTogether())
		{
			joinsPrevious = true;
		}
		if (nextRange != null && nextRange.CharacterFormat.Border.BorderType != BorderStyle.None && nextRange.CharacterFormat.Border.BorderType != BorderStyle.Cleared && !block.IsSplit())
		{
			joinsNext = true;
		}
		if (!joinsPrevious)
		{
			DrawBorderLine(border, new PointF(bounds.X, bounds.Y), new PointF(bounds.X, bounds.Bottom));
		}
		if (!joinsNext)
		{
			DrawBorderLine(border, new PointF(bounds.Right, bounds.Y), new PointF(bounds.Right, bounds.Bottom));
		}
		DrawBorderLine(border, new PointF(bounds.X, bounds.Y), new PointF(bounds.Right, bounds.Y));
		DrawBorderLine(border, new PointF(bounds.X, bounds.Bottom), new PointF(bounds.Right, bounds.Bottom));
	}

	/// <summary>
	/// Paddings come from the cell's own format unless it defers to the table. In that case the row
	/// paddings are used if they are non-empty, then the table paddings, and otherwise a new
	/// Paddings instance.
	/// </summary>
	private Paddings GetCellPaddings(TableCell cell)
	{
		if (!cell.CellFormat.SamePaddingsAsTable)
		{
			return cell.CellFormat.Paddings;
		}
		if (!cell.OwnerRow.RowFormat.Paddings.IsEmpty)
		{
			return cell.OwnerRow.RowFormat.Paddings;
		}
		if (!cell.OwnerRow.OwnerTable.TableFormat.Paddings.IsEmpty)
		{
			return cell.OwnerRow.OwnerTable.TableFormat.Paddings;
		}
		return new Paddings();
	}

	/// <summary>
	/// Adds up per-character widths until the total reaches the margin, then returns the text from
	/// that character on. For example, with a margin of 15 and character widths of 6, 6 and 6, the
	/// total reaches 18 at index 2, so the result starts at the third character. If the margin is
	/// never reached, the start index stays 0 and the whole text is kept. The bounds are shifted
	/// right by the margin and narrowed by the same amount.
	/// </summary>
	private string WrapTextToWidth(TextRange range, LayoutBlock block, ref RectangleF bounds)
	{
		char[] characters = range.Text.ToCharArray();
		float width = 0f;
		int startIndex = 0;
		string result = null;
		for (int i = 0; i < range.Text.Length; i++)
		{
			SizeF size = MeasureText(characters[i].ToString(), GetRunFont(range), CreateStringFormat(range.CharacterFormat));
			width += size.Width;
			if (width >= block.Margin())
			{
				startIndex = i;
				break;
			}
		}
		for (int j = startIndex; j < range.Text.Length; j++)
		{
			result += characters[j];
		}
		bounds = new RectangleF(block.Bounds().X + block.Margin(), block.Bounds().Y, block.Bounds().Width - block.Margin(), block.Bounds().Height);
		return result;
	}

	private void RenderTabLeaderRun(TextRange range, LayoutBlock block, ref string text)
	{
		TabStopLayout tabLayout = range.LayoutInfo as TabStopLayout;
		// Text starts empty, so a leader kind not handled below leaves the run with no visible
		// text.
		text = string.Empty;
		StringFormat stringFormat = CreateStringFormat(range.CharacterFormat);
		// Runs inside a hyperlink field are measured with their paragraph style's character
		// format.
		if (IsPartOfHyperlinkField(range) && range.OwnerParagraph.ParaStyle != null)
		{
			stringFormat = CreateStringFormat(range.OwnerParagraph.ParaStyle.CharacterFormat);
		}
		// Underlined or struck-out runs are first filled by WrapRangeAt. A dotted leader then
		// replaces that text, because AppendWrappedLine starts again from an empty string.
		if (range.CharacterFormat != null && (range.CharacterFormat.Font.Underline || range.CharacterFormat.Font.Strikeout))
		{
			WrapRangeAt(range, block, stringFormat, ref text);
		}
		switch (tabLayout.GetCurrentLeader())
		{
		case LayoutTabLeader.Dotted:
			AppendWrappedLine(range, block, stringFormat, ref text);
			break;
		case LayoutTabLeader.Hyphenated:
			WrapRange(range, block, stringFormat, ref text);
			break;
		case LayoutTabLeader.Single:
			WrapTextInto(range, block, stringFormat, ref text);
			break;
		}
	}

	/// <summary>
	/// Repeats the leader glyph while the running width, which starts at one glyph, stays within
	/// the block width. For example, a glyph width of 4 and a block width of 10 give two glyphs:
	/// the width goes 4, then 8, then 12, and the loop stops.
	/// </summary>
	private void AppendWrappedLine(TextRange range, LayoutBlock block, StringFormat stringFormat, ref string text)
	{
		text = string.Empty;
		SizeF leaderSize = MeasureText(ClipboardData.DecodeString("\a", 10), GetRunFont(range), stringFormat);
		float leaderWidth = leaderSize.Width;
		float width = leaderWidth;
		while (width <= block.Bounds().Width)
		{
			text = text + ClipboardData.DecodeString("\a", 10);
			width += leaderWidth;
		}
	}
}
