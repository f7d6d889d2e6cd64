/*
 * Adjusts where items sit inside one laid-out text line of a paragraph: vertical placement under
 * at-least and exact line spacing, and horizontal placement of decimal-aligned text after tab
 * stops. LayoutBlock picks the spacing rule; for exact spacing it takes the tallest visible child
 * from MeasureRowHeight and hands each child to AlignLine, unless a compatibility option selects a
 * baseline formula. PositionTabStops and ArrangeParagraphTabs walk the line's children, ask
 * MeasureTabWidth how far a run must move, and move it with ShiftItems. MeasureTabWidth combines
 * MeasureTextAt with the width of the enclosing cell or section.
 */
using System;
using System.Linq;
using System.Drawing;
using WelriTec.Documents;
using WelriTec.Fields;
using WelriTec;

internal partial class ParagraphLayouter : RendererBase, IDisposable
{
    /// <summary>
    /// 按段落的行距规则调整文本行中各项的垂直位置
    /// </summary>
    /// <param name="block">文本行</param>
    /// <param name="isFinalPass"></param>
    private void LayoutBlock(LayoutBlock block, bool isFinalPass)
    {
        // The paragraph is taken from the line's owner directly or from the root of an owning
        // layout container; a line with neither is left untouched.
        Paragraph paragraph;
        if (block.Owner() is Paragraph)
        {
            paragraph = block.Owner() as Paragraph;
        }
        else if (block.Owner() is LayoutContainer && (block.Owner() as LayoutContainer).Root is Paragraph)
        {
            paragraph = (block.Owner() as LayoutContainer).Root as Paragraph;
        }
        else
        {
            paragraph = null;
        }
        if (paragraph == null)
        {
            return;
        }

        ParagraphLayoutInfo layoutInfo = block.Owner().GetLayoutInfo() as ParagraphLayoutInfo;
        // The sign of the stored spacing is dropped, so only its magnitude sets the target line
        // height.
        float lineSpacing = Math.Abs(layoutInfo.GetLineSpacing());
        WelriTec.LineSpacingRule rule = layoutInfo.GetLineSpacingRule();
        // Only AtLeast and Exactly move anything; every other rule leaves the children where they
        // are.
        switch (rule)
        {
            case WelriTec.LineSpacingRule.AtLeast:
                {
                    RectangleF blockBounds = block.Bounds();
                    // A line already taller than the minimum, beyond a 0.005 tolerance, needs no
                    // extra space and keeps its layout.
                    if (FloatComparer.Compare(blockBounds.Height, lineSpacing, 0.005f) > 0)
                    {
                        return;
                    }
                    int count = block.Children().Count;
                    for (int i = 0; i < count; i++)
                    {
                        LayoutBlock item = block.Children().GetItem(i);
                        if (item.Owner().GetLayoutInfo().IsSkipped())
                        {
                            continue;
                        }
                        // The free space below the minimum is split by the font's ascent share, so
                        // the baseline moves down while descent room stays below; non-text items
                        // get ratio 1 and sink fully. Example: spacing 20, item height 12, ascent
                        // 8, descent 2 gives ratio 0.8 and a shift of 6.4.
                        float ratio = 1f;
                        if (item.Owner() is TextRange || item.Owner() is DrawingShape)
                        {
                            TextRange textRange = item.Owner() is TextRange
                                ? item.Owner() as TextRange
                                : (item.Owner() as DrawingShape).GetOwnerRange() as TextRange;
                            FontMetrics metrics = MeasureRange2(textRange);
                            ratio = (float)(metrics.GetAscent() / (metrics.GetAscent() + metrics.GetDescent()));
                        }
                        RectangleF bounds = item.Bounds();
                        item.Bounds(new RectangleF(bounds.X, bounds.Y + (lineSpacing - bounds.Height) * ratio, bounds.Width, bounds.Height));
                    }
                    break;
                }
            case WelriTec.LineSpacingRule.Exactly:
                {
                    // A line whose spacing metrics or visible row height are zero or negative
                    // cannot be scaled, so it is left alone.
                    float rowHeight = MeasureRowHeight(block);
                    FontMetrics spacing = block.Spacing;
                    if (!(spacing.GetHeight() > 0d) || !(rowHeight > 0f))
                    {
                        return;
                    }
                    int count = block.Children().Count;
                    for (int i = 0; i < count; i++)
                    {
                        LayoutBlock item = block.Children().GetItem(i);
                        if (item.Owner().GetLayoutInfo().IsSkipped())
                        {
                            continue;
                        }
                        // Under this option the baseline is placed at the ascent share of the
                        // exact height. Example: spacing 24, row 14, ascent 10, descent 4 puts the
                        // baseline at about 17.14, and the item moves by 17.14 - (14 - 4) = 7.14.
                        if (paragraph.Document.Settings.GetCompatibilityOptions().IsSet(WelriTec.Documents.CompatibilityOptions.DontMakeSpaceForUL))
                        {
                            float ascentRatio = (float)(spacing.GetAscent() / (spacing.GetAscent() + spacing.GetDescent()));
                            float offset = rowHeight - (float)spacing.GetDescent();
                            RectangleF bounds = item.Bounds();
                            item.Bounds(new RectangleF(bounds.X, bounds.Y + (lineSpacing * ascentRatio - offset), bounds.Width, bounds.Height));
                        }
                        else
                        {
                            AlignLine(lineSpacing, rowHeight, item, paragraph, spacing);
                        }
                    }
                    break;
                }
        }
    }

