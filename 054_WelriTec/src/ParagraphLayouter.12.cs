/*
 * Draws inline document elements into layout blocks: tab leaders, symbols, hyperlinks, fields,
 * merge fields, inline pictures and inline shapes. Each draw method takes the element and a block
 * whose Bounds give the target rectangle. Each measure-and-draw path has two branches. When byx()
 * returns true, text is measured with MeasureString7 and drawn through ᜍ(). Otherwise it is
 * measured with a Font and drawn through ᜐ(). CurrentRange is shared state that the hyperlink and
 * merge-field methods set before drawing.
 */
using WelriTec;
using WelriTec.Documents;
using WelriTec.Fields;
using WelriTec.Formatting;
using WelriTec.Rendering;
using Spire.Layouting;
using System;
using System.Drawing;

internal partial class ParagraphLayouter : RendererBase, IDisposable
{
    #region Tab rendering
    /// <summary>
    /// Render Tab element in docx
    /// </summary>
    private void BuildTabLeader(TextRange tr, spr᪅ block, ref string tab)
    {
        // The cast to sprᾪ is not checked, so a null result would make the later GetLeader call
        // throw.
        sprᾪ mp = ((WelriTec.DocumentObject)tr).ᜀ as sprᾪ;
        tab = string.Empty;
        StringFormat sf = BuildStringFormat(tr.CharacterFormat);
        // Text inside a hyperlink field takes its string format from the paragraph style's
        // character format instead of its own.
        if (IsInHyperlinkField(tr) && tr.OwnerParagraph.ParaStyle != null)
        {
            sf = BuildStringFormat(tr.OwnerParagraph.ParaStyle.CharacterFormat);
        }

        // Underline and strikeout get a line fill first. Each Fill method resets tab, so a Dotted,
        // Hyphenated or Single leader then replaces that fill.
        if (tr.CharacterFormat != null
            && (tr.CharacterFormat.Font.Underline || tr.CharacterFormat.Font.Strikeout))
        {
            FillLineLeader(tr, block, sf, ref tab);
        }

        TabLeader leader = mp.GetLeader();
        // Leaders other than these three cases leave tab as the underline/strikeout fill or as
        // empty.
        switch (leader)
        {
            case TabLeader.Dotted:
                FillDottedLeader(tr, block, sf, ref tab);
                break;

            case TabLeader.Hyphenated:
                FillHyphenatedLeader(tr, block, sf, ref tab);
                break;

            case TabLeader.Single:
                FillSingleLeader(tr, block, sf, ref tab);
                break;
        }
    }

    private void FillDottedLeader(TextRange tr, spr᪅ block, StringFormat sf, ref string tab)
    {
        // One repeat piece is measured once, and that width is used for every copy.
        const int convertNum = 12;
        tab = string.Empty;
        float preWidth;
        if (byx())
            preWidth = MeasureString7(BookmarkStart.b("", convertNum), MeasureRange(tr), sf).Width;
        else
            preWidth = MeasureStringWithFont(BookmarkStart.b("", convertNum), GetRangeFont(tr), sf).Width;

        float tabWidth = preWidth;
        // A copy is appended while the running width still fits. For example, with a piece 3 wide
        // and a block 10 wide, tabWidth goes 3, 6, 9 and three copies are added. At 12 the loop
        // stops, so the leader never exceeds the block width.
        while (tabWidth <= block.Bounds.Width)
        {
            tab = string.Concat(tab, BookmarkStart.b("", convertNum));
            tabWidth += preWidth;
        }
    }

    private void FillSingleLeader(TextRange tr, spr᪅ block, StringFormat sf, ref string tab)
    {
        // Works like the dotted fill but with a different repeat piece; the total width never
        // exceeds the block.
        const int convertNum = 10;
        tab = string.Empty;
        float preWidth;
        if (byx())
            preWidth = MeasureString7(BookmarkStart.b("", convertNum), MeasureRange(tr), sf).Width;
        else
            preWidth = MeasureStringWithFont(BookmarkStart.b("", convertNum), GetRangeFont(tr), sf).Width;

        float tabWidth = preWidth;
        while (tabWidth <= block.Bounds.Width)
        {
            tab = string.Concat(tab, BookmarkStart.b("", convertNum));
            tabWidth += preWidth;
        }
    }

