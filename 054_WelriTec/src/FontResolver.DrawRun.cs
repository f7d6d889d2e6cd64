using WelriTec;
using WelriTec.Documents;
using WelriTec.Fields;
using WelriTec.Formatting;
using WelriTec.Interface;
using System;
using System.Drawing;

internal partial class FontResolver : DocumentPaginator, IDisposable
{
	#region Public Methods

	/// <summary>
	/// Draws footnote.
	/// </summary>
	/// <param name="footnote">Footnote.</param>
	/// <param name="footnotePainter">Layout node of the footnote.</param>
	/// <param name="formatString">Marker text.</param>
	internal void DrawFootnote(Footnote footnote, LayoutBlock footnotePainter, string formatString)
	{
		TextRange footnoteMarkerTextRange = new TextRange(footnote.Document);
		footnoteMarkerTextRange.CharacterFormat.ImportContainer(footnote.MarkerCharacterFormat);
		footnoteMarkerTextRange.CharacterFormat.ApplyBase(footnote.MarkerCharacterFormat.BaseFormat);
		footnoteMarkerTextRange.SetOwner(footnote.OwnerParagraph);

		float left = footnotePainter.Bounds().Left;
		float height = footnotePainter.Bounds().Height;

		CharacterFormat fontInfo = footnoteMarkerTextRange.CharacterFormat;
		_ = ((IContentProvider)fontInfo).Format;

		RectangleF clientBounds = footnotePainter.Bounds();

		if (GetUsePsConversion())
			GetTextRangeFont(footnoteMarkerTextRange, ref clientBounds);
		else
		{
			GetTextRangeFont(footnoteMarkerTextRange, ref clientBounds).GetFont();
			CreateStringFormat(footnoteMarkerTextRange.CharacterFormat);
		}

		SizeF sizeOfStr = MeasureText(footnoteMarkerTextRange, formatString);
		float top = clientBounds.Y;

		RectangleF markerBounds = new RectangleF(left, top,
			sizeOfStr.Width + footnotePainter.LineSpacing, height);
		RenderState renderState = new RenderState();
		renderState.WrapSide = WelriTec.Rendering.DrawingTextDirection.Horizontal;
		DrawText(formatString, fontInfo, footnote.OwnerParagraph.Format,
			markerBounds, footnotePainter.Bounds().Width, renderState);
	}

	/// <summary>
	/// Gets paddings of specified cell.
	/// </summary>
	/// <param name="cell">Cell.</param>
	/// <returns>Returns paddings of specified cell.</returns>
	private Paddings GetCellPaddings(TableCell cell)
	{
		if (cell.CellFormat.SamePaddingsAsTable)
			if (cell.OwnerRow.RowFormat.Paddings.IsEmpty)
				if (!cell.OwnerRow.OwnerTable.TableFormat.Paddings.IsEmpty)
					return cell.OwnerRow.OwnerTable.TableFormat.Paddings;
				else
					return new Paddings();
			else
				return cell.OwnerRow.RowFormat.Paddings;
		else
			return cell.CellFormat.Paddings;
	}

	/// <summary>
	/// Gets text of text range that lies after the start offset of the layout node.
	/// </summary>
	/// <param name="textRange">Text range.</param>
	/// <param name="textPainter">Layout node.</param>
	/// <param name="clientPos">Client position of text.</param>
	/// <returns>Returns remaining text of text range.</returns>
	private string WrapText(TextRange textRange, LayoutBlock textPainter, ref RectangleF clientPos)
	{
		char[] array = textRange.Text.ToCharArray();
		float width = 0;
		int startPos = 0;
		string newStr = null;

		for (int i = 0; i < textRange.Text.Length; i++)
		{
			SizeF sizeF;

			if (GetUsePsConversion())
				sizeF = MeasureText(array[i].ToString(), GetResolvedFont(textRange), null);
			else
				sizeF = MeasureFormattedText(array[i].ToString(), GetFont(textRange),
					CreateStringFormat(textRange.CharacterFormat));

			width += sizeF.Width;

			if (width >= textPainter.Leading())
			{
				startPos = i;
				break;
			}
		}

		for (int i = startPos; i < textRange.Text.Length; i++)
			newStr = newStr + array[i];

		clientPos = new RectangleF()
		{
			X = textPainter.Bounds().X + textPainter.Leading(),
			Y = textPainter.Bounds().Y,
			Width = textPainter.Bounds().Width - textPainter.Leading(),
			Height = textPainter.Bounds().Height
		};

		return newStr;
	}

