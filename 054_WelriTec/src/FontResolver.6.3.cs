/*
 * Turns laid-out document items into drawing calls for text runs, footnote markers and character
 * borders, and answers small layout questions such as the top of a line. RenderTextRange is the
 * main path: it builds a DrawContext from the section, table cell and paragraph direction, picks a
 * font by one of two measuring paths chosen by UsePsCoversion, sizes the run, and then hands it to
 * DrawTextRun or DrawText. After the text is drawn it adds the run's border and records any
 * hyperlink. RenderFootnote repeats the same measuring steps for a footnote marker on a fresh
 * TextRange. It sets CurrentRange, which later steps of the same render may read.
 */
using System;
using System.Drawing;
using System.Linq;
using System.Web;
using WelriTec;
using WelriTec.Collections;
using WelriTec.Documents;
using WelriTec.Fields;
using WelriTec.Formatting;
using WelriTec.Interface;


internal partial class FontResolver : PageLayouter, IDisposable
{
	/// <summary>
	/// Only the Dotted, Hyphenated and Single leaders produce text, each from the same
	/// BookmarkStart.b call; any other leader returns string.Empty.
	/// </summary>
	private string ResolveText(BaseDocumentFormatter formatter)
	{
		string empty = string.Empty;
		TabLeader2 leader = formatter.pbx().eve();
		switch (leader)
		{
		case TabLeader2.Dotted:
			empty = BookmarkStart.b("", 11);
			break;
		case TabLeader2.Hyphenated:
			empty = BookmarkStart.b("", 11);
			break;
		case TabLeader2.Single:
			empty = BookmarkStart.b("", 11);
			break;
		}
		return empty;
	}

	/// <summary>
	/// Scans the children in order and returns the Y of the first text range, text fragment, inline
	/// picture or inline text-box table. The first Paragraph child ends the scan by recursing, so
	/// later siblings are never looked at. With no match, the item's own Y is returned.
	/// </summary>
	private float MeasureItemTop(LayoutItem item)
	{
		int i = 0;
		while (true)
		{
			if (i < item.itl().Count)
			{
				LayoutItem child = item.itl().iue(i);
				if (child.itk() is TextRange)
				{
					return child.itg().Y;
				}
				if (child.itk() is TextFragment)
				{
					return child.itg().Y;
				}
				if (child.itk() is DocPicture && (child.itk() as DocPicture).TextWrappingStyle == WelriTec.Documents.TextWrappingStyle.Inline)
				{
					return child.itg().Y;
				}
				if (child.itk() is Table && (child.itk() as Table).IsTextBox && (child.itk() as Table).TextBoxFormat.TextWrappingStyle == WelriTec.Documents.TextWrappingStyle.Inline)
				{
					return child.itg().Y;
				}
				if (child.itk() is Paragraph)
				{
					return MeasureItemTop(child);
				}
				i++;
				continue;
			}
			return item.itg().Y;
		}
	}

	/// <summary>
	/// A null paragraph counts as not empty; both an empty item list and empty text are required.
	/// </summary>
	internal bool IsEmptyParagraph(Paragraph paragraph)
	{
		if (paragraph != null && paragraph.Items.Count == 0 && paragraph.Text == "")
		{
			return true;
		}
		return false;
	}

