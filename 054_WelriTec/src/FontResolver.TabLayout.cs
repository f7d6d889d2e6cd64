/*
 * Positions a line's layout nodes around tab stops, mainly decimal tabs, where numbers are shifted
 * so the text before their decimal separator ends at the stop. LayoutLineTabs and
 * LayoutParagraphTabs walk a line's children. They call MeasureTabOffset to work out a horizontal
 * shift and ArrangeTabRuns to apply it to a span of children. MeasureTabOffset gets the width of
 * text ahead of the separator from MeasureRunText, which relies on ScanRunText to find the first
 * number-like run; MeasureParagraphText and ScanParagraphText do the same over a paragraph's child
 * objects. AlignTabContent and MeasureLineHeight handle vertical placement within a line.
 */
using System;
using System.Drawing;
using System.Globalization;
using WelriTec;
using WelriTec.Documents;
using WelriTec.Fields;

internal partial class FontResolver : DocumentPaginator, IDisposable
{
    /// <summary>
    /// Moves node down inside a line of lineHeight according to the paragraph's text alignment; any
    /// alignment without a case here leaves the bounds unchanged.
    /// </summary>
    private void AlignTabContent(float lineHeight, float contentHeight, LayoutBlock node, Paragraph paragraph, FontMetrics metrics)
    {
        RectangleF bounds;
        switch (paragraph.Format.TextAlignment)
        {
            case TextAlignment.Center:
            {
                // With lineHeight 20 and contentHeight 12 the node moves down by 4, centring it;
                // the Bottom case moves it by the full 8.
                bounds = node.Bounds();
                node.Bounds(new RectangleF(bounds.X, bounds.Y + (lineHeight - contentHeight) / 2f, bounds.Width, bounds.Height));
                break;
            }
            case TextAlignment.Baseline:
            case TextAlignment.Auto:
            {
                // The shift is lineHeight * ratio minus descent, where descent is contentHeight
                // less metrics.erd() and less extra, and extra is non-zero only while
                // metrics.IsActive() is true. For lineHeight 20, ratio 0.8, contentHeight 12, erd
                // 3 and extra 0, descent is 9 and the node moves down 16 - 9 = 7.
                float ratio = (float)(metrics.eqz() / metrics.erg());
                float extra = metrics.IsActive() ? (float)((metrics.ere() - metrics.erg()) * (1f - ratio)) : 0f;
                float descent = contentHeight - (float)metrics.erd() - extra;
                bounds = node.Bounds();
                node.Bounds(new RectangleF(bounds.X, bounds.Y + (lineHeight * ratio - descent), bounds.Width, bounds.Height));
                break;
            }
            case TextAlignment.Bottom:
            {
                bounds = node.Bounds();
                node.Bounds(new RectangleF(bounds.X, bounds.Y + (lineHeight - contentHeight), bounds.Width, bounds.Height));
                break;
            }
        }
    }

    /// <summary>
    /// Returns the tallest bounds height among children whose layout info is not marked skipped; a
    /// line with no children, or only skipped ones, gives 0.
    /// </summary>
    private float MeasureLineHeight(LayoutBlock line)
    {
        float height = 0f;
        int count = line.Children().Count;
        for (int i = 0; i < count; i++)
        {
            LayoutBlock node = line.Children().ItemAt(i);
            if ((node.Owner().GetLayoutInfo() as LayoutInfo).IsSkipped())
            {
                continue;
            }
            height = Math.Max(height, node.Bounds().Height);
        }
        return height;
    }