    /// <summary>
    /// 按段落的文本对齐方式调整项的垂直位置
    /// </summary>
    private void AlignLine(float lineSpacing, float rowHeight, LayoutBlock item, Paragraph paragraph, FontMetrics metrics)
    {
        RectangleF bounds = item.Bounds();
        // Each case moves the item by the gap between the fixed line height and the tallest row;
        // Top and any other alignment leave it unchanged.
        switch (paragraph.Format.TextAlignment)
        {
            case WelriTec.Documents.TextAlignment.Center:
                {
                    // Half the gap goes above, which centres the row in the fixed height.
                    item.Bounds(new RectangleF(bounds.X, bounds.Y + (lineSpacing - rowHeight) / 2f, bounds.Width, bounds.Height));
                    break;
                }
            case WelriTec.Documents.TextAlignment.Baseline:
            case WelriTec.Documents.TextAlignment.Auto:
                {
                    // The baseline is put at the ascent share of the fixed height; when the font
                    // has a line gap, the part of that gap below the baseline is also subtracted
                    // from the row's own baseline position.
                    float ascentRatio = (float)(metrics.GetAscent() / metrics.GetHeight());
                    float gap = metrics.HasLineGap()
                        ? (float)((metrics.GetLineHeight() - metrics.GetHeight()) * (1f - ascentRatio))
                        : 0f;
                    float offset = rowHeight - (float)metrics.GetDescent() - gap;
                    item.Bounds(new RectangleF(bounds.X, bounds.Y + (lineSpacing * ascentRatio - offset), bounds.Width, bounds.Height));
                    break;
                }
            case WelriTec.Documents.TextAlignment.Bottom:
                {
                    // The whole gap goes above, which puts the row's bottom on the line's bottom.
                    item.Bounds(new RectangleF(bounds.X, bounds.Y + (lineSpacing - rowHeight), bounds.Width, bounds.Height));
                    break;
                }
        }
    }

    /// <summary>
    /// 计算文本行中可见项的最大高度
    /// </summary>
    private float MeasureRowHeight(LayoutBlock block)
    {
        // Returns 0 when every child is skipped or the line is empty, which makes LayoutBlock skip
        // exact-spacing alignment.
        float height = 0f;
        int count = block.Children().Count;
        for (int i = 0; i < count; i++)
        {
            LayoutBlock item = block.Children().GetItem(i);
            if (item.Owner().GetLayoutInfo().IsSkipped())
            {
                continue;
            }
            height = Math.Max(height, item.Bounds().Height);
        }
        return height;
    }

