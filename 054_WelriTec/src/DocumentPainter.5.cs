/*
 * Computes line geometry for paragraph layout blocks: the width left on a line, trimming of
 * trailing blank text runs, and vertical placement of a line's children under exact or minimum
 * line spacing. CalculateRemainingWidth works out the right edge the line's content reaches and
 * subtracts it from the block limit and the paragraph's right margin. TrimEmptyTextRanges walks a
 * line backwards, shrinking or dropping trailing runs, and refits the block only when a child was
 * removed. ApplyLineSpacing picks a shift per child from the spacing rule and hands
 * non-compatibility Exactly cases to AlignVertically.
 */
using System;
using System.Drawing;
using WelriTec;
using WelriTec.Documents;
using WelriTec.Fields;

internal partial class DocumentPainter : DocumentLayouter, IDisposable
{
    /// <summary>
    /// Returns Limit minus the rightmost content edge minus the paragraph's right margin; e.g.
    /// Limit 500, edge 380, margin 20 gives 100. It also flags the first child as kept together and
    /// the last as split, even on the early single-child path.
    /// </summary>
    internal double CalculateRemainingWidth(LayoutBlock layoutInfo)
    {
        ParagraphLayoutInfo rp = layoutInfo.Owner.GetLayoutInfo() as ParagraphLayoutInfo;
        double remainingWidth = 0;
        float rightPosition = 0;
        int x = layoutInfo.Children.Count;
        int index = 0;
        float indent = 0;

        // With no children neither flag is touched, and the block's own right edge is used below.
        if (x > 0)
        {
            layoutInfo.Children[0].IsKeptTogether = true;
            layoutInfo.Children[x - 1].IsSplit = true;
        }

        // With zero or one child the block's own bounds stand in for the content edge.
        if (x <= 1)
        {
            remainingWidth = layoutInfo.Limit - layoutInfo.Bounds.Right - rp.Margins.Right;
            return remainingWidth;
        }

        for (int i = 0; i < x; i++)
        {
            LayoutBlock child = layoutInfo.Children[i];

            // Inline text-box tables and inline pictures only record their right edge. They are
            // not in the owner list below, so the loop then moves on without reaching the tab or
            // bounds logic.
            if (child.Owner is Table && (child.Owner as Table).IsTextBox
                && ((child.Owner as Table).TextBox as WelriTec.Fields.TextBox).ShapeInfo != null
                && (child.Owner as Table).TextBoxFormat.TextWrappingStyle == TextWrappingStyle.Inline)
            {
                rightPosition = child.Bounds.Right;
            }

            if (child.Owner is DocPicture && (child.Owner as DocPicture).TextWrappingStyle == TextWrappingStyle.Inline)
            {
                rightPosition = child.Bounds.Right;
            }

            // Only text ranges, segments, OLE objects and bookmarks go on to the tab check and the
            // final bounds update. Other owners keep the last recorded edge.
            if (!(child.Owner is TextRange || child.Owner is TextSegment || child.Owner is DocOleObject
                || child.Owner is BookmarkStart || child.Owner is BookmarkEnd))
            {
                continue;
            }

            // Only centred or right-aligned paragraphs measure a right or centred tab to its stop.
            // Otherwise the child's bounds alone set the edge.
            if (rp.Alignment == Spire.Layouting.HorizontalAlignment.Center || rp.Alignment == Spire.Layouting.HorizontalAlignment.Right)
            {
                TabStopLayout tab = child.Owner.GetLayoutInfo() as TabStopLayout;
                if (tab != null && (child.TabAlignment == WelriTec.Documents.TabJustification.Right
                    || child.TabAlignment == WelriTec.Documents.TabJustification.Centered))
                {
                    index = i;
                    if (i < x - 1)
                    {
                        // When children follow the tab, the index is taken from FindTabOwnerIndex.
                        // The tab-based edge is applied only when that index is the last child.
                        index = FindTabOwnerIndex(layoutInfo, i + 1);
                    }

                    // The base spacing is used when it is nonzero. Otherwise the indent is the
                    // distance from the child's X to the current stop position.
                    indent = tab.GetBaseSpacing() != 0f
                        ? tab.GetBaseSpacing()
                        : tab.currentStop.Position - child.Bounds.X;

                    if (index == x - 1)
                    {
                        rightPosition = child.Bounds.Left + indent;
                        // When the stop lies past the last child's right edge, the loop stops so
                        // that this edge is kept and not overwritten below.
                        if (rightPosition > layoutInfo.Children[layoutInfo.Children.Count - 1].Bounds.Right)
                        {
                            break;
                        }
                    }
                }
            }

            RectangleF rect = child.Bounds;
            // A negative width means the bounds run leftwards, so Left is the true far edge.
            rightPosition = rect.Width < 0f ? rect.Left : rect.Right;
        }

        remainingWidth = layoutInfo.Limit - rightPosition - rp.Margins.Right;
        return remainingWidth;
    }