    /// <summary>
    /// Shifts decimal-aligned runs that follow a tab stop on one line. ArrangeTabRuns always
    /// returns true, so after any non-decimal node or tab stop arranged is set, and the next
    /// decimal-aligned text node opens a new run at start with afterTab set.
    /// </summary>
    private void LayoutLineTabs(LayoutBlock line)
    {
        bool arranged = false;
        bool afterTab = false;
        int start = 0;
        float offset = 0f;
        for (int i = 0; i < line.Children().Count; i++)
        {
            LayoutBlock node = line.Children().ItemAt(i);
            TabStopLayout tabStop = node.Owner().GetLayoutInfo() as TabStopLayout;
            // A non-decimal node or tab stop closes the pending run: children start..i are passed
            // with the current afterTab, so only decimal-aligned non-tab nodes move. afterTab is
            // then cleared, so later calls over the same start shift nothing.
            if (node.TabAlignment != WelriTec.Documents.TabJustification.Decimal || tabStop != null)
            {
                arranged = ArrangeTabRuns(line, start, afterTab, i, offset, false);
                afterTab = false;
            }
            else if (arranged)
            {
                start = i;
                arranged = false;
                afterTab = true;
                // start is at least 1 here because arranged is only true after an earlier child,
                // and MeasureTabOffset reads the tab stop at start - 1.
                offset = MeasureTabOffset(line, start, false);
            }

            // The last child flushes a run still open at line end. If that child is itself a
            // decimal tab stop, its width is stretched so its right edge meets the stop position:
            // X 40 and stop 100 give width 60.
            if (i == line.Children().Count - 1)
            {
                arranged = ArrangeTabRuns(line, start, afterTab, i, offset, false);
                TabStopLayout lastStop = node.Owner().GetLayoutInfo() as TabStopLayout;
                if (lastStop != null && lastStop.currentStop.Justification == WelriTec.Documents.TabJustification.Decimal)
                {
                    RectangleF bounds = node.Bounds();
                    node.Bounds(new RectangleF(bounds.X, bounds.Y, lastStop.currentStop.Position - bounds.X, bounds.Height));
                }
            }
        }
    }

    /// <summary>
    /// Handles decimal tabs only for a paragraph in a table cell whose first tab is decimal; any
    /// other paragraph, or a line with no paragraph, is left as is.
    /// </summary>
    private void LayoutParagraphTabs(LayoutBlock line)
    {
        int start = 0;
        float offset = 0f;
        bool arranged = false;
        Paragraph paragraph = GetParagraphOfNode(line);
        if (paragraph == null)
        {
            return;
        }
        for (int i = 0; i < line.Children().Count; i++)
        {
            // This test does not depend on i, so it either skips every child or none.
            bool decimalTab = paragraph.IsInCell
                && paragraph.Format.Tabs.Count != 0
                && paragraph.Format.Tabs[0].Justification == TabJustification.Decimal;
            if (!decimalTab)
            {
                continue;
            }

            // A line with a single node measures its offset and is shifted by it below. On longer
            // lines the first node is shifted with offset 0, which sets arranged, so the next node
            // measures the offset.
            if (arranged || line.Children().Count == 1)
            {
                arranged = false;
                offset = MeasureTabOffset(line, start, true);
            }
            else
            {
                // Tracing three children: i=0 shifts child 0 by 0 and sets arranged, i=1 measures
                // the offset from start 0, and i=2 shifts children 0..2 by that offset and moves
                // start to 3.
                arranged = ArrangeTabRuns(line, start, false, i, offset, true);
                if (i > 0)
                {
                    start = i + 1;
                }
            }

            // Flushes a line that ends right after a measurement, as with two children: i=1
            // measures, then children 0..1 are shifted here.
            if (i == line.Children().Count - 1 && !arranged)
            {
                arranged = ArrangeTabRuns(line, start, false, i, offset, true);
            }
        }
    }

    /// <summary>
    /// Adds offset to the X of children start..end inclusive. With shiftAll every child moves;
    /// otherwise only decimal-aligned nodes that are not tab stops move, and only when afterTab is
    /// set. Always returns true, which callers store as arranged.
    /// </summary>
    private bool ArrangeTabRuns(LayoutBlock line, int start, bool afterTab, int end, float offset, bool shiftAll)
    {
        for (int i = start; i <= end; i++)
        {
            LayoutBlock node = line.Children().ItemAt(i);
            bool shift = shiftAll
                || (node.TabAlignment == WelriTec.Documents.TabJustification.Decimal && !(node.Owner().GetLayoutInfo() is TabStopLayout) && afterTab);
            if (shift)
            {
                RectangleF bounds = node.Bounds();
                node.Bounds(new RectangleF(bounds.X + offset, bounds.Y, bounds.Width, bounds.Height));
            }
        }
        return true;
    }