	/// <summary>
	/// Draws one laid-out text run, then its border and hyperlink. If the item is narrower than
	/// isl() it returns early and draws none of them.
	/// </summary>
	internal void RenderTextRange(TextRange range, LayoutItem item, string text)
	{
		CurrentRange = range;
		TextDirection cellDirection = TextDirection.TopToBottom;
		VerticalAlignment cellAlignment = VerticalAlignment.Top;
		HorizontalAlignment paragraphAlignment = HorizontalAlignment.Left;
		bool inCell = false;
		RectangleF cellBounds = default(RectangleF);
		TextDirection sectionDirection = TextDirection.TopToBottom;
		bool hasSection = false;
		DrawContext context = new DrawContext();
		// A fragment always supplies erq; a plain range supplies it only when its CellRunList
		// reports euy().
		if (item.itk() is TextFragment)
		{
			context.erq = (item.itk() as TextFragment).mkv();
		}
		else if (((item.itk() as TextRange).hj as CellRunList).euy())
		{
			context.erq = ((item.itk() as TextRange).hj as CellRunList).eux();
		}
		Paragraph paragraph = range.Owner as Paragraph;
		if (paragraph != null && paragraph.Owner is TableCell)
		{
			TableCell cell = paragraph.Owner as TableCell;
			cellDirection = cell.CellFormat.TextDirection;
			cellBounds = cell.Bounds;
			cellAlignment = cell.CellFormat.VerticalAlignment;
			paragraphAlignment = paragraph.Format.HorizontalAlignment;
			inCell = true;
			context.ero = GetCellPaddings(cell);
		}
		Section section = range.aom();
		if (section != null)
		{
			sectionDirection = section.TextDirection;
			hasSection = true;
		}
		// Section direction is applied first so that a cell direction, set next, overrides it. The
		// two mappings differ: RightToLeft gives Vertical here but VerticalRotated in a cell, and
		// RightToLeftRotated is swapped the same way.
		if (hasSection)
		{
			switch (sectionDirection)
			{
			case TextDirection.TopToBottom:
				context.erh = RenderMode.Horizontal;
				break;
			case TextDirection.RightToLeft:
				context.erh = RenderMode.Vertical;
				break;
			case TextDirection.LeftToRight:
				context.erh = RenderMode.BottomToTop;
				break;
			case TextDirection.TopToBottomRotated:
				context.erh = RenderMode.HorizontalRotated;
				break;
			case TextDirection.RightToLeftRotated:
				context.erh = RenderMode.VerticalRotated;
				break;
			}
		}
		if (inCell)
		{
			switch (cellDirection)
			{
			case TextDirection.TopToBottom:
				context.erh = RenderMode.Horizontal;
				context.eri = cellBounds;
				context.erk = paragraphAlignment;
				context.erj = cellAlignment;
				break;
			case TextDirection.RightToLeft:
				context.erh = RenderMode.VerticalRotated;
				context.eri = cellBounds;
				context.erk = paragraphAlignment;
				context.erj = cellAlignment;
				break;
			case TextDirection.LeftToRight:
				context.erh = RenderMode.BottomToTop;
				context.eri = cellBounds;
				context.erk = paragraphAlignment;
				context.erj = cellAlignment;
				break;
			case TextDirection.TopToBottomRotated:
				context.erh = RenderMode.HorizontalRotated;
				context.eri = cellBounds;
				context.erk = paragraphAlignment;
				context.erj = cellAlignment;
				break;
			case TextDirection.RightToLeftRotated:
				context.erh = RenderMode.Vertical;
				context.eri = cellBounds;
				context.erk = paragraphAlignment;
				context.erj = cellAlignment;
				break;
			}
		}
		// A bidi paragraph outside a cell overrides both with RightToLeft over the item's
		// rectangle. Page setup is attached only when the paragraph sits in a section body.
		if (paragraph != null && !paragraph.IsInCell)
		{
			bool isBidi = paragraph.Format.IsBidi;
			if (isBidi)
			{
				context.erh = RenderMode.RightToLeft;
				context.eri = item.itg();
				if (paragraph.Owner is Body && paragraph.Owner.Owner is Section)
				{
					Section ownerSection = paragraph.Owner.Owner as Section;
					context.erl = ownerSection.PageSetup;
				}
			}
		}
		float left = item.itg().Left;
		float top = item.itg().Top;
		float height = item.itg().Height;
		FrameLayoutContext frameContext = range.hj as FrameLayoutContext;
		float frameOffset = 0f;
		if (frameContext != null)
		{
			// Decorations are rendered from the text first because the range's Text is replaced
			// right after.
			RenderTextDecorations(range, item, ref text);
			range.Text = BookmarkStart.b("", 5);
			if (frameContext.kt().Equals(VerticalOrigin.Margin))
			{
				frameOffset = (float)frameContext.ks();
			}
		}
		WelriTec.Formatting.CharacterFormat characterFormat = range.CharacterFormat;
		((CharacterFormatWrapper)characterFormat).__n5feceb66ffc86f38d952786c();
		RectangleF bounds = item.itg();
		StringFormat stringFormat = null;
		Font font = null;
		FontHandle fontHandle = null;
		// The PS path yields only a font handle and leaves stringFormat null. The other path
		// yields a Font and a StringFormat. Both paths may adjust bounds by ref.
		if (UsePsCoversion())
		{
			fontHandle = MeasureRangeBounds(range, ref bounds);
		}
		else
		{
			font = LoadFontForRange(range, ref bounds);
			stringFormat = CreateStringFormat(range.CharacterFormat);
		}
		SizeF sizeF = MeasureTextSize(range, text);
		// Top is taken from the bounds as adjusted by the font step rather than from the item's
		// original top.
		top = bounds.Y;
		RectangleF textBounds = new RectangleF(left, top, sizeF.Width + item.itb() + frameOffset, height);
		WelriTec.Formatting.ParagraphFormat paragraphFormat = null;
		if (range.OwnerParagraph != null)
		{
			paragraphFormat = range.OwnerParagraph.Format;
		}
		if (item.isl() > 0f)
		{
			if (item.itg().Width < item.isl())
			{
				return;
			}
			text = WrapTextLine(range, item, ref textBounds);
		}
		// Each counted spacing character widens the run by 95% of defaultText's width; for a width
		// of 10 and a count of 3 that adds 28.5. The change reaches textBounds only if it is
		// rebuilt below.
		int spacingCount = CountSpacingChars(range, ref text, true);
		if (spacingCount > 0)
		{
			float spaceWidth;
			if (UsePsCoversion())
			{
				spaceWidth = MeasureText(defaultText, fontHandle, stringFormat).Width * 0.95f;
			}
			else
			{
				spaceWidth = MeasureTextWithFont(defaultText, font, stringFormat).Width * 0.95f;
			}
			sizeF.Width += spaceWidth * spacingCount;
		}
		bool justified = item.itc() == ContextKind.Distribute || item.itc() == ContextKind.Justify;
		if (range.IsAddForEmptyPara)
		{
			text = string.Empty;
		}
		// Justified or distributed runs, and bookmarked-empty text, skip DrawText. Only the
		// justified ones are drawn, through DrawTextRun, so bookmarked-empty text in another
		// alignment draws nothing.
		if ((justified && !item.isz()) || item.itc() == ContextKind.Distribute || IsBookmarkedEmpty(text))
		{
			if (justified)
			{
				DrawTextRun(text, characterFormat, paragraphFormat, textBounds, item, context);
			}
		}
		else
		{
			// Outside a frame, isz() narrows the box to the measured width, which includes the
			// spacing added above.
			if (item.isz() && frameContext == null)
			{
				textBounds = new RectangleF(left, top, sizeF.Width, height);
			}
			DrawText(text, characterFormat, paragraphFormat, textBounds, item.itg().Width, context);
		}
		DrawBorders(range, item);
		if (item.irs() != null)
		{
			WelriTec.Hyperlink hyperlink = new WelriTec.Hyperlink(item.irs());
			CollectHyperlink(hyperlink, item.itg());
		}
	}

