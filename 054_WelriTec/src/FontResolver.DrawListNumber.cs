/*
 * Works out where a paragraph's list number or list picture goes and draws it. DrawListNumber asks
 * MeasureNumberBounds for a rectangle, which builds it from GetLeftEdge, GetFirstLineTop and one
 * of the two line-height measures; GetUsePsConversion decides each time whether ResolvedFont and
 * the PS renderer are used or Font and eml(). MeasureNumberBounds also stores the left edge in the
 * layout info and hands the horizontal offset back through a ref parameter, so DrawListNumber must
 * call it before drawing text or a tab leader.
 */
using System;
using System.Drawing;
using System.Globalization;
using WelriTec;
using WelriTec.Fields;
using WelriTec.Documents;

internal partial class FontResolver : DocumentPaginator, IDisposable
{
    /// <summary>
    /// Returns true with the first character that is not a digit, is printable ASCII or one of code
    /// points 8217 and 8221, follows a digit (unless the array holds one character) and differs
    /// from the current culture's currency group separator. For example, "12." gives '.', and "1,5"
    /// gives false when ',' is that separator.
    /// </summary>
    private bool ReadNumberToken(char[] chars, ref int separator)
    {
        int rightSingleQuote = 8217;
        int rightDoubleQuote = 8221;

        for (int i = 0; i < chars.Length; i++)
        {
            int ch = chars[i];
            if (char.IsNumber(chars[i]))
            {
                continue;
            }
            if ((ch <= 31 || ch >= 127) && ch != rightSingleQuote && ch != rightDoubleQuote)
            {
                continue;
            }
            // In a one-character array the lone character can qualify even though no digit comes
            // before it.
            if (chars.Length != 1 && (i <= 0 || !char.IsNumber(chars[i - 1])))
            {
                continue;
            }
            if (ch == CultureInfo.CurrentCulture.NumberFormat.CurrencyGroupSeparator[0])
            {
                continue;
            }
            separator = ch;
            return true;
        }
        return false;
    }

    private Paragraph GetParagraphOfNode(LayoutBlock node)
    {
        Paragraph paragraph = null;
        // A node without an owner yields null, as does any owner that is neither a Paragraph nor a
        // ParagraphHolder wrapping one.
        if (node.Owner() == null)
        {
            return paragraph;
        }
        if (node.Owner() is Paragraph)
        {
            paragraph = node.Owner() as Paragraph;
        }
        else if (node.Owner() is ParagraphHolder && (node.Owner() as ParagraphHolder).cqq() is Paragraph)
        {
            paragraph = (node.Owner() as ParagraphHolder).cqq() as Paragraph;
        }
        return paragraph;
    }

    private Paragraph FindContainingParagraph(DocumentObject obj)
    {
        // The walk starts at the object's owner, so the object itself is never returned even when
        // it is a Paragraph.
        DocumentObject owner = obj.Owner;
        while (owner != null && !(owner is Paragraph))
        {
            owner = owner.Owner;
        }
        return owner as Paragraph;
    }

    /// <summary>
    /// Returns the index just before the first child, from startIndex onward, whose owner's layout
    /// info is a TabStopLayout, otherwise the last index. A tab stop at startIndex gives startIndex
    /// - 1, and no children gives -1.
    /// </summary>
    private int FindLastItemIndex(LayoutBlock node, int startIndex)
    {
        for (int index = startIndex; index < node.Children().Count; index++)
        {
            TabStopLayout tabStop = node.Children().ItemAt(index).Owner().GetLayoutInfo() as TabStopLayout;
            if (tabStop != null)
            {
                return index - 1;
            }
        }
        return node.Children().Count - 1;
    }

