/*
 * Draws document content: text ranges, fill strings, symbols, hyperlinks, fields, merge fields and
 * pictures. Each routine picks one of two measuring and drawing paths from UsePsCoversion():
 * MeasureText with a FontHandle, or MeasureTextWithFont and elw() with a System.Drawing Font. Fill
 * strings are built by measuring one repeated unit and adding copies until the item width from
 * itg() is reached. RenderHyperlink and RenderMergeField set CurrentRange before they draw.
 */
using WelriTec;
using WelriTec.Documents;
using WelriTec.Fields;
using WelriTec.Formatting;
using System;
using System.Drawing;

internal partial class FontResolver : PageLayouter, IDisposable
{
	/// <summary>
	/// Adds up the width of each character until the total reaches item.isl(), then returns the
	/// text from that character onward. Example: characters 5 wide and isl() of 12 give totals 5,
	/// 10, 15, so the break is at index 2. If the total never reaches isl(), breakIndex stays 0 and
	/// the whole text is returned. On empty text the result stays null.
	/// </summary>
	private string WrapTextLine(TextRange range, LayoutItem item, ref RectangleF bounds)
	{
		char[] chars = range.Text.ToCharArray();
		float width = 0f;
		int breakIndex = 0;
		string text = null;
		for (int i = 0; i < range.Text.Length; i++)
		{
			// Each character is measured alone, so the total is a sum of single-character widths.
			SizeF sizeF = (UsePsCoversion() ? MeasureText(chars[i].ToString(), MeasureRange(range), null) : MeasureTextWithFont(chars[i].ToString(), CreateFontForRange(range), CreateStringFormat(range.CharacterFormat)));
			width += sizeF.Width;
			if (width >= item.isl())
			{
				breakIndex = i;
				break;
			}
		}
		for (int j = breakIndex; j < range.Text.Length; j++)
		{
			text += chars[j];
		}
		// The output bounds are the item rectangle moved right by isl() and narrowed by the same
		// amount. For example, X 50 and width 200 with isl() of 12 become X 62 and width 188.
		bounds = new RectangleF(item.itg().X + item.isl(), item.itg().Y, item.itg().Width - item.isl(), item.itg().Height);
		return text;
	}

	/// <summary>
	/// Works out a fill string for the range and returns it through text.
	/// </summary>
	private void RenderTextDecorations(TextRange range, LayoutItem item, ref string text)
	{
		FrameLayoutContext frameLayoutContext = range.hj as FrameLayoutContext;
		text = string.Empty;
		StringFormat stringFormat = CreateStringFormat(range.CharacterFormat);
		// Hyperlink ranges whose paragraph has a style are measured with that style's format
		// instead of their own.
		if (IsHyperlinkRange(range) && range.OwnerParagraph.ParaStyle != null)
		{
			stringFormat = CreateStringFormat(range.OwnerParagraph.ParaStyle.CharacterFormat);
		}
		if (range.CharacterFormat != null)
		{
			if (range.CharacterFormat.Font.Underline)
			{
				// Underline and strikeout both build the same segment.
				AppendStyledSegment(range, item, stringFormat, ref text);
			}
			else if (range.CharacterFormat.Font.Strikeout)
			{
				AppendStyledSegment(range, item, stringFormat, ref text);
			}
		}
		// A matching leader case calls a builder that resets text, which replaces any underline or
		// strikeout segment. For other leader values, the earlier result is kept.
		switch (frameLayoutContext.kt())
		{
		case TabLeader2.Dotted:
			BuildLeftAlignedText(range, item, stringFormat, ref text);
			break;
		case TabLeader2.Hyphenated:
			BuildRightAlignedText(range, item, stringFormat, ref text);
			break;
		case TabLeader2.Single:
			BuildCenteredText(range, item, stringFormat, ref text);
			break;
		}
	}