    /// <summary>
    /// Works out how far to shift children from start so the text before the decimal separator ends
    /// at the tab position without pushing the runs past availableWidth.
    /// </summary>
    private float MeasureTabOffset(LayoutBlock line, int start, bool inCell)
    {
        float offset = 0f;
        float runsWidth = 0f;
        float availableWidth = 0f;
        int last = FindLastItemIndex(line, start);
        Paragraph paragraph = GetParagraphOfNode(line);
        // leadingWidth is the width up to the decimal separator; runsWidth below is the full width
        // of children start..last.
        float leadingWidth = MeasureRunText(line, start, last);
        float tabPosition = paragraph.Format.Tabs.Count > 0 ? paragraph.Format.Tabs[0].Position : 0f;

        for (int i = start; i <= last; i++)
        {
            runsWidth += line.Children().ItemAt(i).Bounds().Width;
        }

        if (inCell)
        {
            TableCell cell = paragraph.Owner as TableCell;
            // The cell width minus the cell's left and right paddings gives the room for text in
            // the cell.
            availableWidth = (float)(cell.LayoutWidth - (((IHasIdentity)cell).Identity().Paddings.Left + ((IHasIdentity)cell).Identity().Paddings.Right));
        }
        else
        {
            availableWidth = FindContainingSectionWidth(paragraph);
            // Outside a cell the tab position is taken relative to the first run: the previous
            // child's tab stop position minus that run's X.
            TabStopLayout previousStop = line.Children().ItemAt(start - 1).Owner().GetLayoutInfo() as TabStopLayout;
            tabPosition = previousStop.currentStop.Position - line.Children().ItemAt(start).Bounds().X;
        }

        // With tab 100, leadingWidth 30, runsWidth 60 and availableWidth 200, offset is 70, which
        // puts the separator at the tab. With availableWidth 120 the 30 after the separator does
        // not fit in the remaining 20, so offset is 120 - 60 = 60, flush with the edge. When
        // leadingWidth already reaches the tab, offset stays 0.
        if (leadingWidth < tabPosition)
        {
            if (runsWidth - leadingWidth < availableWidth - tabPosition)
            {
                offset = tabPosition - leadingWidth;
            }
            else
            {
                offset = availableWidth - runsWidth;
            }
        }
        return offset;
    }

    /// <summary>
    /// Climbs the owner chain to the first Section and returns its page client width, or 0 when no
    /// Section lies above the paragraph.
    /// </summary>
    private float FindContainingSectionWidth(Paragraph paragraph)
    {
        DocumentObject owner = paragraph;
        while (owner != null && !(owner is Section))
        {
            owner = owner.Owner;
        }
        Section section = owner as Section;
        return section != null ? section.PageSetup.ClientWidth : 0f;
    }

    internal float GetClientWidth(Section section)
    {
        if (section == null)
        {
            return 0f;
        }
        return section.PageSetup.ClientWidth;
    }

    /// <summary>
    /// Width of the paragraph's text from child start to end, up to the decimal separator. It adds
    /// the widths of text ranges before the first number-like range to the measured part of that
    /// range before its separator. If no range qualifies, it is the width of all text ranges in the
    /// span.
    /// </summary>
    internal float MeasureParagraphText(Paragraph paragraph, int start, int end)
    {
        float width = 0f;
        if (paragraph.ChildObjects.Count == 0)
        {
            return width;
        }
        int separatorChar = 0;
        bool found = false;
        int index = ScanParagraphText(paragraph, start, end, ref width, ref separatorChar, ref found);
        TextRange range = paragraph.ChildObjects[index] as TextRange;
        if (range == null || !found)
        {
            return width;
        }
        // parts[0] is the text before the first separator; for "12.50" split on '.', only "12" is
        // measured.
        string[] parts = range.Text.Split(new char[] { (char)separatorChar });
        SizeF size = MeasureText(range, parts[0]);
        width += size.Width;
        return width;
    }