	/// <summary>
	/// Builds the text of a text range filled by the tab leader.
	/// </summary>
	/// <param name="textRange">Text range.</param>
	/// <param name="textPainter">Layout node.</param>
	/// <param name="newStr">A new string.</param>
	private void DrawRun(TextRange textRange, LayoutBlock textPainter, ref string newStr)
	{
		TabStopLayout tabStop = textRange.LayoutInfo as TabStopLayout;
		newStr = string.Empty;
		StringFormat format = CreateStringFormat(textRange.CharacterFormat);

		if (IsWithinHyperlink(textRange))
		{
			if (textRange.OwnerParagraph.ParaStyle != null)
				format = CreateStringFormat(textRange.OwnerParagraph.ParaStyle.CharacterFormat);
		}

		if (textRange.CharacterFormat != null &&
			(textRange.CharacterFormat.Font.Underline || textRange.CharacterFormat.Font.Strikeout))
			WrapRunWords(textRange, textPainter, format, ref newStr);

		switch (tabStop.CurrentLeader)
		{
			case WelriTec.Documents.TabLeader.Dotted:
				WrapRunText(textRange, textPainter, format, ref newStr);
				break;
			case WelriTec.Documents.TabLeader.Hyphenated:
				WrapRunBreaks(textRange, textPainter, format, ref newStr);
				break;
			case WelriTec.Documents.TabLeader.Single:
				WrapRunSpaces(textRange, textPainter, format, ref newStr);
				break;
		}
	}

	/// <summary>
	/// Repeats the leader symbol while it fits the client width.
	/// </summary>
	/// <param name="textRange">Text range.</param>
	/// <param name="textPainter">Layout node.</param>
	/// <param name="format">String format.</param>
	/// <param name="newStr">A new string.</param>
	private void WrapRunText(TextRange textRange, LayoutBlock textPainter, StringFormat format, ref string newStr)
	{
		newStr = string.Empty;
		float symbolWidth;

		if (GetUsePsConversion())
			symbolWidth = MeasureText(BookmarkStart.GetBookmarkId("", 11), GetResolvedFont(textRange), format).Width;
		else
			symbolWidth = MeasureFormattedText(BookmarkStart.GetBookmarkId("", 11), GetFont(textRange), format).Width;

		float widthText = symbolWidth;

		while (widthText <= textPainter.Bounds().Width)
		{
			newStr = newStr + BookmarkStart.GetBookmarkId("", 11);
			widthText += symbolWidth;
		}
	}

	/// <summary>
	/// Repeats the leader symbol while it fits the client width.
	/// </summary>
	/// <param name="textRange">Text range.</param>
	/// <param name="textPainter">Layout node.</param>
	/// <param name="format">String format.</param>
	/// <param name="newStr">A new string.</param>
	private void WrapRunSpaces(TextRange textRange, LayoutBlock textPainter, StringFormat format, ref string newStr)
	{
		newStr = string.Empty;
		float symbolWidth;

		if (GetUsePsConversion())
			symbolWidth = MeasureText(BookmarkStart.GetBookmarkId("", 17), GetResolvedFont(textRange), format).Width;
		else
			symbolWidth = MeasureFormattedText(BookmarkStart.GetBookmarkId("", 17), GetFont(textRange), format).Width;

		float widthText = symbolWidth;

		while (widthText <= textPainter.Bounds().Width)
		{
			newStr = newStr + BookmarkStart.GetBookmarkId("", 17);
			widthText += symbolWidth;
		}
	}

