/*
 * Adjusts lines that have already been split into child layout items. It measures the free width
 * left to the right of a line's content, trims trailing spaces off the last text runs, and moves
 * children vertically for at-least and exact line spacing. MeasureTrailingSpace uses
 * FindVisibleIndex, which relies on ShouldSkipElement to step past blank text, bookmarks, breaks
 * and floating shapes. Each method rewrites children's bounds in place, so callers see the changed
 * geometry afterwards.
 */
using System;
using System.Drawing;
using WelriTec;
using WelriTec.Documents;
using WelriTec.Fields;

internal partial class FontResolver : PageLayouter, IDisposable
{
    /// <summary>
    /// Returns the gap between the content's right edge and the line's right limit, less the
    /// formatter's right padding. For example, a line right of 500, content ending at 420 and
    /// padding 10 give 70. The loop keeps a running right edge that each qualifying child updates,
    /// so the last one to set it wins unless a break ends the scan early.
    /// </summary>
    internal double MeasureTrailingSpace(LayoutItem item)
    {
        BaseDocumentFormatter formatter = item.GetContent().GetFormatter() as BaseDocumentFormatter;
        LayoutItemList children = item.GetChildren();
        float right = 0f;
        int count = children.Count;
        if (count > 0)
        {
            // The flags are set before the early return below, so a single child is marked as both
            // first and last.
            children.GetItem(0).SetIsFirst(true);
            children.GetItem(count - 1).SetIsLast(true);
        }
        if (count <= 1)
        {
            // With zero or one child, the line's own bounds stand in for the content's right edge.
            return item.GetLineRight() - item.GetBounds().Right - formatter.GetPaddings().GetRight();
        }
        for (int i = 0; i < count; i++)
        {
            LayoutItem child = children.GetItem(i);
            object content = child.GetContent();
            Table table = content as Table;
            // Inline text boxes and inline pictures set the running edge, but the text-like check
            // below then skips them.
            if (table != null && table.IsTextBox
                && (table.TextBox as WelriTec.Fields.TextBox).ShapeInfo != null
                && table.TextBoxFormat.TextWrappingStyle == TextWrappingStyle.Inline)
            {
                right = child.GetBounds().Right;
            }
            DocPicture picture = content as DocPicture;
            if (picture != null && picture.TextWrappingStyle == TextWrappingStyle.Inline)
            {
                right = child.GetBounds().Right;
            }
            // Only text, fragments, OLE objects and bookmarks reach the context-specific handling;
            // every other child goes no further.
            bool isInlineItem = content is TextRange || content is TextFragment || content is DocOleObject
                || content is BookmarkStart || content is BookmarkEnd;
            if (!isInlineItem)
            {
                continue;
            }
            // The kind comes from the line's formatter, not the child's, so every child in the
            // loop takes the same branch.
            ContextKind kind = formatter.GetKind();
            if (kind == ContextKind.Frame || kind == ContextKind.Cell)
            {
                FrameLayoutContext frame = child.GetContent().GetFormatter() as FrameLayoutContext;
                if (frame != null)
                {
                    AlignmentMode alignment = child.GetAlignment();
                    // Right- or center-aligned content in a frame or cell is measured against the
                    // frame's extent rather than its glyph bounds.
                    if (alignment == AlignmentMode.Right || alignment == AlignmentMode.Center)
                    {
                        int alignedIndex = i;
                        if (i < count - 1)
                        {
                            // For the last child, alignedIndex stays i; otherwise FindNextIndex
                            // searches from i+1, and the frame width is applied only when the
                            // result is the last child.
                            alignedIndex = FindNextIndex(item, i + 1);
                        }
                        float frameWidth;
                        if (frame.GetFrameWidth() != 0f)
                        {
                            frameWidth = frame.GetFrameWidth();
                        }
                        else
                        {
                            // A zero frame width falls back to the distance from this child's left
                            // edge to the frame's right edge.
                            frameWidth = frame.Frame.GetRight() - child.GetBounds().X;
                        }
                        if (alignedIndex == count - 1)
                        {
                            right = child.GetBounds().Left + frameWidth;
                            // The scan stops only when the frame-derived edge passes the last
                            // child's right edge; otherwise the bounds step below overwrites it.
                            if (right > children.GetItem(children.Count - 1).GetBounds().Right)
                            {
                                break;
                            }
                        }
                    }
                }
            }
            else if (kind == ContextKind.Section)
            {
                // In a section, the edge comes from the last child that ShouldSkipElement does not
                // skip, found by walking backward from the end, and the loop ends at the first
                // text-like child.
                int lastIndex = FindVisibleIndex(children, children.GetItem(count - 1), false);
                right = children.GetItem(lastIndex).GetBounds().Right;
                break;
            }
            RectangleF bounds = child.GetBounds();
            // With a negative width, the child's left edge is used as the end.
            if (bounds.Width < 0f)
            {
                right = bounds.Left;
            }
            else
            {
                right = bounds.Right;
            }
        }
        return item.GetLineRight() - right - formatter.GetPaddings().GetRight();
    }