	/// <summary>
	/// Measures one unit, then adds one copy for every step while the running width stays within
	/// the item width. Example: a unit 4 wide and an item 10 wide give widths 4 and 8 (two copies),
	/// and stop at 12. If the item is narrower than one unit, the result is empty.
	/// </summary>
	private void BuildLeftAlignedText(TextRange range, LayoutItem item, StringFormat format, ref string text)
	{
		text = string.Empty;
		float width = 0f;
		float step;
		if (UsePsCoversion())
		{
			SizeF sizeF = MeasureText(BookmarkStart.b("", 12), MeasureRange(range), format);
			step = sizeF.Width;
		}
		else
		{
			SizeF sizeF = MeasureTextWithFont(BookmarkStart.b("", 12), CreateFontForRange(range), format);
			step = sizeF.Width;
		}
		for (width = step; width <= item.itg().Width; width += step)
		{
			text += BookmarkStart.b("", 12);
		}
	}

	/// <summary>
	/// Follows the same step loop as BuildLeftAlignedText, with the unit from argument 2.
	/// </summary>
	private void BuildCenteredText(TextRange range, LayoutItem item, StringFormat format, ref string text)
	{
		text = string.Empty;
		float width = 0f;
		float step;
		if (UsePsCoversion())
		{
			SizeF sizeF = MeasureText(BookmarkStart.b("", 2), MeasureRange(range), format);
			step = sizeF.Width;
		}
		else
		{
			SizeF sizeF = MeasureTextWithFont(BookmarkStart.b("", 2), CreateFontForRange(range), format);
			step = sizeF.Width;
		}
		for (width = step; width <= item.itg().Width; width += step)
		{
			text += BookmarkStart.b("", 2);
		}
	}

	/// <summary>
	/// Follows the same step loop, with the unit from argument 14.
	/// </summary>
	private void BuildRightAlignedText(TextRange range, LayoutItem item, StringFormat format, ref string text)
	{
		text = string.Empty;
		float width = 0f;
		float step;
		if (UsePsCoversion())
		{
			SizeF sizeF = MeasureText(BookmarkStart.b("", 14), MeasureRange(range), format);
			step = sizeF.Width;
		}
		else
		{
			SizeF sizeF = MeasureTextWithFont(BookmarkStart.b("", 14), CreateFontForRange(range), format);
			step = sizeF.Width;
		}
		for (width = step; width <= item.itg().Width; width += step)
		{
			text += BookmarkStart.b("", 14);
		}
	}

	/// <summary>
	/// Measures the current text before each new copy is added, and stops only when that width is
	/// over the item width. The result is therefore one unit wider than the item. Example: a unit 4
	/// wide and an item 10 wide: measuring 0, 4 and 8 each adds a copy, and 12 stops the loop with
	/// three units.
	/// </summary>
	private void AppendStyledSegment(TextRange range, LayoutItem item, StringFormat format, ref string text)
	{
		text = string.Empty;
		RectangleF bounds = item.itg();
		bool usePs = UsePsCoversion();
		while (true)
		{
			// bounds is passed by ref to the format-based measuring calls on every pass.
			SizeF sizeF = (usePs ? MeasureText(text, MeasureRangeFormat(range, range.CharacterFormat, ref bounds), format) : MeasureTextWithFont(text, LoadFontForRangeFormat(range, range.CharacterFormat, ref bounds), format));
			if (sizeF.Width > item.itg().Width)
			{
				break;
			}
			text += BookmarkStart.b("", 5);
		}
	}