    private void FillHyphenatedLeader(TextRange tr, spr᪅ block, StringFormat sf, ref string tab)
    {
        // Works like the dotted fill but with a different repeat piece; the total width never
        // exceeds the block.
        const int convertNum = 15;
        tab = string.Empty;
        float preWidth;
        if (byx())
            preWidth = MeasureString7(BookmarkStart.b("", convertNum), MeasureRange(tr), sf).Width;
        else
            preWidth = MeasureStringWithFont(BookmarkStart.b("", convertNum), GetRangeFont(tr), sf).Width;

        float tabWidth = preWidth;
        while (tabWidth <= block.Bounds.Width)
        {
            tab = string.Concat(tab, BookmarkStart.b("", convertNum));
            tabWidth += preWidth;
        }
    }

    private void FillLineLeader(TextRange tr, spr᪅ block, StringFormat sf, ref string tab)
    {
        const int convertNum = 16;
        tab = string.Empty;
        // bounds is a copy of the block rectangle, passed by reference to the range-measuring
        // helpers.
        RectangleF bounds = block.Bounds;
        if (byx())
        {
            // The whole string is measured again on each pass, and a piece is added while it still
            // fits. With a piece 4 wide and a block 10 wide, widths 0, 4 and 8 each add a piece.
            // The loop stops at 12, so this fill ends one piece past the block width.
            while (MeasureString7(tab, MeasureRangeWithFormat(tr, tr.CharacterFormat, ref bounds), sf).Width <= block.Bounds.Width)
            {
                tab = string.Concat(tab, BookmarkStart.b("", convertNum));
            }
        }
        else
        {
            while (MeasureStringWithFont(tab, GetRangeFontWithFormat(tr, tr.CharacterFormat, ref bounds), sf).Width <= block.Bounds.Width)
            {
                tab = string.Concat(tab, BookmarkStart.b("", convertNum));
            }
        }
    }
    #endregion

    internal void DrawSymbol(Symbol symbol, spr᪅ block)
    {
        // When the symbol's font differs from the run's font, the symbol is measured and drawn with its own font.
        string symbolStr = char.ConvertFromUtf32(symbol.CharacterCode);
        CharacterFormat fm = symbol.CharacterFormat;
        // A separate format is built only when character format property 0 is not set and the
        // symbol names a non-empty font that differs from the run's font.
        if (!symbol.CharacterFormat.HasValue(0)
            && symbol.FontName != string.Empty
            && symbol.FontName != symbol.CharacterFormat.FontName)
        {
            fm = new CharacterFormat(symbol.Document);
            fm.ImportContainer(symbol.CharacterFormat);
            ((FormatBase)fm).ᜂ(symbol.CharacterFormat);
            // The copied format is layered on the break character's base format, but it keeps the
            // run's font size and takes the symbol's font name.
            fm.ApplyBase(symbol.ᝌ().BreakCharacterFormat.BaseFormat);
            fm.FontSize = symbol.CharacterFormat.FontSize;
            fm.FontName = symbol.FontName;
        }

        if (byx())
        {
            Color tc = ResolveTextColor(fm);
            __ndf9c5f253ebabc29df565b46 ss = GetAsciiFormat(fm);
            SizeF bwd = MeasureString7(symbolStr, GetAsciiFormat(symbol.CharacterFormat), (StringFormat)null);
            SizeF swd = MeasureString7(symbolStr, ss, (StringFormat)null);
            // The symbol is moved down by the height difference between the two fonts. For
            // example, a run height of 12 and a symbol height of 15 move it down by 3.
            float tdiff = Math.Abs(swd.Height - bwd.Height);
            RectangleF brect = new RectangleF(
                new PointF(block.Bounds.X, block.Bounds.Y + tdiff),
                new SizeF(swd.Width, swd.Height));
            // The rectangle takes its size from the symbol's own measurement, not from the block
            // size.
            ᜍ().ᜀ(symbolStr, ss, tc, new PointF(brect.X, brect.Y), brect.Size, (TransformMatrix)null, (StringFormat)null);
            return;
        }

        Font symbolFont = GetFont(fm);
        SizeF baseSize = ᜐ().MeasureString(symbolStr, GetFont(symbol.CharacterFormat));
        SizeF symbolSize = ᜐ().MeasureString(symbolStr, symbolFont);
        // Same vertical offset as the branch above, measured with the two Font objects.
        float diff = Math.Abs(symbolSize.Height - baseSize.Height);
        RectangleF rect = new RectangleF(
            new PointF(block.Bounds.X, block.Bounds.Y + diff),
            new SizeF(symbolSize.Width, symbolSize.Height));
        Color color = ResolveTextColor(fm);
        ᜐ().DrawString(symbolStr, symbolFont, CreateBrush(color), rect, (StringFormat)null);
    }