	/// <summary>
	/// Top and bottom edges are always drawn. A side edge is left out when the neighbouring sibling
	/// run also has a visible border and ist() or ish() is false for that side. Adjacent bordered
	/// runs thus read as one box.
	/// </summary>
	private void DrawBorders(TextRange range, LayoutItem item)
	{
		WelriTec.Formatting.Border border = range.CharacterFormat.Border;
		if (border.BorderType == WelriTec.Documents.BorderStyle.None || border.BorderType == WelriTec.Documents.BorderStyle.Cleared)
		{
			return;
		}
		RectangleF bounds = item.itg();
		// A zero-width item draws no border at all.
		if (bounds.Width == 0f)
		{
			return;
		}
		TextRange previousRange = range.PreviousSibling as TextRange;
		TextRange nextRange = range.NextSibling as TextRange;
		bool joinedToPrevious = false;
		bool joinedToNext = false;
		if (previousRange != null && previousRange.CharacterFormat.Border.BorderType != WelriTec.Documents.BorderStyle.None && previousRange.CharacterFormat.Border.BorderType != WelriTec.Documents.BorderStyle.Cleared && !item.ist())
		{
			joinedToPrevious = true;
		}
		if (nextRange != null && nextRange.CharacterFormat.Border.BorderType != WelriTec.Documents.BorderStyle.None && nextRange.CharacterFormat.Border.BorderType != WelriTec.Documents.BorderStyle.Cleared && !item.ish())
		{
			joinedToNext = true;
		}
		if (!joinedToPrevious)
		{
			DrawBorderLine(border, new PointF(bounds.X, bounds.Y), new PointF(bounds.X, bounds.Bottom));
		}
		if (!joinedToNext)
		{
			DrawBorderLine(border, new PointF(bounds.Right, bounds.Y), new PointF(bounds.Right, bounds.Bottom));
		}
		DrawBorderLine(border, new PointF(bounds.X, bounds.Y), new PointF(bounds.Right, bounds.Y));
		DrawBorderLine(border, new PointF(bounds.X, bounds.Bottom), new PointF(bounds.Right, bounds.Bottom));
	}