	/// <summary>
	/// Repeats the leader symbol while it fits the client width.
	/// </summary>
	/// <param name="textRange">Text range.</param>
	/// <param name="textPainter">Layout node.</param>
	/// <param name="format">String format.</param>
	/// <param name="newStr">A new string.</param>
	private void WrapRunBreaks(TextRange textRange, LayoutBlock textPainter, StringFormat format, ref string newStr)
	{
		newStr = string.Empty;
		float symbolWidth;

		if (GetUsePsConversion())
			symbolWidth = MeasureText(BookmarkStart.GetBookmarkId("", 18), GetResolvedFont(textRange), format).Width;
		else
			symbolWidth = MeasureFormattedText(BookmarkStart.GetBookmarkId("", 18), GetFont(textRange), format).Width;

		float widthText = symbolWidth;

		while (widthText <= textPainter.Bounds().Width)
		{
			newStr = newStr + BookmarkStart.GetBookmarkId("", 18);
			widthText += symbolWidth;
		}
	}

	/// <summary>
	/// Appends the fill symbol while the measured string fits the client width.
	/// </summary>
	/// <param name="textRange">Text range.</param>
	/// <param name="textPainter">Layout node.</param>
	/// <param name="format">String format.</param>
	/// <param name="newStr">A new string.</param>
	private void WrapRunWords(TextRange textRange, LayoutBlock textPainter, StringFormat format, ref string newStr)
	{
		newStr = string.Empty;
		RectangleF clientBounds = textPainter.Bounds();

		if (GetUsePsConversion())
		{
			while (MeasureText(newStr, GetTextRangeFont(textRange, textRange.CharacterFormat, ref clientBounds),
				format).Width <= textPainter.Bounds().Width)
				newStr = newStr + BookmarkStart.GetBookmarkId("", 5);
		}
		else
		{
			while (MeasureFormattedText(newStr, GetTextRangeFont(textRange, textRange.CharacterFormat, ref clientBounds).GetFont(),
				format).Width <= textPainter.Bounds().Width)
				newStr = newStr + BookmarkStart.GetBookmarkId("", 5);
		}
	}

	#endregion

	#region Other Methods

	/// <summary>
	/// Draws symbol.
	/// </summary>
	/// <param name="symbol">Symbol.</param>
	/// <param name="layoutNode">Layout node.</param>
	internal void DrawSymbol(Symbol symbol, LayoutBlock layoutNode)
	{
		string text = char.ConvertFromUtf32(symbol.CharacterCode);
		CharacterFormat format = symbol.CharacterFormat;

		if (!symbol.CharacterFormat.HasValue(0) && symbol.FontName != string.Empty &&
			symbol.FontName != symbol.CharacterFormat.FontName)
		{
			format = new CharacterFormat(symbol.Document);
			format.ImportContainer(symbol.CharacterFormat);
			format.CopyFrom(symbol.CharacterFormat);
			format.ApplyBase(symbol.OwnerParagraph.BreakCharacterFormat.BaseFormat);
			format.FontSize = symbol.CharacterFormat.FontSize;
			format.FontName = symbol.FontName;
		}

		if (GetUsePsConversion())
		{
			Color textColor = ResolveTextColor(format);
			ResolvedFont font = GetResolvedFont(format);
			SizeF baseSize = MeasureText(text, GetResolvedFont(symbol.CharacterFormat), null);
			SizeF symbolSize = MeasureText(text, font, null);
			float offset = Math.Abs(symbolSize.Height - baseSize.Height);
			RectangleF bounds = new RectangleF(
				new PointF(layoutNode.Bounds().X, layoutNode.Bounds().Y + offset),
				new SizeF(symbolSize.Width, symbolSize.Height));
			PointF location = new PointF(bounds.X, bounds.Y);
			GetPsRenderer().DrawString(text, font, textColor, location, bounds.Size,
				(TransformMatrix)null, (StringFormat)null);
			return;
		}

		Font gdiFont = GetFont(format);
		SizeF baseGdiSize = GetGraphics().MeasureString(text, GetFont(symbol.CharacterFormat));
		SizeF symbolGdiSize = GetGraphics().MeasureString(text, gdiFont);
		float gdiOffset = Math.Abs(symbolGdiSize.Height - baseGdiSize.Height);
		RectangleF gdiBounds = new RectangleF(
			new PointF(layoutNode.Bounds().X, layoutNode.Bounds().Y + gdiOffset),
			new SizeF(symbolGdiSize.Width, symbolGdiSize.Height));
		Color gdiColor = ResolveTextColor(format);
		GetGraphics().DrawString(text, gdiFont, CreateBrush(gdiColor), gdiBounds, null);
	}