    private RectangleF MeasureNumberBounds(Paragraph paragraph, LayoutBlock node, ref float offset)
    {
        ParagraphLayoutInfo info = node.Owner().GetLayoutInfo() as ParagraphLayoutInfo;
        // An empty rectangle tells DrawListNumber to draw nothing.
        if (node.Children().Count == 0 || string.IsNullOrEmpty(info.pcp()))
        {
            return RectangleF.Empty;
        }

        // The offset starts as the negative of pce() and becomes negative as a whole, so the
        // number sits left of the first line; the ref value is later used as the text box width.
        offset = -Math.Abs(info.pce());
        SizeF size = new SizeF();
        Font font = null;
        ResolvedFont resolvedFont = null;
        if (GetUsePsConversion())
        {
            resolvedFont = ResolveFontForScript(info.pct(), info.pcq());
        }
        else
        {
            font = CreateStyleFont(info.pct(), info.pcq());
        }

        if (info.pby())
        {
            SizeF textSize = GetUsePsConversion()
                ? MeasureText(info.pcp(), resolvedFont, null)
                : MeasureFormattedText(info.pcp(), font, null);
            SizeF pictureSize = GetPictureSize(info.pcy());
            // The picture is scaled to fit inside the measured text box; text 20x10 with a 40x40
            // picture gives scale min(0.5, 0.25) = 0.25 and a 10x10 picture.
            float scale = Math.Min(textSize.Width / pictureSize.Width, textSize.Height / pictureSize.Height);
            if (scale != 1f)
            {
                size = new SizeF(pictureSize.Width * scale, pictureSize.Height * scale);
            }
        }
        else
        {
            size = GetUsePsConversion()
                ? MeasureText(info.pcp(), resolvedFont, null)
                : MeasureFormattedText(info.pcp(), font, null);
        }

        // With pce() = 18 and a width of 10, the offset is -18 when left-aligned, -23 when
        // centered and -28 when right-aligned.
        if (info.pcw() == ListNumberAlignment.Center)
        {
            offset = offset - size.Width / 2f;
        }
        else if (info.pcw() == ListNumberAlignment.Right)
        {
            offset = offset - size.Width;
        }

        float left = GetLeftEdge(node) + offset;
        float top = GetFirstLineTop(node);
        Font lineFont = null;
        float lineHeight = 0f;
        ResolvedFont lineResolvedFont = null;
        if (GetUsePsConversion())
        {
            lineHeight = MeasureLineHeightByFormat(node, ref lineResolvedFont);
        }
        else
        {
            lineHeight = MeasureLineHeight(node, ref lineFont);
        }

        if (size.Height != lineHeight)
        {
            if (info.pby()
                || (lineFont == null && lineResolvedFont == null)
                || (font == null && resolvedFont == null))
            {
                top -= (size.Height - lineHeight) / 2f;
            }
            else
            {
                float numberSpacing = 0f;
                float lineSpacing = 0f;
                if (GetUsePsConversion())
                {
                    numberSpacing = GetRunLineSpacing(resolvedFont);
                    lineSpacing = GetRunLineSpacing(lineResolvedFont);
                }
                else
                {
                    numberSpacing = (float)GetFontLineSpacing(font);
                    lineSpacing = (float)GetFontLineSpacing(lineFont);
                }
                top -= numberSpacing - lineSpacing;
            }
        }

        // The computed left edge is written back into the layout info before the rectangle is
        // returned.
        info.pcn(left);
        return new RectangleF(left, top, size.Width, size.Height);
    }

    internal void DrawListNumber(Paragraph paragraph, LayoutBlock node, bool isFirst)
    {
        float offset = 0f;
        RectangleF bounds = MeasureNumberBounds(paragraph, node, ref offset);
        if (bounds.IsEmpty)
        {
            return;
        }

        ParagraphLayoutInfo info = node.Owner().GetLayoutInfo() as ParagraphLayoutInfo;
        float x = bounds.X;
        float y = bounds.Y;
        SizeF size = bounds.Size;

        if (info.pby())
        {
            DrawPicture(info.pcy(), new RectangleF(x, y, size.Width, size.Height));
            return;
        }

        UseListStyle = true;
        // UseListStyle is set before the text is drawn, and the box is as wide as the absolute
        // offset, the gap left of the first line.
        DrawTextWithStyle(info.pcp(), info.pct(), paragraph.Format, new RectangleF(x, y, Math.Abs(offset), size.Height), Math.Abs(offset), new RenderState { erw = WelriTec.Rendering.DrawingTextDirection.Horizontal }, info.pcq());

        if (info.pcx() == null)
        {
            return;
        }
        if (info.pcx().Leader == TabLeader.NoLeader)
        {
            return;
        }
        // A leader is drawn only when a tab is present and its leader is not NoLeader. It begins
        // pce() + width + offset along, which is 18 + 10 - 18 = 10 in the left-aligned example,
        // and runs to the first line's X.
        WrapParagraphText(paragraph, info, info.pce() + size.Width + offset, node.Children().ItemAt(0).Bounds().X, y);
    }

    private void DrawPicture(DocPicture picture, RectangleF bounds)
    {
        // Effects are applied at the target size before the image goes to whichever renderer is
        // active.
        Image image = ApplyPictureEffects(picture, bounds.Width, bounds.Height);
        if (GetUsePsConversion())
        {
            GetPsRenderer().DrawImage(image, bounds);
            return;
        }
        eml().DrawImage(image, bounds);
    }

    /// <summary>
    /// Takes the first line's X, but moves to its first item's X when that item is a TextRange or
    /// BookmarkStart placed elsewhere.
    /// </summary>
    private float GetLeftEdge(LayoutBlock node)
    {
        float left = node.Children().ItemAt(0).Bounds().X;
        if (node.Children().ItemAt(0).Owner() is Paragraph && node.Children().ItemAt(0).Children().Count > 0)
        {
            LayoutBlock first = node.Children().ItemAt(0).Children().ItemAt(0);
            if (first.Bounds().X != left && (first.Owner() is TextRange || first.Owner() is BookmarkStart))
            {
                left = first.Bounds().X;
            }
        }
        return left;
    }

