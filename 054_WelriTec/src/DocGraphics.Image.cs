/*
 * Measures and draws the label of a list paragraph, either a picture bullet or a text number, and
 * then, when the label is followed by a tab with a leader, the leader characters. RenderParagraph
 * drives the work: MeasureListLabel computes the label rectangle from the formatter's label
 * position, number alignment and the first line's position and height, and records the label's X
 * on the formatter before anything is drawn. Every measuring and drawing step has two branches
 * chosen by UsePsCoversion(): one uses Font objects and GetGraphics(), the other uses FontHandle
 * values and GetPsGraphics(). The helper methods walk the LayoutItem tree, whose children are
 * lines and whose grandchildren are runs.
 */
using System;
using System.Drawing;
using WelriTec;
using WelriTec.Documents;
using WelriTec.Fields;

/// <summary>
///  Represents the inner implement of drawing pictures and texts.
/// </summary>
internal partial class FontResolver : PageLayouter, IDisposable
{
    private Paragraph GetParagraphOf(LayoutItem item)
    {
        // Returns the paragraph behind a layout item, whether the element is a Paragraph itself or
        // a LayoutNode whose source is one; any other element, or no element, gives null.
        Paragraph paragraph = null;
        if (item.GetElement() != null)
        {
            if (item.GetElement() is Paragraph)
            {
                paragraph = item.GetElement() as Paragraph;
            }
            else if (item.GetElement() is LayoutNode && (item.GetElement() as LayoutNode).GetSource() is Paragraph)
            {
                paragraph = (item.GetElement() as LayoutNode).GetSource() as Paragraph;
            }
        }
        return paragraph;
    }

    private Paragraph GetOwningParagraph(DocumentObject documentObject)
    {
        // The search starts at the owner, so a Paragraph passed in is not returned as its own
        // owning paragraph; null comes back when no ancestor is a Paragraph.
        DocumentObject current = documentObject.Owner;
        while (current != null)
        {
            if (current is Paragraph)
            {
                break;
            }
            current = current.Owner;
        }
        return current as Paragraph;
    }

    private int FindNextIndex(LayoutItem item, int start)
    {
        // Scans the children from start and returns the index just before the first child whose
        // layout info is a FrameLayoutContext, or the last index when there is none; a frame at
        // start itself gives start - 1.
        int index = start;
        while (index < item.GetChildren().Count)
        {
            FrameLayoutContext frame = item.GetChildren().GetAt(index).GetElement().GetLayoutInfo() as FrameLayoutContext;
            if (frame != null)
            {
                return index - 1;
            }
            index++;
        }
        return item.GetChildren().Count - 1;
    }