    /// <summary>
    /// Starting from the last child, each text run that is empty or ends with the helper's suffix
    /// is trimmed. The walk stops at the first non-text owner or the first run with other text, and
    /// it never removes the final child.
    /// </summary>
    private void TrimEmptyTextRanges(LayoutBlock layoutInfo)
    {
        if (layoutInfo == null || layoutInfo.Children.Count <= 0)
            return;

        bool remove = false;
        for (int rrc = layoutInfo.Children.Count - 1; rrc >= 0; rrc--)
        {
            LayoutBlock childLayoutInfo = layoutInfo.Children[rrc];
            if (!(childLayoutInfo.Owner is TextRange || childLayoutInfo.Owner is TextSegment))
            {
                break;
            }

            string text =
                childLayoutInfo.Owner is TextRange ? (childLayoutInfo.Owner as TextRange).Text :
                childLayoutInfo.Owner is TextSegment ? (childLayoutInfo.Owner as TextSegment).Text : string.Empty;

            // An empty run is dropped outright while another child remains. With one child left
            // the walk ends.
            if (string.IsNullOrEmpty(text))
            {
                if (layoutInfo.Children.Count <= 1)
                    break;
                layoutInfo.Children.Remove(childLayoutInfo);
                remove = true;
                continue;
            }

            if (!text.EndsWith(Spire.CompoundFile.Doc.ClipboardData.b("", 18)))
            {
                break;
            }

            TextRange textRange =
                childLayoutInfo.Owner is TextRange ? childLayoutInfo.Owner as TextRange :
                childLayoutInfo.Owner is TextSegment ? (childLayoutInfo.Owner as TextSegment).Range as TextRange : null;

            if (textRange == null)
                continue;

            // Trailing spaces are cut and the width is measured again, so the bounds match the
            // visible glyphs.
            text = text.TrimEnd(' ');
            SizeF stringSize = MeasureText(textRange, text);
            childLayoutInfo.Bounds = new RectangleF(childLayoutInfo.Bounds.Location, new SizeF(stringSize.Width, childLayoutInfo.Bounds.Height));

            // The run still holds text after trimming, so it stays with its narrower bounds and
            // the walk ends.
            if (text.Length > 0)
                break;

            if (layoutInfo.Children.Count > 1)
            {
                layoutInfo.Children.Remove(childLayoutInfo);
                remove = true;
            }
        }

        // FitWidth runs only after a removal; a run that was only narrowed does not trigger it.
        if (!remove) return;

        layoutInfo.FitWidth();
    }