    private float GetFirstLineTop(LayoutBlock node)
    {
        // MeasureContainerWidth supplies the default top. It is only replaced when the paragraph
        // has several lines and the first holds exactly one zero-width item with the label built
        // by BookmarkStart.b.
        float top = MeasureContainerWidth(node);
        if (node.Children().Count <= 1 || node.Children().ItemAt(0).Children().Count != 1)
        {
            return top;
        }
        RectangleF firstBounds = node.Children().ItemAt(0).Children().ItemAt(0).Bounds();
        if (firstBounds.Width != 0f || node.Children().ItemAt(0).Label != BookmarkStart.b("", 19))
        {
            return top;
        }

        int lineIndex = 0;
        int count = node.Children().Count;
        // Finds the first line that is not a single zero-width item; if every line is, lineIndex
        // stays 0.
        for (int i = 0; i < count; i++)
        {
            LayoutBlock line = node.Children().ItemAt(i);
            if (line.Children().Count != 1 || line.Children().ItemAt(0).Bounds().Width != 0f)
            {
                lineIndex = i;
                break;
            }
        }

        if (node.Children().ItemAt(lineIndex).Children().Count <= 0)
        {
            return top;
        }
        return node.Children().ItemAt(lineIndex).Children().ItemAt(0).Bounds().Y;
    }

    /// <summary>
    /// Needs a paragraph-owned node with at least one line. Other nodes return 0 and leave font
    /// unchanged.
    /// </summary>
    private float MeasureLineHeight(LayoutBlock node, ref Font font)
    {
        if (node == null)
        {
            return 0f;
        }
        if (!(node.Owner() is Paragraph)
            && !(node.Owner() is ParagraphHolder && (node.Owner() as ParagraphHolder).cqq() is Paragraph))
        {
            return 0f;
        }

        float height = node.Bounds().Height;
        Paragraph paragraph = node.Owner() is Paragraph
            ? node.Owner() as Paragraph
            : (node.Owner() as ParagraphHolder).cqq() as Paragraph;
        // Starts with the font of the paragraph's break character. The tallest TextRange on the
        // first line, with TextSegment items unwrapped to their source, replaces it.
        font = GetFont(paragraph.BreakCharacterFormat);
        LayoutBlock firstLine = node.Children().ItemAt(0);
        float maxHeight = 0f;
        foreach (LayoutBlock child in firstLine.Children())
        {
            IHasIdentity item = child.Owner() is TextSegment
                ? (IHasIdentity)(child.Owner() as TextSegment).GetSourceItem()
                : (IHasIdentity)child.Owner();
            if (item is TextRange && maxHeight < child.Bounds().Height)
            {
                maxHeight = child.Bounds().Height;
                font = GetFont(item as TextRange);
            }
        }

        // A text range is used only if it is shorter than the node; a node 30 high whose tallest
        // range is 12 returns 12.
        if (maxHeight > 0f && maxHeight < height)
        {
            height = maxHeight;
        }
        return height;
    }

    /// <summary>
    /// Mirrors MeasureLineHeight for the PS path, yielding a ResolvedFont instead of a Font.
    /// </summary>
    private float MeasureLineHeightByFormat(LayoutBlock node, ref ResolvedFont font)
    {
        if (node == null)
        {
            return 0f;
        }
        if (!(node.Owner() is Paragraph)
            && !(node.Owner() is ParagraphHolder && (node.Owner() as ParagraphHolder).cqq() is Paragraph))
        {
            return 0f;
        }

        float height = node.Bounds().Height;
        Paragraph paragraph = node.Owner() is Paragraph
            ? node.Owner() as Paragraph
            : (node.Owner() as ParagraphHolder).cqq() as Paragraph;
        font = ResolveDefaultFont(paragraph.BreakCharacterFormat);
        LayoutBlock firstLine = node.Children().ItemAt(0);
        float maxHeight = 0f;
        foreach (LayoutBlock child in firstLine.Children())
        {
            IHasIdentity item = child.Owner() is TextSegment
                ? (IHasIdentity)(child.Owner() as TextSegment).GetSourceItem()
                : (IHasIdentity)child.Owner();
            if (item is TextRange && maxHeight < child.Bounds().Height)
            {
                maxHeight = child.Bounds().Height;
                font = GetTextRangeFont(item as TextRange);
            }
        }

        if (maxHeight > 0f && maxHeight < height)
        {
            height = maxHeight;
        }
        return height;
    }
}