	internal void RenderSymbol(Symbol symbol, LayoutItem item)
	{
		// CharacterCode is a Unicode code point, so values above the BMP become a surrogate pair.
		string text = char.ConvertFromUtf32(symbol.CharacterCode);
		CharacterFormat characterFormat = symbol.CharacterFormat;
		// A separate format is built only when the symbol carries its own font name and that name
		// differs from the format's font. It copies the original format, then sets the size and
		// the symbol's font name.
		if (!symbol.CharacterFormat.HasValue(0) && symbol.FontName != string.Empty && symbol.FontName != symbol.CharacterFormat.FontName)
		{
			characterFormat = new CharacterFormat(symbol.Document);
			characterFormat.ImportContainer(symbol.CharacterFormat);
			characterFormat.jcs(symbol.CharacterFormat);
			characterFormat.ApplyBase(symbol.hg().BreakCharacterFormat.BaseFormat);
			characterFormat.FontSize = symbol.CharacterFormat.FontSize;
			characterFormat.FontName = symbol.FontName;
		}
		if (UsePsCoversion())
		{
			Color color = ResolveTextColor(characterFormat);
			FontHandle font = MeasureFormat(characterFormat);
			SizeF sizeF = MeasureText(text, MeasureFormat(symbol.CharacterFormat), null);
			SizeF sizeF2 = MeasureText(text, font, null);
			// The glyph is moved down by the height difference between the original font and the
			// symbol font. Example: heights of 20 and 16 give an offset of 4. Without a separate
			// format both sizes match and the offset is 0.
			float offset = Math.Abs(sizeF2.Height - sizeF.Height);
			RectangleF rectangleF = new RectangleF(new PointF(item.itg().X, item.itg().Y + offset), new SizeF(sizeF2.Width, sizeF2.Height));
			PointF point = new PointF(rectangleF.X, rectangleF.Y);
			elf().hfb(text, font, color, point, rectangleF.Size, null, null);
		}
		else
		{
			Font font = CreateFont(characterFormat);
			SizeF sizeF = elw().MeasureString(text, CreateFont(symbol.CharacterFormat));
			SizeF sizeF2 = elw().MeasureString(text, font);
			float offset = Math.Abs(sizeF2.Height - sizeF.Height);
			RectangleF rectangleF = new RectangleF(new PointF(item.itg().X, item.itg().Y + offset), new SizeF(sizeF2.Width, sizeF2.Height));
			Color color = ResolveTextColor(characterFormat);
			elw().DrawString(text, font, CreateBrush(color), rectangleF, null);
		}
	}

	internal void RenderHyperlink(Hyperlink hyperlink, LayoutItem item)
	{
		// CurrentRange is cleared so the drawing below is not tied to an earlier range.
		CurrentRange = null;
		if (hyperlink.PictureToDisplay is DocPicture)
		{
			// Pictures with zero width or height are not drawn, but they are still collected
			// below.
			if (item.itg().Width > 0f && item.itg().Height > 0f)
			{
				RenderPicture(hyperlink.PictureToDisplay as DocPicture, item, true);
			}
		}
		else
		{
			string text = hyperlink.Field.Text;
			CharacterFormat characterFormat = hyperlink.Field.CharacterFormat;
			ParagraphFormat paragraphFormat = hyperlink.Field.hg().Format;
			// The bookmark name prefix is compared case-insensitively. Otherwise, if a FieldMark
			// is followed by a TextRange, that range's format styles the result text.
			if (hyperlink.Type == HyperlinkType.Bookmark && hyperlink.BookmarkName.ToLower().StartsWith(BookmarkStart.b("", 18).ToLower()))
			{
				characterFormat = hyperlink.Field.OwnerParagraph.ParaStyle.CharacterFormat;
			}
			else if (hyperlink.Field.NextSibling is FieldMark && hyperlink.Field.NextSibling.NextSibling is TextRange)
			{
				characterFormat = (hyperlink.Field.NextSibling.NextSibling as TextRange).CharacterFormat;
			}
			DrawContext options = new DrawContext();
			options.erh = RenderMode.Normal;
			DrawText(text, characterFormat, paragraphFormat, item.itg(), item.itg().Width, options);
		}
		// Runs for both branches, so the hyperlink area is recorded even when nothing was drawn.
		CollectHyperlink(hyperlink, item.itg());
	}

	internal void RenderField(Field field, LayoutItem item)
	{
		string text = field.pl();
		// Split(' ') keeps empty tokens, so "A  B" gives an empty second token.
		string[] parts = text.Trim().Split(' ');
		string argument = (parts.Length > 1) ? parts[1] : string.Empty;
		// The check looks at the whole trimmed field text, not just the argument.
		bool hasBookmark = text.Trim().Contains(BookmarkStart.b("", 19));
		if (!argument.ToLower().StartsWith(BookmarkStart.b("", 19)))
		{
			Paragraph owner = field.OwnerParagraph;
			// Inside an inline content control, the paragraph formatting comes from that control's
			// owner paragraph.
			if (field.Owner is SDTInlineContent)
			{
				owner = (field.Owner as SDTInlineContent).OwnerParagraph;
			}
			DrawContext options = new DrawContext();
			options.erh = RenderMode.Normal;
			DrawText(item.ite(), field.CharacterFormat, owner.Format, item.itg(), item.itg().Width, options);
		}
		if (hasBookmark)
		{
			CollectFieldBookmarks(field, item);
		}
	}

