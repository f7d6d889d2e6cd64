using System;
using System.Drawing;
using Spire.CompoundFile.Doc;
using WelriTec;
using WelriTec.Documents;
using WelriTec.Fields;
using WelriTec.Rendering;
using Spire.Layouting;

internal partial class DocumentPainter : DocumentLayouter, IDisposable
{
    #region Paragraph

    /// <summary>
    /// Draws the list number or the picture bullet of the paragraph.
    /// </summary>
    /// <param name="paragraph">The owner paragraph.</param>
    /// <param name="block">The laid out paragraph block.</param>
    /// <param name="isLastLevel">True if the current level is the last level.</param>
    internal void DrawListNumber(Paragraph paragraph, LayoutBlock block, bool isLastLevel)
    {
        ParagraphLayoutInfo info = block.Owner.GetLayoutInfo() as ParagraphLayoutInfo;
        if (block.Children.Count == 0 || string.IsNullOrEmpty(info.ListText))
            return;

        // The number sits to the left of where the text starts, so the offset begins at minus the
        // absolute list width; a ListWidth of 18 gives -18.
        float offset = -Math.Abs(info.ListWidth);
        SizeF size = default(SizeF);
        Font numberFont = ResolveFontForCategory(info.CharacterFormat, info.CharacterCategory);
        if (info.IsPictureBullet)
        {
            SizeF textSize = MeasureText(info.ListText, numberFont, null);
            SizeF pictureSize = GetScaledPictureSize(info.PictureBullet);
            // The picture is scaled to fit the measured text box while keeping its aspect ratio,
            // using the smaller ratio. For text 12x14 and a picture 24x20, the ratios are 0.5 and
            // 0.7, so scale is 0.5 and the size is 12x10.
            float scale = Math.Min(textSize.Width / pictureSize.Width, textSize.Height / pictureSize.Height);
            if (scale != 1f)
                size = new SizeF(pictureSize.Width * scale, pictureSize.Height * scale);
        }
        else
        {
            size = MeasureText(info.ListText, numberFont, null);
        }

        // Center alignment moves the number left by half its width and right alignment by all of
        // it; other alignments keep the offset. With offset -18 and width 10, right alignment
        // gives -28.
        switch (info.NumberAlignment)
        {
            case ListNumberAlignment.Center:
                offset -= size.Width / 2f;
                break;
            case ListNumberAlignment.Right:
                offset -= size.Width;
                break;
        }

        float x = GetLeadingOffset(block) + offset;
        float y = GetNestedIndent(block);
        Font lineFont = null;
        // lineFont is filled by reference with the font of the tallest text run in the first line,
        // or else with the paragraph break font.
        float lineHeight = MeasureTextHeight(block, ref lineFont);
        // Text numbers are shifted by the difference in font heights so their baselines match the
        // line. Pictures are centered instead: size height 10 against line height 14 makes y -=
        // -2, moving the picture down by 2.
        if (size.Height != lineHeight)
        {
            if (!info.IsPictureBullet && lineFont != null && numberFont != null)
                y -= GetFontHeight(numberFont) - GetFontHeight(lineFont);
            else
                y -= (size.Height - lineHeight) / 2f;
        }

        // NumberX is recorded before the branch, so it is set for both picture bullets and text
        // numbers.
        info.NumberX = x;
        if (info.IsPictureBullet)
        {
            DrawPicture(info.PictureBullet, new RectangleF(x, y, size.Width, size.Height));
            return;
        }

        IsListFormatted = true;
        CellLayoutInfo2 layoutInfo = new CellLayoutInfo2();
        layoutInfo.TextDirection = DrawingTextDirection.Horizontal;
        // The rectangle width is the absolute offset, which includes the alignment shift.
        DrawTextRunCategorized(info.ListText, info.CharacterFormat, paragraph.Format,
            new RectangleF(x, y, Math.Abs(offset), size.Height), Math.Abs(offset), layoutInfo, info.CharacterCategory);

        if (info.Tab == null || info.Tab.TabLeader == TabLeader.NoLeader)
            return;
        // The third argument is the space the number takes inside the list width. With ListWidth
        // 18 and width 10, left alignment gives 18+10-18=10, center gives 5 and right gives 0.
        DrawWrappedText(paragraph, info, info.ListWidth + size.Width + offset, block.Children[0].Bounds.X, y);
    }

    /// <summary>
    /// Gets the left position of the first line's text.
    /// </summary>
    private float GetLeadingOffset(LayoutBlock block)
    {
        // The first line's X is the default left edge. It is replaced by the first child's X when
        // that child is a text range or bookmark start placed elsewhere.
        LayoutBlock line = block.Children[0];
        float left = line.Bounds.X;
        if (line.Owner is Paragraph && line.Children.Count > 0)
        {
            LayoutBlock first = line.Children[0];
            if (first.Bounds.X != left && (first.Owner is TextRange || first.Owner is BookmarkStart))
                left = first.Bounds.X;
        }
        return left;
    }

    /// <summary>
    /// Gets the top position of the first line that holds visible content.
    /// </summary>
    private float GetNestedIndent(LayoutBlock block)
    {
        float top = GetTopOffset(block);
        // The search runs only when there are several lines and the first line holds a single
        // zero-width child with the matching label. It picks the first line that is not such a
        // placeholder; if every line is one, index stays 0.
        if (block.Children.Count > 1
            && block.Children[0].Children.Count == 1
            && block.Children[0].Children[0].Bounds.Width == 0f
            && block.Children[0].Label == ClipboardData.DecryptString("", 19))
        {
            int index = 0;
            for (int i = 0; i < block.Children.Count; i++)
            {
                LayoutBlock child = block.Children[i];
                if (child.Children.Count == 1 && child.Children[0].Bounds.Width == 0f)
                    continue;
                index = i;
                break;
            }
            // The top moves to that line's first child only if it has children; otherwise the
            // GetTopOffset value is kept.
            if (block.Children[index].Children.Count > 0)
                top = block.Children[index].Children[0].Bounds.Y;
        }
        return top;
    }