    private RectangleF MeasureListLabel(Paragraph paragraph, LayoutItem item, ref float labelOffset)
    {
        BaseDocumentFormatter formatter = item.GetElement().GetLayoutInfo() as BaseDocumentFormatter;
        // An item with no lines or a formatter with no label text yields an empty rectangle, which
        // RenderParagraph treats as nothing to draw.
        if (item.GetChildren().Count == 0 || string.IsNullOrEmpty(formatter.GetLabelText()))
        {
            return RectangleF.Empty;
        }

        // The label sits to the left of the text, so the offset is negative whatever the sign of
        // the stored position: a position of 18 gives -18.
        labelOffset = -Math.Abs(formatter.GetLabelPosition());
        SizeF size = default(SizeF);
        Font font = null;
        FontHandle handle = null;
        if (!UsePsCoversion())
        {
            font = CreateFontForRun(formatter.GetCharacterFormat(), formatter.GetRenderOptions());
        }
        else
        {
            handle = MeasureFormatInMode(formatter.GetCharacterFormat(), formatter.GetRenderOptions());
        }

        if (formatter.IsPictureBullet())
        {
            SizeF textSize = UsePsCoversion()
                ? MeasureText(formatter.GetLabelText(), handle, null)
                : MeasureTextWithFont(formatter.GetLabelText(), font, null);
            SizeF pictureSize = GetPictureSize(formatter.GetPicture());
            // The picture is scaled uniformly to fit the label text's box: text 12x10 and picture
            // 24x40 give min(0.5, 0.25) = 0.25, so the picture becomes 6x10.
            float scale = Math.Min(textSize.Width / pictureSize.Width, textSize.Height / pictureSize.Height);
            if (scale != 1f)
            {
                size = new SizeF(pictureSize.Width * scale, pictureSize.Height * scale);
            }
        }
        else
        {
            size = UsePsCoversion()
                ? MeasureText(formatter.GetLabelText(), handle, null)
                : MeasureTextWithFont(formatter.GetLabelText(), font, null);
        }

        // Alignment moves the label further left: with offset -18 and a width of 10, Center gives
        // -23 and Right gives -28, while Left keeps -18.
        if (formatter.GetNumberAlignment() == ListNumberAlignment.Center)
        {
            labelOffset -= size.Width / 2f;
        }
        else if (formatter.GetNumberAlignment() == ListNumberAlignment.Right)
        {
            labelOffset -= size.Width;
        }

        float x = MeasureLeadingX(item) + labelOffset;
        float y = MeasureBaselineY(item);
        Font lineFont = null;
        float lineHeight = 0f;
        FontHandle lineHandle = null;
        if (!UsePsCoversion())
        {
            // The line height and the font of the line's tallest run are needed so that the label
            // can be lined up vertically with the first line.
            lineHeight = MeasureLineHeight(item, ref lineFont);
        }
        else
        {
            lineHeight = MeasureTallestHeight(item, ref lineHandle);
        }

        if (size.Height != lineHeight)
        {
            if (formatter.IsPictureBullet())
            {
                // Picture bullets are centred on the line: a 20-high picture on a 14-high line
                // moves up by 3.
                y -= (size.Height - lineHeight) / 2f;
            }
            else if ((lineFont != null || lineHandle != null) && (font != null || handle != null))
            {
                float labelAscent;
                float lineAscent;
                if (!UsePsCoversion())
                {
                    labelAscent = MeasureFontAscent(font);
                    lineAscent = MeasureFontAscent(lineFont);
                }
                else
                {
                    labelAscent = GetRunLeading(handle);
                    lineAscent = GetRunLeading(lineHandle);
                }
                y -= labelAscent - lineAscent;
            }
            else
            {
                y -= (size.Height - lineHeight) / 2f;
            }
        }

        // The formatter stores the computed X as part of measuring, so this runs even when the
        // caller only needs the rectangle.
        formatter.SetLabelX(x);
        return new RectangleF(x, y, size.Width, size.Height);
    }

    internal void RenderParagraph(Paragraph paragraph, LayoutItem item, bool isFirst)
    {
        float labelOffset = 0f;
        // labelOffset is filled in by the measurement and later gives the width of the box the
        // label text is drawn in.
        RectangleF bounds = MeasureListLabel(paragraph, item, ref labelOffset);
        if (bounds.IsEmpty)
        {
            return;
        }

        BaseDocumentFormatter formatter = item.GetElement().GetLayoutInfo() as BaseDocumentFormatter;
        float x = bounds.X;
        float y = bounds.Y;
        SizeF size = bounds.Size;
        if (formatter.IsPictureBullet())
        {
            // Picture bullets draw only the picture, with no tab leader after them.
            DrawPicture(formatter.GetPicture(), new RectangleF(x, y, size.Width, size.Height));
            return;
        }

        isListActive = true;
        DrawContext context = new DrawContext();
        context.Mode = RenderMode.Normal;
        // The text box is as wide as the distance from the label's left edge back to the text
        // start, i.e. the absolute label offset.
        DrawText(formatter.GetLabelText(), formatter.GetCharacterFormat(), paragraph.Format,
            new RectangleF(x, y, Math.Abs(labelOffset), size.Height), Math.Abs(labelOffset), context,
            formatter.GetRenderOptions());

        // A leader is drawn only when a following tab exists and its leader style is something
        // other than NoLeader.
        if (formatter.GetFollowingTab() == null)
        {
            return;
        }
        if (formatter.GetFollowingTab().GetLeader() == TabLeader.NoLeader)
        {
            return;
        }

        // labelEnd is where the label's right edge falls relative to the label position: position
        // 36, width 10 and offset -36 give 10.
        float labelEnd = formatter.GetLabelPosition() + size.Width + labelOffset;
        RectangleF lineBounds = item.GetChildren().GetAt(0).GetBounds();
        DrawListLabel(paragraph, formatter, labelEnd, lineBounds.X, y);
    }