    /// <summary>
    /// 计算每个段落制表位后文本相对位置
    /// </summary>
    /// <param name="block">文本行</param>
    private void PositionTabStops(LayoutBlock block)
    {
        // shifted marks that a range has just been processed, so the next decimal-aligned non-tab
        // item starts a new run; isStart lets ShiftItems move that run, and startIndex and
        // tabWidth describe it.
        bool shifted = false;
        bool isStart = false;
        int startIndex = 0;
        float tabWidth = 0f;
        for (int i = 0; i < block.Children().Count; i++)
        {
            LayoutBlock item = block.Children().GetItem(i);
            TabLayoutInfo tabInfo = item.Owner().GetLayoutInfo() as TabLayoutInfo;
            // A tab, or any item not decimal-aligned, closes the pending range. ShiftItems always
            // returns true, so shifted becomes true here.
            if (item.TabAlignment != WelriTec.Documents.TabJustification.Decimal || tabInfo != null)
            {
                shifted = ShiftItems(block, startIndex, isStart, i, tabWidth, false);
                isStart = false;
            }
            else if (shifted)
            {
                // For children [decimal tab, "12.5" decimal-aligned], index 0 sets shifted, index
                // 1 starts a run here, and the last-item step below moves it by tabWidth.
                startIndex = i;
                shifted = false;
                isStart = true;
                tabWidth = MeasureTabWidth(block, startIndex, false);
            }

            // The last child always closes the pending run, even when no tab follows it.
            if (i == block.Children().Count - 1)
            {
                shifted = ShiftItems(block, startIndex, isStart, i, tabWidth, false);
                TabLayoutInfo lastTab = item.Owner().GetLayoutInfo() as TabLayoutInfo;
                // A trailing decimal tab is stretched so its right edge reaches the tab stop
                // position.
                if (lastTab != null && lastTab.currentTab.GetJustification() == WelriTec.Documents.TabJustification.Decimal)
                {
                    RectangleF bounds = item.Bounds();
                    item.Bounds(new RectangleF(bounds.X, bounds.Y, lastTab.currentTab.GetPosition() - bounds.X, bounds.Height));
                }
            }
        }
    }

    /// <summary>
    /// 处理单元格中首个制表位为小数点对齐的段落
    /// </summary>
    /// <param name="block">文本行</param>
    private void ArrangeParagraphTabs(LayoutBlock block)
    {
        int startIndex = 0;
        float tabWidth = 0f;
        bool shifted = false;
        Paragraph paragraph = GetParentParagraph(block);
        if (paragraph == null)
        {
            return;
        }
        for (int i = 0; i < block.Children().Count; i++)
        {
            // This test does not depend on i, so either every child is processed or none are; only
            // cell paragraphs whose first tab stop is decimal qualify.
            bool decimalTab = paragraph.IsInCell
                && paragraph.Format.Tabs.Count != 0
                && paragraph.Format.Tabs[0].Justification == WelriTec.Documents.TabJustification.Decimal;
            if (!decimalTab)
            {
                continue;
            }
            // startIndex stays 0, so this alternates: after a shift the next pass remeasures, and
            // the pass after it shifts items 0 to i by the last measured width. A one-item line is
            // measured first.
            if (shifted || block.Children().Count == 1)
            {
                shifted = false;
                tabWidth = MeasureTabWidth(block, startIndex, true);
            }
            else
            {
                shifted = ShiftItems(block, startIndex, false, i, tabWidth, true);
            }
            // The first child is shifted once more here; with several children tabWidth is still 0
            // at this point.
            if (i == 0)
            {
                shifted = ShiftItems(block, startIndex, false, i, tabWidth, true);
            }
        }
    }

    /// <summary>
    /// 将指定范围内的项水平偏移
    /// </summary>
    private bool ShiftItems(LayoutBlock block, int startIndex, bool isStart, int endIndex, float offset, bool shiftAll)
    {
        // The range is inclusive of endIndex; when startIndex is past endIndex nothing moves.
        for (; startIndex <= endIndex; startIndex++)
        {
            LayoutBlock item = block.Children().GetItem(startIndex);
            bool move;
            if (shiftAll)
            {
                move = true;
            }
            else
            {
                // Outside shiftAll mode, only decimal-aligned items that are not tabs move, and
                // only while a run has just been started.
                move = item.TabAlignment == WelriTec.Documents.TabJustification.Decimal
                    && !(item.Owner().GetLayoutInfo() is TabLayoutInfo)
                    && isStart;
            }
            if (move)
            {
                RectangleF bounds = item.Bounds();
                item.Bounds(new RectangleF(bounds.X + offset, bounds.Y, bounds.Width, bounds.Height));
            }
        }
        return true;
    }

