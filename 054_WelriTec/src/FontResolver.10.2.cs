/*
 * Draws single inline elements onto the output surface: footnote markers, symbols, hyperlinks,
 * fields, and repeated fill strings for tab runs. It also includes helpers that find a table
 * cell's paddings and split a text run at a width limit. Each drawing path picks one of two back
 * ends through UseFontHandles(). One measures and draws with FontHandle objects and the canvas;
 * the other uses GDI Font objects and Graphics. Fill strings are built into the ref text parameter
 * that DrawTextRange passes down. Every Append helper first resets that text, so the helper called
 * last decides the result.
 */
using System;
using System.Drawing;
using WelriTec;
using WelriTec.Documents;
using WelriTec.Fields;
using WelriTec.Formatting;

internal partial class FontResolver : DocumentLayouter, IDisposable {
    /// <summary>
    /// Builds a temporary TextRange with the marker's character format and owner paragraph, so that
    /// font resolution sees the same context as a real run in that paragraph. The marker is drawn
    /// at the item's left edge and full height. Only its top comes from the measured bounds.
    /// </summary>
    internal void DrawFootnoteMarker(Footnote footnote, LayoutItem item, string marker) {
        TextRange range = new TextRange(footnote.Document);
        range.CharacterFormat.ImportContainer(footnote.MarkerCharacterFormat);
        range.CharacterFormat.ApplyBase(footnote.MarkerCharacterFormat.BaseFormat);
        range.SetOwnerParagraph(footnote.OwnerParagraph);
        float left = item.Box().Left;
        float height = item.Box().Height;
        CharacterFormat format = range.CharacterFormat;
        ((FormatAdapter)format).EnsureDefaults();
        RectangleF bounds = item.Box();
        // Both branches take bounds by ref and may change it. Later steps read only its Y.
        if (UseFontHandles()) {
            MeasureRangeBounds(range, ref bounds);
        } else {
            ResolveRangeFont(range, ref bounds);
            GetStringFormat(range.CharacterFormat);
        }
        SizeF size = MeasureRunSize(range, marker);
        float top = bounds.Y;
        // Example: size.Width 6 and Scale() 1 give a box 7 wide starting at the item's Left.
        RectangleF markerBounds = new RectangleF(left, top, size.Width + item.Scale(), height);
        DrawText(marker, format, footnote.OwnerParagraph.Format, markerBounds, item.Box().Width, new DrawState { Mode = RenderMode2.Normal });
    }

    /// <summary>
    /// Cell paddings are used unless the cell is flagged to share the table's. In that case
    /// non-empty row paddings win over non-empty table paddings. If both are empty, a new empty
    /// Paddings is returned.
    /// </summary>
    private Paddings GetCellPaddings(TableCell cell) {
        if (!cell.CellFormat.SamePaddingsAsTable) {
            return cell.CellFormat.Paddings;
        }
        if (!cell.OwnerRow.RowFormat.Paddings.IsEmpty) {
            return cell.OwnerRow.RowFormat.Paddings;
        }
        if (!cell.OwnerRow.OwnerTable.TableFormat.Paddings.IsEmpty) {
            return cell.OwnerRow.OwnerTable.TableFormat.Paddings;
        }
        return new Paddings();
    }

    /// <summary>
    /// Adds up the width of each character, measured one at a time, until the running total reaches
    /// RightEdge(). The text from that character on is returned. Example: widths of 4 with an edge
    /// of 10 give totals 4, 8, 12, so the break comes at index 2. bounds is then set to the area
    /// right of the edge, starting at X plus RightEdge() and narrowed by the same amount.
    /// </summary>
    private string WrapTextRun(TextRange range, LayoutItem item, ref RectangleF bounds) {
        char[] chars = range.Text.ToCharArray();
        float width = 0f;
        int breakIndex = 0;
        string remainder = null;
        for (int i = 0; i < range.Text.Length; i++) {
            SizeF size = UseFontHandles()
                ? MeasureText(chars[i].ToString(), MeasureRange(range), null)
                : MeasureTextWithFont(chars[i].ToString(), GetRangeFont(range), GetStringFormat(range.CharacterFormat));
            width += size.Width;
            if (width >= item.RightEdge()) {
                breakIndex = i;
                break;
            }
        }
        for (int i = breakIndex; i < range.Text.Length; i++) {
            remainder = remainder + chars[i];
        }
        bounds = new RectangleF(item.Box().X + item.RightEdge(), item.Box().Y, item.Box().Width - item.RightEdge(), item.Box().Height);
        return remainder;
    }