	/// <summary>
	/// Composes the merge text. It draws the text items one by one only when there are at least
	/// two, the first two items have different format instances, and the items plus TextBefore and
	/// TextAfter spell the composed text.
	/// </summary>
	internal void RenderMergeField(MergeField mergeField, LayoutItem item)
	{
		string text = string.Empty;
		if (mergeField.IsToTextOfMergeFieldEvent && mergeField.ConvertedToText && !string.IsNullOrEmpty(mergeField.Text))
		{
			text = string.Concat(mergeField.TextBefore, mergeField.Text, mergeField.TextAfter);
		}
		else
		{
			// Value is used only when it is non-empty and the item from itk() is not a
			// TextFragment.
			string value = (mergeField.Value != string.Empty && !(item.itk() is TextFragment)) ? mergeField.Value : mergeField.Text;
			text = string.Concat(mergeField.TextBefore, value, mergeField.TextAfter);
			text = mergeField.ank(text);
		}
		CharacterFormat characterFormat = mergeField.CharacterFormat;
		ParagraphFormat format = mergeField.OwnerParagraph.Format;
		CurrentRange = mergeField;
		RectangleF rect = item.itg();
		string itemsText = null;
		int count = mergeField.TextItems.Count;
		for (int i = 0; i < count; i++)
		{
			if (i == 0)
			{
				itemsText += mergeField.TextBefore;
			}
			itemsText += (mergeField.TextItems[i] as TextRange).Text;
			if (i == count - 1)
			{
				itemsText += mergeField.TextAfter;
			}
		}
		if (mergeField.TextItems.Count <= 1 || object.ReferenceEquals((mergeField.TextItems[0] as TextRange).CharacterFormat, (mergeField.TextItems[1] as TextRange).CharacterFormat) || itemsText != text)
		{
			RenderTextRange(mergeField, item, text);
			return;
		}
		int itemCount = mergeField.TextItems.Count;
		for (int j = 0; j < itemCount; j++)
		{
			// Drawing stops once the remaining rectangle has no width or height left.
			if (rect.Width <= 0f || rect.Height <= 0f)
			{
				return;
			}
			CurrentRange = mergeField.TextItems[j] as TextRange;
			string segment = (mergeField.Value != string.Empty && !(item.itk() is TextFragment)) ? mergeField.Value : CurrentRange.Text;
			characterFormat = CurrentRange.CharacterFormat;
			if (j == 0)
			{
				segment = string.Concat(mergeField.TextBefore, segment);
			}
			if (j == itemCount - 1)
			{
				segment += mergeField.TextAfter;
			}
			SizeF sizeF = (UsePsCoversion() ? MeasureText(segment, MeasureFormat(CurrentRange.CharacterFormat), CreateStringFormat(CurrentRange.CharacterFormat)) : MeasureTextWithFont(segment, CurrentRange.CharacterFormat.Font, CreateStringFormat(CurrentRange.CharacterFormat)));
			DrawContext options = new DrawContext();
			options.erh = RenderMode.Normal;
			DrawText(segment, characterFormat, format, rect, item.itg().Width, options);
			// The rectangle moves past each drawn segment. Example: X 100 and width 50 with a
			// segment 20 wide become X 120 and width 30.
			rect.X += sizeF.Width;
			rect.Width -= sizeF.Width;
		}
	}

	internal void RenderPicture(DocPicture picture, LayoutItem item, bool isPreviewContained)
	{
		// Null pictures and pictures in front of or behind text are skipped. All others go to eli.
		if (picture != null && picture.TextWrappingStyleEx != TextWrappingStyle.InFrontOfText && picture.TextWrappingStyleEx != TextWrappingStyle.Behind)
		{
			eli(picture, item, isPreviewContained);
		}
	}

	/// <summary>
	/// Returns the shape's own width and height converted to float, with no other adjustment.
	/// </summary>
	internal SizeF MeasureShape(ShapeObject shape)
	{
		float width = (float)shape.Width;
		float height = (float)shape.Height;
		return new SizeF(width, height);
	}
}