    /// <summary>
    /// Render Hyperlink element in docx
    /// </summary>
    internal void DrawHyperlink(Hyperlink link, spr᪅ block)
    {
        // CurrentRange is cleared so that no earlier run's state carries into the hyperlink
        // drawing.
        CurrentRange = null;
        DocPicture picture = link.PictureToDisplay as DocPicture;
        if (picture != null)
        {
            // A picture is drawn only when the block has a positive width and height.
            if (block.Bounds.Width > 0f && block.Bounds.Height > 0f)
            {
                DrawInlinePicture(picture, block, true);
            }
        }
        else
        {
            string displayText = link.Field.Text;
            CharacterFormat format = link.Field.CharacterFormat;
            ParagraphFormat paraFormat = link.Field.ᝌ().Format;
            // For bookmark links whose name starts with the given prefix (ignoring case), the
            // paragraph style's character format is used. Otherwise the format comes from the text
            // range that follows the field mark, if there is one.
            if (link.Type == HyperlinkType.Bookmark
                && link.BookmarkName.ToLower().StartsWith(BookmarkStart.b("", 0).ToLower()))
            {
                format = link.Field.OwnerParagraph.ParaStyle.CharacterFormat;
            }
            else if (link.Field.NextSibling is FieldMark
                && link.Field.NextSibling.NextSibling is TextRange)
            {
                format = (link.Field.NextSibling.NextSibling as TextRange).CharacterFormat;
            }

            sprᯯ ss = new sprᯯ();
            ss.ᜀ = DrawingTextDirection.Horizontal;
            DrawText(displayText, format, paraFormat, block.Bounds, block.Bounds.Width, ss);
        }

        // The hyperlink entry is recorded for every link, even when a zero-sized picture was not
        // drawn.
        AddHyperlinkEntry(link, block.Bounds);
    }

    internal void DrawField(Field field, spr᪅ block)
    {
        const int convertNum = 3;
        string fieldCode = field.Code;
        // The second space-separated word of the trimmed code is taken. A code with a single word
        // throws IndexOutOfRangeException, and a double space makes that word empty.
        string str = fieldCode.Trim().Split(new char[] { ' ' })[1];
        bool flag = fieldCode.Trim().Contains(BookmarkStart.b("", convertNum));

        // The block label is drawn unless the second word starts with the string. A table of
        // entries is then built when the whole code contains that string.
        if (!str.ToLower().StartsWith(BookmarkStart.b("", convertNum)))
        {
            Paragraph owner = field.OwnerParagraph;
            // For fields inside inline content controls, the paragraph format comes from the
            // control's owner paragraph.
            if (field.Owner is SDTInlineContent)
            {
                owner = (field.Owner as SDTInlineContent).OwnerParagraph;
            }

            sprᯯ ss = new sprᯯ();
            ss.ᜀ = DrawingTextDirection.Horizontal;
            DrawText(block.Label, field.CharacterFormat, owner.Format, block.Bounds, block.Bounds.Width, ss);
        }

        if (flag)
        {
            BuildTocEntries(field, block);
        }
    }