    /// <summary>
    /// text starts empty. It can be filled first by the underline/strikeout helper and then
    /// replaced by a leader helper, because each helper resets text. Other Leader values keep what
    /// came before.
    /// </summary>
    private void DrawTextRange(TextRange range, LayoutItem item, ref string text) {
        TabLayout tab = range.LayoutInfo as TabLayout;
        text = string.Empty;
        StringFormat format = GetStringFormat(range.CharacterFormat);
        // The paragraph style's character format replaces the run's own string format only when
        // UsesStyleFormat holds and a style exists.
        if (UsesStyleFormat(range)) {
            format = range.OwnerParagraph.ParaStyle != null
                ? GetStringFormat(range.OwnerParagraph.ParaStyle.CharacterFormat)
                : format;
        }
        if (range.CharacterFormat != null && (range.CharacterFormat.Font.Underline || range.CharacterFormat.Font.Strikeout)) {
            AppendTextSegment(range, item, format, ref text);
        }
        switch (tab.Leader()) {
            case LineMode.Dotted:
                AppendLineSegment(range, item, format, ref text);
                break;
            case LineMode.Hyphenated:
                AppendWordSegment(range, item, format, ref text);
                break;
            case LineMode.Single:
                AppendCharSegment(range, item, format, ref text);
                break;
        }
    }

    /// <summary>
    /// Appends one fixed piece for each full piece width that fits in the box. Example: piece width
    /// 3 and box width 10 pass at 3, 6 and 9, then stop at 12, giving three copies.
    /// </summary>
    private void AppendLineSegment(TextRange range, LayoutItem item, StringFormat format, ref string text) {
        text = string.Empty;
        float segmentWidth = UseFontHandles()
            ? MeasureText(BookmarkStart.GetString("", 10), MeasureRange(range), format).Width
            : MeasureTextWithFont(BookmarkStart.GetString("", 10), GetRangeFont(range), format).Width;
        for (float width = segmentWidth; width <= item.Box().Width; width += segmentWidth) {
            text = text + BookmarkStart.GetString("", 10);
        }
    }

    /// <summary>
    /// Same fill rule as AppendLineSegment, with a different repeated piece.
    /// </summary>
    private void AppendCharSegment(TextRange range, LayoutItem item, StringFormat format, ref string text) {
        text = string.Empty;
        float segmentWidth = UseFontHandles()
            ? MeasureText(BookmarkStart.GetString("", 5), MeasureRange(range), format).Width
            : MeasureTextWithFont(BookmarkStart.GetString("", 5), GetRangeFont(range), format).Width;
        for (float width = segmentWidth; width <= item.Box().Width; width += segmentWidth) {
            text = text + BookmarkStart.GetString("", 5);
        }
    }

    /// <summary>
    /// Same fill rule again, with a third repeated piece.
    /// </summary>
    private void AppendWordSegment(TextRange range, LayoutItem item, StringFormat format, ref string text) {
        text = string.Empty;
        float segmentWidth = UseFontHandles()
            ? MeasureText(BookmarkStart.GetString("", 7), MeasureRange(range), format).Width
            : MeasureTextWithFont(BookmarkStart.GetString("", 7), GetRangeFont(range), format).Width;
        for (float width = segmentWidth; width <= item.Box().Width; width += segmentWidth) {
            text = text + BookmarkStart.GetString("", 7);
        }
    }

    /// <summary>
    /// Measures the current text before each append, starting from the empty string. The loop stops
    /// only once the text is wider than the box, so the result is the first length that goes past
    /// the box width.
    /// </summary>
    private void AppendTextSegment(TextRange range, LayoutItem item, StringFormat format, ref string text) {
        text = string.Empty;
        RectangleF bounds = item.Box();
        if (UseFontHandles()) {
            while (MeasureText(text, MeasureRangeWithFormat(range, range.CharacterFormat, ref bounds), format).Width <= item.Box().Width) {
                text = text + BookmarkStart.GetString("", 18);
            }
        } else {
            while (MeasureTextWithFont(text, ResolveFormatFont(range, range.CharacterFormat, ref bounds), format).Width <= item.Box().Width) {
                text = text + BookmarkStart.GetString("", 18);
            }
        }
    }