    /// <summary>
    /// Steps through GetNext or GetPrevious while ShouldSkipElement holds, and returns the index in
    /// list of the first item that is not skipped. If the walk runs off the end, the starting
    /// item's index is returned instead.
    /// </summary>
    internal int FindVisibleIndex(LayoutItemList list, LayoutItem item, bool forward)
    {
        LayoutItem current = item;
        while (current != null && ShouldSkipElement(current, forward))
        {
            current = forward ? current.GetNext() : current.GetPrevious();
        }
        if (current == null)
        {
            current = item;
        }
        return list.IndexOf(current);
    }

    /// <summary>
    /// Forward trims leading spaces and backward trims trailing ones. Only the space character
    /// counts, not tabs or other whitespace.
    /// </summary>
    private bool ShouldSkipElement(LayoutItem item, bool forward)
    {
        TextRange range = item.GetContent() as TextRange;
        TextFragment fragment = item.GetContent() as TextFragment;
        char[] spaces = new char[] { ' ' };
        if (fragment != null)
        {
            string fragmentText = fragment.GetText();
            if (fragmentText == null)
            {
                return false;
            }
            // A fragment is skipped when its text is empty or only spaces. "  a" trims to "a" and
            // is kept, while "   " trims to "" and is skipped. Null text is never skipped.
            string trimmedFragment = forward ? fragmentText.TrimStart(spaces) : fragmentText.TrimEnd(spaces);
            if (fragmentText == trimmedFragment && !string.IsNullOrEmpty(fragmentText))
            {
                return false;
            }
            return trimmedFragment.Length <= 0;
        }
        // A text form field not followed by a text range is skipped; one that is followed falls
        // through to the checks below.
        if (item.GetContent() is TextFormField)
        {
            if (item.GetNext() == null || !(item.GetNext().GetContent() is TextRange))
            {
                return true;
            }
        }
        if (item.GetContent() is Field)
        {
            return false;
        }
        if (range != null)
        {
            string text = range.Text;
            if (text == null)
            {
                return false;
            }
            string trimmed = forward ? text.TrimStart(spaces) : text.TrimEnd(spaces);
            if (text == trimmed && !string.IsNullOrEmpty(text))
            {
                return false;
            }
            return trimmed.Length <= 0;
        }
        // Shapes in front of or behind text are skipped; other wrapping styles are kept.
        if (item.GetContent() is ShapeObject)
        {
            ShapeObject shape = item.GetContent() as ShapeObject;
            return shape.TextWrappingStyle == TextWrappingStyle.InFrontOfText
                || shape.TextWrappingStyle == TextWrappingStyle.Behind;
        }
        return item.GetContent() is BookmarkStart || item.GetContent() is BookmarkEnd || item.GetContent() is Break;
    }

    /// <summary>
    /// Walks the line's children from the end, stopping at the first that is not a text range or
    /// fragment. Each trailing text child is narrowed so its width excludes trailing spaces.
    /// </summary>
    private void RepositionTrailingText(LayoutItem item)
    {
        if (item == null)
        {
            return;
        }
        LayoutItemList children = item.GetChildren();
        if (children.Count <= 0)
        {
            return;
        }
        bool removed = false;
        // Iterating backward lets Remove drop the current child without shifting indexes still to
        // be visited.
        for (int i = children.Count - 1; i >= 0; i--)
        {
            LayoutItem child = children.GetItem(i);
            object content = child.GetContent();
            if (!(content is TextRange) && !(content is TextFragment))
            {
                break;
            }
            string text;
            if (content is TextRange)
            {
                text = (content as TextRange).Text;
            }
            else if (content is TextFragment)
            {
                text = (content as TextFragment).GetText();
            }
            else
            {
                text = string.Empty;
            }
            if (string.IsNullOrEmpty(text))
            {
                // The last remaining child is never removed, so the line keeps at least one item.
                if (children.Count <= 1)
                {
                    break;
                }
                children.Remove(child);
                removed = true;
                continue;
            }
            if (!text.EndsWith(""))
            {
                break;
            }
            TextRange range;
            if (content is TextRange)
            {
                range = content as TextRange;
            }
            else if (content is TextFragment)
            {
                // Fragments are measured with their source range's formatting; a fragment without
                // a TextRange source is left unchanged.
                range = (content as TextFragment).GetSource() as TextRange;
            }
            else
            {
                range = null;
            }
            if (range == null)
            {
                continue;
            }
            text = text.TrimEnd(new char[] { ' ' });
            // Location and height are kept; only the width becomes the measured width of the
            // trimmed text.
            SizeF size = MeasureTextSize(range, text);
            RectangleF bounds = child.GetBounds();
            child.SetBounds(new RectangleF(bounds.Location, new SizeF(size.Width, bounds.Height)));
            // Once a child still holds text after trimming, no earlier child is trailing space, so
            // the walk stops.
            if (text.Length > 0)
            {
                break;
            }
            if (children.Count <= 1)
            {
                continue;
            }
            children.Remove(child);
            removed = true;
        }
        if (removed)
        {
            // Recalculate runs only after removals, since width changes are written straight into
            // the child bounds.
            item.Recalculate();
        }
    }