    private void DrawPicture(DocPicture picture, RectangleF bounds)
    {
        // The picture is first run through ApplyPictureEffects at the target size, then drawn on
        // whichever graphics surface the current mode uses.
        Image image = ApplyPictureEffects(picture, bounds.Width, bounds.Height);
        if (UsePsCoversion())
        {
            GetPsGraphics().DrawImage(image, bounds);
            return;
        }
        GetGraphics().DrawImage(image, bounds);
    }

    private float MeasureLeadingX(LayoutItem item)
    {
        // Starts from the first line's X but moves to its first run when that run, a TextRange or
        // BookmarkStart, begins elsewhere, so the label offset is measured from where the text
        // starts.
        LayoutItem firstLine = item.GetChildren().GetAt(0);
        float x = firstLine.GetBounds().X;
        if (firstLine.GetElement() is Paragraph && firstLine.GetChildren().Count > 0)
        {
            LayoutItem firstChild = firstLine.GetChildren().GetAt(0);
            if (firstChild.GetBounds().X != x
                && (firstChild.GetElement() is TextRange || firstChild.GetElement() is BookmarkStart))
            {
                x = firstChild.GetBounds().X;
            }
        }
        return x;
    }

    private float MeasureBaselineY(LayoutItem item)
    {
        float top = MeasureItemTop(item);
        // The top is kept unless the first line holds one zero-width child and that line's type
        // name matches the decoded name.
        if (item.GetChildren().Count <= 1)
        {
            return top;
        }
        if (item.GetChildren().GetAt(0).GetChildren().Count != 1)
        {
            return top;
        }
        RectangleF firstBounds = item.GetChildren().GetAt(0).GetChildren().GetAt(0).GetBounds();
        if (firstBounds.Width != 0f)
        {
            return top;
        }
        if (!(item.GetChildren().GetAt(0).GetTypeName() == BookmarkStart.DecodeString("", 2)))
        {
            return top;
        }

        int lineIndex = 0;
        int index = 0;
        int count = item.GetChildren().Count;
        // Skips leading lines that hold exactly one zero-width child; if every line is like that,
        // lineIndex stays 0.
        while (index < count)
        {
            LayoutItem line = item.GetChildren().GetAt(index);
            if (line.GetChildren().Count != 1)
            {
                lineIndex = index;
                break;
            }
            RectangleF lineBounds = line.GetChildren().GetAt(0).GetBounds();
            if (lineBounds.Width != 0f)
            {
                lineIndex = index;
                break;
            }
            index++;
        }

        if (item.GetChildren().GetAt(lineIndex).GetChildren().Count <= 0)
        {
            return top;
        }
        RectangleF childBounds = item.GetChildren().GetAt(lineIndex).GetChildren().GetAt(0).GetBounds();
        // The Y of the first child of the first line with real content replaces the item's top.
        if (childBounds.Y != top)
        {
            top = item.GetChildren().GetAt(lineIndex).GetChildren().GetAt(0).GetBounds().Y;
        }
        return top;
    }

    private float MeasureLineHeight(LayoutItem item, ref Font font)
    {
        if (item == null)
        {
            return 0f;
        }

        float height;
        if (item.GetElement() is Paragraph)
        {
            height = item.GetBounds().Height;
        }
        else if (item.GetElement() is LayoutNode && (item.GetElement() as LayoutNode).GetSource() is Paragraph)
        {
            height = item.GetBounds().Height;
        }
        else
        {
            return 0f;
        }

        Paragraph paragraph = item.GetElement() is Paragraph
            ? item.GetElement() as Paragraph
            : (item.GetElement() as LayoutNode).GetSource() as Paragraph;
        // The paragraph-mark format is the default font; it is replaced by the font of each taller
        // TextRange found on the first line.
        font = CreateFont(paragraph.BreakCharacterFormat);
        LayoutItem firstLine = item.GetChildren().GetAt(0);
        float tallest = 0f;
        foreach (LayoutItem child in firstLine.GetChildren())
        {
            // Text fragments are unwrapped to their owning element so that split runs still count
            // as TextRange.
            LayoutItem2 element = child.GetElement() is TextFragment
                ? (child.GetElement() as TextFragment).GetOwner()
                : child.GetElement();
            if (element is TextRange && tallest < child.GetBounds().Height)
            {
                tallest = child.GetBounds().Height;
                font = CreateFontForRange(element as TextRange);
            }
        }

        // A tallest run that is positive and lower than the item wins: an item 40 high whose
        // tallest run is 14 gives 14.
        if (tallest > 0f && tallest < height)
        {
            height = tallest;
        }
        return height;
    }