    /// <summary>
    /// Finds the paragraph directly or through a ChildWindow parent and returns for any other
    /// owner. The sign of LineSpacing is dropped, so only its magnitude sets the line height.
    /// </summary>
    private void ApplyLineSpacing(LayoutBlock lineLayout, bool inline)
    {
        Paragraph paragraph = lineLayout.Owner is Paragraph
            ? lineLayout.Owner as Paragraph
            : lineLayout.Owner is ChildWindow ? (lineLayout.Owner as ChildWindow).Parent as Paragraph : null;

        if (paragraph == null)
            return;

        int count = lineLayout.Children.Count;

        if (paragraph.Format.LineSpacingRule == LineSpacingRule.Exactly)
        {
            float lineHeight = Math.Abs(paragraph.Format.LineSpacing);
            float floatingHeight = MeasureFloatingHeight(lineLayout);
            FontMetrics fontMetrics = lineLayout.Metrics;

            // A height that is zero, negative or NaN makes the ratios below meaningless, so the
            // line is left as laid out.
            if (!(fontMetrics.Height > 0d) || !(floatingHeight > 0f))
                return;

            // When the measured height is more than 1.2 times the font height, the descent is
            // added to it.
            if (floatingHeight / fontMetrics.Height > 1.2f)
                floatingHeight += (float)fontMetrics.Descent;

            for (int i = 0; i < count; i++)
            {
                LayoutBlock cl = lineLayout.Children[i];

                if (cl.Owner is BookmarkStart || cl.Owner is BookmarkEnd)
                    continue;

                if (cl.Owner is DocPicture && (cl.Owner as DocPicture).TextWrappingStyle != TextWrappingStyle.Inline)
                    continue;

                // Example with lineHeight 20, ascent 8, descent 2 and floatingHeight 12: the ratio
                // is 0.8 and the offset is 10. The child moves down 16 - 10 = 6, less its
                // character position.
                if (paragraph.Document.Settings.Compatibility.IsEnabled(CompatibilityOptions.DontMakeSpaceForUL))
                {
                    float positionInLayoutArea = cl.Owner is ParagraphBase
                        ? (cl.Owner as ParagraphBase).ParaItemCharFormat.Position
                        : 0f;
                    float fontAscent = (float)(fontMetrics.Ascent / (fontMetrics.Ascent + fontMetrics.Descent));
                    float offset = floatingHeight - (float)fontMetrics.Descent;
                    RectangleF rect = cl.Bounds;
                    cl.Bounds = new RectangleF(rect.X, rect.Y + (lineHeight * fontAscent - offset) - positionInLayoutArea, rect.Width, rect.Height);
                }
                else
                {
                    AlignVertically(lineHeight, floatingHeight, cl, paragraph, fontMetrics);
                }
            }
        }
        else if (paragraph.Format.LineSpacingRule == LineSpacingRule.AtLeast)
        {
            float lineHeight = Math.Abs(paragraph.Format.LineSpacing);

            for (int i = 0; i < count; i++)
            {
                LayoutBlock cl = lineLayout.Children[i];
                RectangleF rect = cl.Bounds;

                // Children already as tall as the minimum are left alone. Only text and inline
                // pictures are shifted.
                if (!(rect.Height < lineHeight))
                    continue;

                bool isText = cl.Owner is TextRange || cl.Owner is TextSegment;
                if (!isText && !(cl.Owner is DocPicture && (cl.Owner as DocPicture).TextWrappingStyle == TextWrappingStyle.Inline))
                    continue;

                float fontAscent = 1f;
                if (isText)
                {
                    TextRange textRange = cl.Owner is TextRange
                        ? cl.Owner as TextRange
                        : (cl.Owner as TextSegment).Range as TextRange;
                    FontMetrics fontMetrics = GetFontMetrics(textRange);
                    fontAscent = (float)(fontMetrics.Ascent / (fontMetrics.Ascent + fontMetrics.Descent));
                }

                cl.Bounds = new RectangleF(cl.Bounds.X, cl.Bounds.Y + (lineHeight - cl.Bounds.Height) * fontAscent, cl.Bounds.Width, cl.Bounds.Height);
            }
        }
    }

    /// <summary>
    /// Shifts one child within an exact line height by the text-alignment mode. Any mode not listed
    /// leaves the bounds unchanged.
    /// </summary>
    private void AlignVertically(float lineHeight, float contentHeight, LayoutBlock childLayout, Paragraph paragraph, FontMetrics fontMetrics)
    {
        switch (paragraph.Format.TextAlignment)
        {
            case TextAlignment.Center:
                childLayout.Bounds = new RectangleF(childLayout.Bounds.X, childLayout.Bounds.Y + (lineHeight - contentHeight) / 2f, childLayout.Bounds.Width, childLayout.Bounds.Height);
                break;
            case TextAlignment.Baseline:
            case TextAlignment.Auto:
                {
                    float fontAscent = (float)(fontMetrics.Ascent / (fontMetrics.Ascent + fontMetrics.Descent));
                    float offset = contentHeight - (float)fontMetrics.Descent;
                    RectangleF rect = childLayout.Bounds;
                    // This is the same baseline formula as the compatibility branch, but without
                    // the character-position term.
                    childLayout.Bounds = new RectangleF(rect.X, rect.Y + (lineHeight * fontAscent - offset), rect.Width, rect.Height);
                    break;
                }
            case TextAlignment.Bottom:
                // Bottom alignment adds the whole slack, so the content's lower edge meets the
                // line's.
                childLayout.Bounds = new RectangleF(childLayout.Bounds.X, childLayout.Bounds.Y + (lineHeight - contentHeight), childLayout.Bounds.Width, childLayout.Bounds.Height);
                break;
        }
    }
}