    /// <summary>
    /// 计算制表位后文本的偏移量
    /// </summary>
    private float MeasureTabWidth(LayoutBlock block, int startIndex, bool inCell)
    {
        float offset = 0f;
        float textWidth = 0f;
        float availableWidth = 0f;
        // measuredWidth is the width up to the separator found by MeasureTextAt; textWidth is the
        // full width of the run.
        int endIndex = FindParagraphIndex(block, startIndex);
        Paragraph paragraph = GetParentParagraph(block);
        float measuredWidth = MeasureTextAt(block, startIndex, endIndex);
        float tabPosition = paragraph.Format.Tabs.Count > 0 ? paragraph.Format.Tabs[0].Position : 0f;
        for (int i = startIndex; i <= endIndex; i++)
        {
            textWidth += block.Children().GetItem(i).Bounds().Width;
        }
        // In a cell the space is the cell width minus its left and right paddings, and the target
        // is the first tab stop's position.
        if (inCell)
        {
            TableCell cell = paragraph.Owner as TableCell;
            availableWidth = (float)(cell.LayoutWidth - (cell.LayoutInfo.GetPaddings().GetLeft() + cell.LayoutInfo.GetPaddings().GetRight()));
        }
        else
        {
            availableWidth = GetSectionWidth(paragraph);
            // Outside cells the target is the distance from the run's first item to the stop of
            // the tab just before it, so the run must not start at index 0.
            TabLayoutInfo previousTab = block.Children().GetItem(startIndex - 1).Owner().GetLayoutInfo() as TabLayoutInfo;
            tabPosition = previousTab.currentTab.GetPosition() - block.Children().GetItem(startIndex).Bounds().X;
        }
        // When the part before the separator already reaches the stop, the offset stays 0.
        if (measuredWidth < tabPosition)
        {
            // If the rest of the run fits after the stop, the separator lands on the stop;
            // otherwise the run is pushed flush with the right edge. Example: stop 100, measured
            // 30, text 50 and space 300 give 70; with space 110 they give 60.
            if (textWidth - measuredWidth < availableWidth - tabPosition)
            {
                offset = tabPosition - measuredWidth;
            }
            else
            {
                offset = availableWidth - textWidth;
            }
        }
        return offset;
    }

    /// <summary>
    /// 获取段落所在节的页面宽度
    /// </summary>
    private float GetSectionWidth(Paragraph paragraph)
    {
        DocumentObject current = paragraph;
        float width = 0f;
        // Walks up the owners to the nearest section; returns 0 if there is none.
        while (!(current is Section) && current != null)
        {
            current = current.Owner;
        }
        if (current is Section)
        {
            width = (current as Section).PageSetup.ClientWidth;
        }
        return width;
    }

    /// <summary>
    /// 获取section里面的Page的宽度
    /// </summary>
    /// <param name="section"></param>
    /// <returns></returns>
    internal float GetClientWidth(Section section)
    {
        float width = 0f;
        if (section != null)
        {
            width = section.PageSetup.ClientWidth;
        }
        return width;
    }

    /// <summary>
    /// 计算带制表次的段落的宽度
    /// </summary>
    /// <param name="paragraph">段落</param>
    /// <param name="p">遍历的起始位置</param>
    /// <returns></returns>
    internal float MeasureParagraphText(Paragraph paragraph, int p, int tabjudge)
    {
        float width = 0f;
        // A paragraph with no children measures 0.
        if (paragraph.ChildObjects.Count == 0)
        {
            return width;
        }
        int index = 0;
        int separator = 0;
        bool found = false;
        // MeasureRunWidth returns the index of the child where the walk stopped and fills in the
        // width so far, the separator code and whether the separator was found.
        index = MeasureRunWidth(paragraph, p, tabjudge, ref width, ref separator, ref found);
        if (!(paragraph.ChildObjects[index] is TextRange) || !found)
        {
            return width;
        }
        // Only the text before the first separator is added. With a separator of '.', the run
        // "12.5" would add the width of "12".
        string[] parts = (paragraph.ChildObjects[index] as TextRange).Text.Split(new char[] { (char)separator });
        width += MeasureRunSize(paragraph.ChildObjects[index] as TextRange, parts[0]).Width;
        return width;
    }

    /// <summary>
    /// 计算带制表次的文本行的宽度
    /// </summary>
    /// <param name="block">文本行</param>
    /// <param name="p">遍历的起始位置</param>
    /// <returns></returns>
    internal float MeasureTextAt(LayoutBlock block, int p, int tabjudge)
    {
        float width = 0f;
        if (block.Children().Count == 0)
        {
            return width;
        }
        int index = 0;
        int separator = 0;
        bool found = false;
        // Same walk as MeasureParagraphText, but over the line's laid-out children; when the
        // stopping child is not a text range or no separator was found, the width so far is
        // returned.
        index = MeasureElementWidth(block, p, tabjudge, ref width, ref separator, ref found);
        if (!(block.Children().GetItem(index).Owner() is TextRange) || !found)
        {
            return width;
        }
        string[] parts = (block.Children().GetItem(index).Owner() as TextRange).Text.Split(new char[] { (char)separator });
        width += MeasureRunSize(block.Children().GetItem(index).Owner() as TextRange, parts[0]).Width;
        return width;
    }
}