    /// <summary>
    /// The symbol's code point becomes a string, which can be a surrogate pair above the basic
    /// plane.
    /// </summary>
    internal void DrawSymbol(Symbol symbol, LayoutItem item) {
        string text = char.ConvertFromUtf32((int)symbol.CharacterCode);
        CharacterFormat format = symbol.CharacterFormat;
        // A separate format is built only when the symbol names its own font and that name differs
        // from the run's font. The copy keeps the run's font size and swaps in the symbol's font.
        if (!symbol.CharacterFormat.HasValue(0) && symbol.FontName != string.Empty && symbol.FontName != symbol.CharacterFormat.FontName) {
            format = new CharacterFormat(symbol.Document);
            format.ImportContainer(symbol.CharacterFormat);
            format.MergeFormat(symbol.CharacterFormat);
            format.ApplyBase(symbol.ResolveParagraph().BreakCharacterFormat.BaseFormat);
            format.FontSize = symbol.CharacterFormat.FontSize;
            format.FontName = symbol.FontName;
        }
        if (UseFontHandles()) {
            Color color = GetTextColor(format);
            FontHandle font = ResolveFormat(format);
            SizeF baseSize = MeasureText(text, ResolveFormat(symbol.CharacterFormat), null);
            SizeF symbolSize = MeasureText(text, font, null);
            // The symbol is moved down by the height difference between its own font and the run's
            // font. Example: heights 18 and 14 give an offset of 4.
            float offset = Math.Abs(symbolSize.Height - baseSize.Height);
            RectangleF bounds = new RectangleF(new PointF(item.Box().X, item.Box().Y + offset), new SizeF(symbolSize.Width, symbolSize.Height));
            PointF location = new PointF(bounds.X, bounds.Y);
            GetCanvas().DrawString(text, font, color, location, bounds.Size, (TransformMatrix)null, (StringFormat)null);
        } else {
            Font font = GetFont(format);
            SizeF baseSize = GetGraphics().MeasureString(text, GetFont(symbol.CharacterFormat));
            SizeF symbolSize = GetGraphics().MeasureString(text, font);
            float offset = Math.Abs(symbolSize.Height - baseSize.Height);
            RectangleF bounds = new RectangleF(new PointF(item.Box().X, item.Box().Y + offset), new SizeF(symbolSize.Width, symbolSize.Height));
            Color color = GetTextColor(format);
            GetGraphics().DrawString(text, font, (Brush)CreateBrush(color), bounds, null);
        }
    }

    /// <summary>
    /// CurrentRange is cleared before drawing. Hyperlink bounds are collected in both branches.
    /// </summary>
    internal void DrawHyperlink(Hyperlink link, LayoutItem item) {
        CurrentRange = null;
        if (link.PictureToDisplay is DocPicture) {
            // A picture with zero or negative width or height is skipped, but its bounds are still
            // collected below.
            if (item.Box().Width > 0f && item.Box().Height > 0f) {
                RenderPicture(link.PictureToDisplay as DocPicture, item, true);
            }
        } else {
            string text = link.Field.Text;
            CharacterFormat format = link.Field.CharacterFormat;
            ParagraphFormat paragraphFormat = link.Field.ResolveParagraph().Format;
            // The text's format depends on the case. Bookmark links whose name starts with the
            // fixed piece use the paragraph style's format. A TextRange that directly follows the
            // field mark lends its format. Otherwise the field's own format is kept.
            if (link.Type == HyperlinkType.Bookmark && link.BookmarkName.ToLower().StartsWith(BookmarkStart.GetString("", 18).ToLower())) {
                format = link.Field.OwnerParagraph.ParaStyle.CharacterFormat;
            } else if (link.Field.NextSibling is FieldMark && link.Field.NextSibling.NextSibling is TextRange) {
                format = (link.Field.NextSibling.NextSibling as TextRange).CharacterFormat;
            }
            DrawText(text, format, paragraphFormat, item.Box(), item.Box().Width, new DrawState { Mode = RenderMode2.Normal });
        }
        CollectHyperlinkBounds(link, item.Box());
    }

    internal void DrawField(Field field, LayoutItem item) {
        string code = field.GetFieldCode();
        // The argument is the second space-separated token of the trimmed field code.
        string argument = code.Trim().Split(' ')[1];
        bool hasSwitch = code.Trim().Contains(BookmarkStart.GetString("", 18));
        // The item's label is drawn in the field's character format. The paragraph format comes
        // from the SDT content's paragraph when the field sits inside one.
        if (!argument.ToLower().StartsWith(BookmarkStart.GetString("", 18))) {
            Paragraph paragraph = field.Owner is SDTInlineContent
                ? (field.Owner as SDTInlineContent).OwnerParagraph
                : field.OwnerParagraph;
            DrawText(item.Label(), field.CharacterFormat, paragraph.Format, item.Box(), item.Box().Width, new DrawState { Mode = RenderMode2.Normal });
        }
        // When the code contains the fixed piece, the field also goes through BuildBookmarkIndex,
        // whether or not its label was drawn.
        if (hasSwitch) {
            BuildBookmarkIndex(field, item);
        }
    }
}