    /// <summary>
    /// Same measurement as MeasureParagraphText over a layout line's children. A TextSegment node
    /// measures its own text but uses its source TextRange for the font.
    /// </summary>
    internal float MeasureRunText(LayoutBlock line, int start, int end)
    {
        float width = 0f;
        if (line.Children().Count == 0)
        {
            return width;
        }
        int separatorChar = 0;
        bool found = false;
        int index = ScanRunText(line, start, end, ref width, ref separatorChar, ref found);
        LayoutBlock node = line.Children().ItemAt(index);
        TextRange range = node.Owner() as TextRange;
        string text = range != null ? range.Text : null;
        if (node.Owner() is TextSegment)
        {
            range = (node.Owner() as TextSegment).GetSourceItem() as TextRange;
            text = (node.Owner() as TextSegment).GetText();
        }
        if (range == null || !found)
        {
            return width;
        }
        string[] parts = text.Split(new char[] { (char)separatorChar });
        SizeF size = MeasureText(range, parts[0]);
        width += size.Width;
        return width;
    }

    /// <summary>
    /// Walks text ranges from start to end and stops at the first that looks numeric, returning its
    /// index and setting found; each text range before it adds its full measured width.
    /// separatorChar ends up as the character to split that range on. Returns 0 with found left
    /// false when no range qualifies.
    /// </summary>
    private int ScanParagraphText(Paragraph paragraph, int start, int end, ref float width, ref int separatorChar, ref bool found)
    {
        // Only the first character of the current culture's decimal separator is used, such as '.'
        // for en-US or ',' for de-DE.
        char separator = CultureInfo.CurrentCulture.NumberFormat.NumberDecimalSeparator[0];
        bool isNumber = false;
        bool hasDigit = false;
        int index = 0;
        for (int i = start; i <= end; i++)
        {
            TextRange range = paragraph.ChildObjects[i] as TextRange;
            if (range == null)
            {
                continue;
            }
            separatorChar = 0;
            hasDigit = false;
            char[] chars = range.Text.ToCharArray();
            for (int j = 0; j < chars.Length; j++)
            {
                if (char.IsNumber(chars[j]))
                {
                    hasDigit = true;
                    break;
                }
            }

            // Text with a digit is judged by ReadNumberToken, which also sets separatorChar; text
            // without digits counts as numeric only when it contains the culture separator.
            if (hasDigit)
            {
                isNumber = ReadNumberToken(chars, ref separatorChar);
            }
            else
            {
                if (range.Text.Contains(separator.ToString()))
                {
                    isNumber = true;
                }
                separatorChar = separator;
            }

            if (isNumber)
            {
                index = i;
                found = true;
                break;
            }
            SizeF size = MeasureText(range, range.Text);
            width += size.Width;
        }
        return index;
    }

    /// <summary>
    /// Same scan as ScanParagraphText over line children, skipping nodes that are neither TextRange
    /// nor TextSegment. A TextSegment is measured with its source item's formatting and its own
    /// text.
    /// </summary>
    private int ScanRunText(LayoutBlock line, int start, int end, ref float width, ref int separatorChar, ref bool found)
    {
        char separator = CultureInfo.CurrentCulture.NumberFormat.NumberDecimalSeparator[0];
        bool isNumber = false;
        bool hasDigit = false;
        int index = 0;
        for (int i = start; i <= end; i++)
        {
            LayoutBlock node = line.Children().ItemAt(i);
            if (!(node.Owner() is TextRange) && !(node.Owner() is TextSegment))
            {
                continue;
            }
            separatorChar = 0;
            hasDigit = false;

            IHasIdentity item;
            if (node.Owner() is TextRange)
            {
                item = (IHasIdentity)node.Owner();
            }
            else
            {
                item = (IHasIdentity)(node.Owner() as TextSegment).GetSourceItem();
            }
            TextRange range = item as TextRange;

            string text;
            if (node.Owner() is TextRange)
            {
                text = range.Text;
            }
            else
            {
                text = (node.Owner() as TextSegment).GetText();
            }

            char[] chars = text.ToCharArray();
            for (int j = 0; j < chars.Length; j++)
            {
                if (char.IsNumber(chars[j]))
                {
                    hasDigit = true;
                    break;
                }
            }

            if (hasDigit)
            {
                isNumber = ReadNumberToken(chars, ref separatorChar);
            }
            else
            {
                if (text.Contains(separator.ToString()))
                {
                    isNumber = true;
                }
                separatorChar = separator;
            }

            if (isNumber)
            {
                index = i;
                found = true;
                break;
            }
            SizeF size = MeasureText(range, text);
            width += size.Width;
        }
        return index;
    }
}