	/// <summary>
	/// Builds a temporary range carrying the marker's character format, imported first and then
	/// given its base format. Attaching the range to the owner paragraph gives it the same context
	/// as a real run.
	/// </summary>
	internal void RenderFootnote(WelriTec.Fields.Footnote footnote, LayoutItem item, string text)
	{
		TextRange textRange = new TextRange(footnote.Document);
		textRange.CharacterFormat.ImportContainer(footnote.MarkerCharacterFormat);
		textRange.CharacterFormat.ApplyBase(footnote.MarkerCharacterFormat.BaseFormat);
		textRange.aok(footnote.OwnerParagraph);
		float left = item.itg().Left;
		float top = item.itg().Top;
		float height = item.itg().Height;
		WelriTec.Formatting.CharacterFormat characterFormat = textRange.CharacterFormat;
		((CharacterFormatWrapper)characterFormat).__n5feceb66ffc86f38d952786c();
		RectangleF bounds = item.itg();
		// The Font and StringFormat returned here are not kept; only the by-ref bounds adjustment
		// feeds the top used below.
		if (!UsePsCoversion())
		{
			LoadFontForRange(textRange, ref bounds);
			CreateStringFormat(textRange.CharacterFormat);
		}
		else
		{
			MeasureRangeBounds(textRange, ref bounds);
		}
		SizeF sizeF = MeasureTextSize(textRange, text);
		top = bounds.Y;
		RectangleF markerBounds = new RectangleF(left, top, sizeF.Width + item.itb(), height);
		DrawContext context = new DrawContext();
		// Markers are always drawn horizontally, with no cell or bidi handling.
		context.erh = RenderMode.Horizontal;
		DrawText(text, characterFormat, footnote.OwnerParagraph.Format, markerBounds, item.itg().Width, context);
	}

	/// <summary>
	/// The cell's own paddings win unless it shares the table's. Otherwise the first non-empty
	/// value of row then table is used, falling back to a new Paddings.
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
}