    /// <summary>
    /// Measures the height of the highest text run in the first line.
    /// </summary>
    private float MeasureTextHeight(LayoutBlock block, ref Font font)
    {
        // For a null block or an unrelated owner, the method returns 0 without touching the font.
        if (block == null)
            return 0f;

        Paragraph paragraph;
        if (block.Owner is Paragraph)
            paragraph = block.Owner as Paragraph;
        else if (block.Owner is ChildWindow && (block.Owner as ChildWindow).Parent is Paragraph)
            paragraph = (block.Owner as ChildWindow).Parent as Paragraph;
        else
            return 0f;

        float height = block.Bounds.Height;
        font = GetAsciiFont(paragraph.BreakCharacterFormat);
        float maxHeight = 0f;
        // The loop reads block.Children[0], so the block needs at least one line; DrawListNumber
        // ensures this before calling.
        foreach (LayoutBlock child in block.Children[0].Children)
        {
            if (child.Owner is TextRange && maxHeight < child.Bounds.Height)
            {
                maxHeight = child.Bounds.Height;
                font = GetRunFont(child.Owner as TextRange);
            }
        }
        // The tallest run only lowers the height. A taller run, or no text runs at all, keeps the
        // block height.
        if (maxHeight > 0f && maxHeight < height)
            height = maxHeight;
        return height;
    }

    /// <summary>
    /// Draws the tab leader between the list number and the paragraph text.
    /// </summary>
    private void DrawWrappedText(Paragraph paragraph, ParagraphLayoutInfo info, float numberWidth, float x, float y)
    {
        string leader = GetTabLeaderText(info);
        if (leader == string.Empty)
            return;

        float leaderWidth = MeasureText(leader, info.CharacterFormat.Font, null).Width;
        // The number's width is rounded up to whole leader characters, and the rest of the list
        // width is filled. With ListWidth 36, numberWidth 10 and leaderWidth 4: ceil(2.5)*4=12,
        // remaining is 24, and 6 leader characters are drawn.
        float remaining = info.ListWidth - (float)Math.Ceiling((double)(numberWidth / leaderWidth)) * leaderWidth;
        string text = string.Empty;
        int count = (int)Math.Floor((double)(remaining / leaderWidth));
        for (int i = 0; i < count; i++)
        {
            text += leader;
        }

        SizeF size = MeasureText(text, info.CharacterFormat.Font, null);
        CellLayoutInfo2 layoutInfo = new CellLayoutInfo2();
        layoutInfo.TextDirection = DrawingTextDirection.Horizontal;
        // The leader is drawn starting at x minus remaining, so it runs up to the first line's
        // text start.
        DrawTextRun(text, info.CharacterFormat, paragraph.Format,
            new RectangleF(x - remaining, y, size.Width, size.Height), size.Width, layoutInfo);
    }

    /// <summary>
    /// Gets the leader character of the list tab.
    /// </summary>
    private string GetTabLeaderText(ParagraphLayoutInfo info)
    {
        string text = string.Empty;
        // Leader kinds not listed here yield an empty string, which makes DrawWrappedText draw
        // nothing.
        switch (info.Tab.TabLeader)
        {
            case TabLeader.Dotted:
                text = ClipboardData.DecryptString("", 7);
                break;
            case TabLeader.Hyphenated:
                text = ClipboardData.DecryptString("", 7);
                break;
            case TabLeader.Single:
                text = ClipboardData.DecryptString("", 7);
                break;
        }
        return text;
    }

    /// <summary>
    /// Gets the top position of the first inline content of the block.
    /// </summary>
    private float GetTopOffset(LayoutBlock block)
    {
        // Returns the Y of the first inline child: a text range or segment, an inline picture, or
        // an inline text-box table. For a nested paragraph it returns that paragraph's result.
        // With no match, it falls back to the block's own Y.
        for (int i = 0; i < block.Children.Count; i++)
        {
            LayoutBlock child = block.Children[i];
            if (child.Owner is TextRange || child.Owner is TextSegment)
                return child.Bounds.Y;
            if (child.Owner is DocPicture && (child.Owner as DocPicture).TextWrappingStyle == TextWrappingStyle.Inline)
                return child.Bounds.Y;
            if (child.Owner is Table && (child.Owner as Table).IsTextBox
                && (child.Owner as Table).TextBoxFormat.TextWrappingStyle == TextWrappingStyle.Inline)
                return child.Bounds.Y;
            if (child.Owner is Paragraph)
                return GetTopOffset(child);
        }
        return block.Bounds.Y;
    }

    /// <summary>
    /// Determines whether the paragraph has neither text nor items.
    /// </summary>
    internal bool IsEmptyParagraph(Paragraph paragraph)
    {
        // A null paragraph counts as not empty; both empty text and zero items are required.
        return paragraph != null && paragraph.Text == "" && paragraph.Items.Count == 0;
    }

    #endregion

    #region DocPicture

    private void DrawPicture(DocPicture picture, RectangleF rect)
    {
        // The picture, with its effects applied, is stretched to fill the given rectangle.
        Image image = ApplyPictureEffects(picture);
        Canvas.DrawImage(image, rect);
    }

    #endregion
}