    /// <summary>
    /// Moves each visible child vertically to honour the paragraph's at-least or exact line
    /// spacing. Lines with other rules, or not tied to a paragraph, are left alone.
    /// </summary>
    private void ApplyParagraphSpacing(LayoutItem item, bool option)
    {
        Paragraph paragraph;
        if (item.GetContent() is Paragraph)
        {
            paragraph = item.GetContent() as Paragraph;
        }
        else if (item.GetContent() is LayoutNode && (item.GetContent() as LayoutNode).GetOwner() is Paragraph)
        {
            paragraph = (item.GetContent() as LayoutNode).GetOwner() as Paragraph;
        }
        else
        {
            paragraph = null;
        }
        if (paragraph == null)
        {
            return;
        }
        ParagraphLayoutFormatter formatter = item.GetContent().GetFormatter() as ParagraphLayoutFormatter;
        float lineSpacing = Math.Abs(formatter.GetLineSpacing());
        LineSpacingRule rule = formatter.GetLineSpacingRule();
        LayoutItemList children;
        if (rule == LineSpacingRule.AtLeast)
        {
            // A line already taller than the minimum, beyond a 0.005 tolerance, is not changed.
            if (FloatComparer.Compare(item.GetBounds().Height, lineSpacing, 0.005f) > 0)
            {
                return;
            }
            children = item.GetChildren();
            int count = children.Count;
            for (int i = 0; i < count; i++)
            {
                LayoutItem child = children.GetItem(i);
                if (child.GetContent().GetFormatter().IsHidden())
                {
                    continue;
                }
                float ratio = 1f;
                if (child.GetContent() is TextRange || child.GetContent() is TextFragment)
                {
                    TextRange range;
                    if (child.GetContent() is TextRange)
                    {
                        range = child.GetContent() as TextRange;
                    }
                    else
                    {
                        range = (child.GetContent() as TextFragment).GetSource() as TextRange;
                    }
                    FontMetrics metrics = GetRangeMetrics(range);
                    // Text is lowered by its ascent share of the extra height. With spacing 20,
                    // height 14, ascent 12 and descent 3, the ratio is 0.8 and the shift 4.8.
                    // Non-text items keep ratio 1 and drop the full 6.
                    ratio = (float)(metrics.GetAscent() / (metrics.GetAscent() + metrics.GetDescent()));
                }
                RectangleF bounds = child.GetBounds();
                child.SetBounds(new RectangleF(bounds.X, bounds.Y + (lineSpacing - bounds.Height) * ratio, bounds.Width, bounds.Height));
            }
        }
        else if (rule == LineSpacingRule.Exactly)
        {
            float rowHeight = MeasureRowHeight(item);
            FontMetrics lineMetrics = item.GetFontMetrics();
            // Both the line's font height and the measured row height must be positive before any
            // child moves.
            if (!(lineMetrics.GetLineHeight() > 0d) || !(rowHeight > 0f))
            {
                return;
            }
            children = item.GetChildren();
            int count = children.Count;
            for (int i = 0; i < count; i++)
            {
                LayoutItem child = children.GetItem(i);
                if (child.GetContent().GetFormatter().IsHidden())
                {
                    continue;
                }
                if (paragraph.Document.Settings.GetCompatibility().IsEnabled(CompatibilityOption.ExactLineSpacingBaseline))
                {
                    // With spacing 12, ascent 9, descent 3 and row height 15, the shift is 12*0.75
                    // - (15-3) = -3, moving the child up by 3.
                    float ascentRatio = (float)(lineMetrics.GetAscent() / (lineMetrics.GetAscent() + lineMetrics.GetDescent()));
                    float offset = rowHeight - (float)lineMetrics.GetDescent();
                    RectangleF bounds = child.GetBounds();
                    child.SetBounds(new RectangleF(bounds.X, bounds.Y + (lineSpacing * ascentRatio - offset), bounds.Width, bounds.Height));
                }
                else
                {
                    // Without the compatibility option, ArrangeLine positions the child using the
                    // same measurements.
                    ArrangeLine(lineSpacing, rowHeight, child, paragraph, lineMetrics);
                }
            }
        }
    }
}
