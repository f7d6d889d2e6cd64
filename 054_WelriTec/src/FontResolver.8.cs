using System;
using System.Drawing;
using System.Globalization;
using WelriTec;
using WelriTec.Fields;
using WelriTec.Documents;

internal partial class FontResolver : DocumentPaginator, IDisposable
{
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

    private Paragraph GetParagraphOfNode(LayoutNode node)
    {
        Paragraph paragraph = null;
        if (node.iua() == null)
        {
            return paragraph;
        }
        if (node.iua() is Paragraph)
        {
            paragraph = node.iua() as Paragraph;
        }
        else if (node.iua() is ParagraphHolder && (node.iua() as ParagraphHolder).cqq() is Paragraph)
        {
            paragraph = (node.iua() as ParagraphHolder).cqq() as Paragraph;
        }
        return paragraph;
    }

    private Paragraph FindContainingParagraph(DocumentObject obj)
    {
        DocumentObject owner = obj.Owner;
        while (owner != null && !(owner is Paragraph))
        {
            owner = owner.Owner;
        }
        return owner as Paragraph;
    }

    private int FindLastItemIndex(LayoutNode node, int startIndex)
    {
        for (int index = startIndex; index < node.iub().Count; index++)
        {
            TabStopLayout tabStop = node.iub().iuu(index).iua().Identity() as TabStopLayout;
            if (tabStop != null)
            {
                return index - 1;
            }
        }
        return node.iub().Count - 1;
    }

    private RectangleF MeasureNumberBounds(Paragraph paragraph, LayoutNode node, ref float offset)
    {
        ParagraphLayoutInfo info = node.iua().Identity() as ParagraphLayoutInfo;
        if (node.iub().Count == 0 || string.IsNullOrEmpty(info.pcp()))
        {
            return RectangleF.Empty;
        }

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

        info.pcn(left);
        return new RectangleF(left, top, size.Width, size.Height);
    }

    internal void DrawListNumber(Paragraph paragraph, LayoutNode node, bool isFirst)
    {
        float offset = 0f;
        RectangleF bounds = MeasureNumberBounds(paragraph, node, ref offset);
        if (bounds.IsEmpty)
        {
            return;
        }

        ParagraphLayoutInfo info = node.iua().Identity() as ParagraphLayoutInfo;
        float x = bounds.X;
        float y = bounds.Y;
        SizeF size = bounds.Size;

        if (info.pby())
        {
            DrawPicture(info.pcy(), new RectangleF(x, y, size.Width, size.Height));
            return;
        }

        UseListStyle = true;
        DrawTextWithStyle(info.pcp(), info.pct(), paragraph.Format, new RectangleF(x, y, Math.Abs(offset), size.Height), Math.Abs(offset), new RenderState { erw = WelriTec.Rendering.DrawingTextDirection.Horizontal }, info.pcq());

        if (info.pcx() == null)
        {
            return;
        }
        if (info.pcx().TabLeader == TabLeader.NoLeader)
        {
            return;
        }
        WrapParagraphText(paragraph, info, info.pce() + size.Width + offset, node.iub().iuu(0).itw().X, y);
    }

    private void DrawPicture(DocPicture picture, RectangleF bounds)
    {
        Image image = ApplyPictureEffects(picture, bounds.Width, bounds.Height);
        if (GetUsePsConversion())
        {
            GetPsRenderer().DrawImage(image, bounds);
            return;
        }
        eml().DrawImage(image, bounds);
    }

    private float GetLeftEdge(LayoutNode node)
    {
        float left = node.iub().iuu(0).itw().X;
        if (node.iub().iuu(0).iua() is Paragraph && node.iub().iuu(0).iub().Count > 0)
        {
            LayoutNode first = node.iub().iuu(0).iub().iuu(0);
            if (first.itw().X != left && (first.iua() is TextRange || first.iua() is BookmarkStart))
            {
                left = first.itw().X;
            }
        }
        return left;
    }

    private float GetFirstLineTop(LayoutNode node)
    {
        float top = MeasureContainerWidth(node);
        if (node.iub().Count <= 1 || node.iub().iuu(0).iub().Count != 1)
        {
            return top;
        }
        RectangleF firstBounds = node.iub().iuu(0).iub().iuu(0).itw();
        if (firstBounds.Width != 0f || node.iub().iuu(0).itu() != BookmarkStart.b("", 19))
        {
            return top;
        }

        int lineIndex = 0;
        int count = node.iub().Count;
        for (int i = 0; i < count; i++)
        {
            LayoutNode line = node.iub().iuu(i);
            if (line.iub().Count != 1 || line.iub().iuu(0).itw().Width != 0f)
            {
                lineIndex = i;
                break;
            }
        }

        if (node.iub().iuu(lineIndex).iub().Count <= 0)
        {
            return top;
        }
        return node.iub().iuu(lineIndex).iub().iuu(0).itw().Y;
    }

    private float MeasureLineHeight(LayoutNode node, ref Font font)
    {
        if (node == null)
        {
            return 0f;
        }
        if (!(node.iua() is Paragraph)
            && !(node.iua() is ParagraphHolder && (node.iua() as ParagraphHolder).cqq() is Paragraph))
        {
            return 0f;
        }

        float height = node.itw().Height;
        Paragraph paragraph = node.iua() is Paragraph
            ? node.iua() as Paragraph
            : (node.iua() as ParagraphHolder).cqq() as Paragraph;
        font = GetFont(paragraph.BreakCharacterFormat);
        LayoutNode firstLine = node.iub().iuu(0);
        float maxHeight = 0f;
        foreach (LayoutNode child in firstLine.iub())
        {
            IHasIdentity item = child.iua() is FieldWrapper
                ? (child.iua() as FieldWrapper).GetTextRange()
                : child.iua();
            if (item is TextRange && maxHeight < child.itw().Height)
            {
                maxHeight = child.itw().Height;
                font = GetFont(item as TextRange);
            }
        }

        if (maxHeight > 0f && maxHeight < height)
        {
            height = maxHeight;
        }
        return height;
    }

    private float MeasureLineHeightByFormat(LayoutNode node, ref ResolvedFont font)
    {
        if (node == null)
        {
            return 0f;
        }
        if (!(node.iua() is Paragraph)
            && !(node.iua() is ParagraphHolder && (node.iua() as ParagraphHolder).cqq() is Paragraph))
        {
            return 0f;
        }

        float height = node.itw().Height;
        Paragraph paragraph = node.iua() is Paragraph
            ? node.iua() as Paragraph
            : (node.iua() as ParagraphHolder).cqq() as Paragraph;
        font = ResolveDefaultFont(paragraph.BreakCharacterFormat);
        LayoutNode firstLine = node.iub().iuu(0);
        float maxHeight = 0f;
        foreach (LayoutNode child in firstLine.iub())
        {
            IHasIdentity item = child.iua() is FieldWrapper
                ? (child.iua() as FieldWrapper).GetTextRange()
                : child.iua();
            if (item is TextRange && maxHeight < child.itw().Height)
            {
                maxHeight = child.itw().Height;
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