	/// <summary>
	/// Draws hyperlink text or its picture and collects the hyperlink bounds.
	/// </summary>
	/// <param name="hyperlink">Hyperlink.</param>
	/// <param name="layoutNode">Layout node.</param>
	internal void DrawHyperlink(Hyperlink hyperlink, LayoutBlock layoutNode)
	{
		SelectedRange = null;

		if (hyperlink.PictureToDisplay is DocPicture)
		{
			if (layoutNode.Bounds().Width > 0f && layoutNode.Bounds().Height > 0f)
				RenderPicture2(hyperlink.PictureToDisplay as DocPicture, layoutNode, true);
		}
		else
		{
			string text = hyperlink.Field.Text;
			CharacterFormat format = hyperlink.Field.CharacterFormat;
			ParagraphFormat paragraphFormat = hyperlink.Field.OwnerParagraph.Format;

			if (hyperlink.Type == HyperlinkType.Bookmark &&
				hyperlink.BookmarkName.ToLower().StartsWith(BookmarkStart.GetBookmarkId("", 18).ToLower()))
				format = hyperlink.Field.OwnerParagraph.ParaStyle.CharacterFormat;
			else if (hyperlink.Field.NextSibling is FieldMark &&
				hyperlink.Field.NextSibling.NextSibling is TextRange)
				format = (hyperlink.Field.NextSibling.NextSibling as TextRange).CharacterFormat;

			RenderState renderState = new RenderState();
			renderState.WrapSide = WelriTec.Rendering.DrawingTextDirection.Horizontal;
			DrawText(text, format, paragraphFormat, layoutNode.Bounds(),
				layoutNode.Bounds().Width, renderState);
		}

		CollectHyperlink(hyperlink, layoutNode.Bounds());
	}

	/// <summary>
	/// Draws field result text and builds the table of contents when the field code asks for it.
	/// </summary>
	/// <param name="field">Field.</param>
	/// <param name="textPainter">Layout node.</param>
	internal void DrawField(Field field, LayoutBlock textPainter)
	{
		Paragraph owner;

		string fieldCode = field.Code;
		string fieldSwitch = fieldCode.Trim().Split(' ')[1];
		bool hasSwitch = fieldCode.Trim().Contains(BookmarkStart.GetBookmarkId("", 5));

		if (!fieldSwitch.ToLower().StartsWith(BookmarkStart.GetBookmarkId("", 5)))
		{
			if (!(field.Owner is SDTInlineContent))
				owner = field.OwnerParagraph;
			else
				owner = (field.Owner as SDTInlineContent).OwnerParagraph;

			RenderState renderState = new RenderState();
			renderState.WrapSide = WelriTec.Rendering.DrawingTextDirection.Horizontal;
			DrawText(textPainter.Label, field.CharacterFormat, owner.Format,
				textPainter.Bounds(), textPainter.Bounds().Width, renderState);
		}

		if (hasSwitch)
			BuildTocFromField(field, textPainter);
	}

	#endregion
}