    internal void DrawMergeField(MergeField field, spr᪅ block)
    {
        string text;
        // Text that has already been converted is shown as it stands. Otherwise Value is used, or
        // Text when Value is empty or the block belongs to a DrawingShape, and the result is
        // passed through field.ᜋ.
        if (field.IsToTextOfMergeFieldEvent && field.ConvertedToText && !string.IsNullOrEmpty(field.Text))
        {
            text = string.Concat(field.TextBefore, field.Text, field.TextAfter);
        }
        else
        {
            string value = (field.Value == string.Empty || block.Owner is DrawingShape) ? field.Text : field.Value;
            text = string.Concat(field.TextBefore, value, field.TextAfter);
            text = field.ᜋ(text);
        }

        CharacterFormat fFormat = field.CharacterFormat;
        ParagraphFormat pFormat = field.OwnerParagraph.Format;
        CurrentRange = field;
        RectangleF area = block.Bounds;

        string joined = null;
        // joined rebuilds the field text from its items, with TextBefore at the front and
        // TextAfter at the end. With no items it stays null and the per-item path is not taken.
        int endIndex = field.TextItems.Count;
        for (int startIndex = 0; startIndex < endIndex; startIndex++)
        {
            if (startIndex == 0)
                joined += field.TextBefore;
            joined += (field.TextItems[startIndex] as TextRange).Text;
            if (startIndex == endIndex - 1)
                joined += field.TextAfter;
        }

        // Items are drawn one by one only when there are at least two, the first two have distinct
        // format objects, and their joined text matches the final text. In that case each part
        // keeps its own formatting.
        if (field.TextItems.Count > 1
            && !ReferenceEquals((field.TextItems[0] as TextRange).CharacterFormat, (field.TextItems[1] as TextRange).CharacterFormat)
            && joined == text)
        {
            int count = field.TextItems.Count;
            for (int i = 0; i < count; i++)
            {
                // Drawing stops as soon as earlier items have used up the available width.
                if (area.Width <= 0f || area.Height <= 0f)
                    return;

                CurrentRange = field.TextItems[i] as TextRange;
                string txt = (field.Value == string.Empty || block.Owner is DrawingShape) ? CurrentRange.Text : field.Value;
                fFormat = CurrentRange.CharacterFormat;
                if (i == 0)
                    txt = string.Concat(field.TextBefore, txt);
                if (i == count - 1)
                    txt += field.TextAfter;

                SizeF tsw;
                if (byx())
                    tsw = MeasureString7(txt, GetAsciiFormat(CurrentRange.CharacterFormat), BuildStringFormat(CurrentRange.CharacterFormat));
                else
                    tsw = MeasureStringWithFont(txt, CurrentRange.CharacterFormat.Font, BuildStringFormat(CurrentRange.CharacterFormat));

                sprᯯ ss = new sprᯯ();
                ss.ᜀ = DrawingTextDirection.Horizontal;
                DrawText(txt, fFormat, pFormat, area, block.Bounds.Width, ss);
                // The area moves right by each item's measured width. For example, a 100-wide area
                // after a 30-wide item starts at X+30 with 70 left.
                area.X += tsw.Width;
                area.Width -= tsw.Width;
            }
            return;
        }

        // Any other case draws the whole text as one range with the field's format.
        DrawTextRange(field, block, text);
    }

    internal void DrawInlinePicture(DocPicture picture, spr᪅ block, bool flag)
    {
        if (picture == null)
            return;
        // Pictures that float in front of or behind the text are not drawn here.
        if (picture.TextWrappingStyleEx == TextWrappingStyle.InFrontOfText)
            return;
        if (picture.TextWrappingStyleEx == TextWrappingStyle.Behind)
            return;

        // flag is passed straight through to ComputeRotation.
        ComputeRotation(picture, block, flag);
    }

    internal SizeF GetShapeSize(ShapeObject shape)
    {
        // The shape's width and height are converted to float with no scaling.
        float width = (float)shape.Width;
        float height = (float)shape.Height;
        return new SizeF(width, height);
    }

    internal void DrawInlineShape(ShapeObject shape, spr᪅ block)
    {
        if (shape == null)
            return;
        // Shapes that float in front of or behind the text are skipped, the same as for pictures.
        if (shape.TextWrappingStyle == TextWrappingStyle.InFrontOfText)
            return;
        if (shape.TextWrappingStyle == TextWrappingStyle.Behind)
            return;

        ᜀ(shape, block);
    }
}