    /// <summary>
    /// Does the same as MeasureLineHeight, but returns a FontHandle through MeasureFormat and
    /// MeasureRange for the UsePsCoversion() path.
    /// </summary>
    private float MeasureTallestHeight(LayoutItem item, ref FontHandle handle)
    {
        if (item == null)
        {
            return 0f;
        }

        float height;
        if (item.GetElement() is Paragraph)
        {
            height = item.GetBounds().Height;
        }
        else if (item.GetElement() is LayoutNode && (item.GetElement() as LayoutNode).GetSource() is Paragraph)
        {
            height = item.GetBounds().Height;
        }
        else
        {
            return 0f;
        }

        Paragraph paragraph = item.GetElement() is Paragraph
            ? item.GetElement() as Paragraph
            : (item.GetElement() as LayoutNode).GetSource() as Paragraph;
        handle = MeasureFormat(paragraph.BreakCharacterFormat);
        LayoutItem firstLine = item.GetChildren().GetAt(0);
        float tallest = 0f;
        foreach (LayoutItem child in firstLine.GetChildren())
        {
            LayoutItem2 element = child.GetElement() is TextFragment
                ? (child.GetElement() as TextFragment).GetOwner()
                : child.GetElement();
            if (element is TextRange && tallest < child.GetBounds().Height)
            {
                tallest = child.GetBounds().Height;
                handle = MeasureRange(element as TextRange);
            }
        }

        if (tallest > 0f && tallest < height)
        {
            height = tallest;
        }
        return height;
    }

    private void DrawListLabel(Paragraph paragraph, BaseDocumentFormatter formatter, float labelEnd, float tabX, float y)
    {
        // The leader text comes from ResolveText; an empty result means no leader is drawn.
        string leader = ResolveText(formatter);
        if (leader == string.Empty)
        {
            return;
        }

        float leaderWidth;
        if (UsePsCoversion())
        {
            leaderWidth = MeasureText(leader, MeasureFormat(formatter.GetCharacterFormat()), null).Width;
        }
        else
        {
            leaderWidth = MeasureTextWithFont(leader, formatter.GetCharacterFormat().Font, null).Width;
        }

        // span is the room left between the label's end, rounded up to a whole number of leader
        // widths, and the label position: position 36, labelEnd 10 and width 4 give 36 - 3 * 4 =
        // 24.
        float span = formatter.GetLabelPosition() - (float)Math.Ceiling(labelEnd / leaderWidth) * leaderWidth;
        string fill = string.Empty;
        // Only whole leader repeats fit: a span of 24 with width 4 builds six copies of the
        // leader.
        int count = (int)Math.Floor(span / leaderWidth);
        for (int i = 0; i < count; i++)
        {
            fill += leader;
        }

        SizeF fillSize = UsePsCoversion()
            ? MeasureText(fill, MeasureFormat(formatter.GetCharacterFormat()), null)
            : MeasureTextWithFont(fill, formatter.GetCharacterFormat().Font, null);
        DrawContext context = new DrawContext();
        context.Mode = RenderMode.Normal;
        // The fill is drawn so that it ends at the tab position, starting span units to the left
        // of the first line's X.
        DrawText(fill, formatter.GetCharacterFormat(), paragraph.Format,
            new RectangleF(tabX - span, y, fillSize.Width, fillSize.Height), fillSize.Width, context);
    }
}
