/*
 * Positions the children of a laid-out line block so that text under a decimal tab lines up on its
 * decimal separator, and also gives the tallest inline child of a block. AlignDecimalTabStops and
 * ProcessTabStops split the block's children into segments and call ArrangeTabSegment to shift
 * each segment horizontally by an offset from MeasureTabOffset. That offset weighs the segment's
 * total width against the width of the text before its separator (from MeasureTextWidth, which
 * uses ScanParagraphText and TryParseNumber), the tab position, and the available width of the
 * cell or section. Paragraphs, sections and cells are found by walking Owner links up from the
 * block or paragraph.
 */
using System;
using System.Drawing;
using System.Globalization;
using WelriTec;
using WelriTec.Documents;
using WelriTec.Fields;

internal partial class DocumentPainter : DocumentLayouter, IDisposable {
    /// <summary>
    /// Returns the greatest Bounds.Height among the block's children, ignoring bookmark starts and
    /// ends and any picture whose wrapping style is not Inline; an empty block, or one with only
    /// ignored children, gives 0.
    /// </summary>
    private float MeasureFloatingHeight(LayoutBlock block) {
        float height = 0f;
        int index = 0;
        int count = block.Children.Count;
        while (index < count) {
            var child = block.Children[index];
            if (!(child.Owner is WelriTec.BookmarkStart) && !(child.Owner is WelriTec.BookmarkEnd)) {
                if (!(child.Owner is WelriTec.Fields.DocPicture) || (child.Owner as WelriTec.Fields.DocPicture).TextWrappingStyle == WelriTec.Documents.TextWrappingStyle.Inline) {
                    var bounds = child.Bounds;
                    if (bounds.Height > height) {
                        var current = child.Bounds;
                        height = current.Height;
                    }
                }
            }
            index++;
        }
        return height;
    }
    /// <summary>
    /// Walks the children once, closing a segment at each child that is not decimal-aligned or is
    /// itself a tab stop, and opening a new one at the next decimal-aligned child; only children in
    /// an open (pending) segment are shifted by that segment's offset.
    /// </summary>
    private void AlignDecimalTabStops(LayoutBlock block) {
        TabStopLayout tabStop = null;
        bool arranged = false, pending = false;
        int start = 0;
        float offset = 0;
        for (int index = 0; index < block.Children.Count; index++) {
            tabStop = block.Children[index].Owner.GetLayoutInfo() as TabStopLayout;
            // A non-decimal child or a tab stop ends the current segment: its decimal-aligned
            // children from start up to here are shifted, and pending is cleared so later calls
            // shift nothing until a new segment opens.
            if (block.Children[index].TabAlignment != WelriTec.Documents.TabJustification.Decimal || tabStop != null) {
                arranged = ArrangeTabSegment(block, start, pending, index, offset, false);
                pending = false;
            }
            else if (arranged) {
                start = index;
                arranged = false;
                pending = true;
                offset = MeasureTabOffset(block, start, false);
            }
            // Only the last child falls through here, so the final open segment is flushed even
            // without a closing child after it.
            if (index != block.Children.Count - 1) {
                continue;
            }
            arranged = ArrangeTabSegment(block, start, pending, index, offset, false);
            if (!(block.Children[index].Owner.GetLayoutInfo() is TabStopLayout)) {
                continue;
            }
            // When the last child is a decimal tab stop, its width is stretched so its right edge
            // sits at the stop's position; for example, X 30 and position 100 give width 70.
            if ((block.Children[index].Owner.GetLayoutInfo() as TabStopLayout).currentStop.GetJustification() != WelriTec.Documents.TabJustification.Decimal) {
                continue;
            }
            var last = block.Children[index];
            var bounds = block.Children[index].Bounds;
            float position = (block.Children[index].Owner.GetLayoutInfo() as TabStopLayout).currentStop.GetPosition();
            last.Bounds = new RectangleF(bounds.X, bounds.Y, position - bounds.X, bounds.Height);
        }
    }
    /// <summary>
    /// Acts only for paragraphs in a table cell whose first tab is decimal; for other blocks the
    /// loop runs but changes nothing. start stays 0, so each arrange call shifts children 0 through
    /// index, using shiftAll.
    /// </summary>
    private void ProcessTabStops(LayoutBlock block) {
        int index = 0;
        int start = 0;
        float offset = 0;
        bool arranged = false;
        WelriTec.Documents.Paragraph paragraph = GetOwningParagraph(block);
        if (paragraph == null) {
            return;
        }
        index = 0;
        while (index < block.Children.Count) {
            bool isDecimal = false;
            if (paragraph.IsInCell && paragraph.Format.Tabs.Count != 0) {
                isDecimal = paragraph.Format.Tabs[0].Justification == WelriTec.Documents.TabJustification.Decimal;
            }
            if (isDecimal) {
                // Alternates between measuring the offset and applying it: with three children,
                // index 0 shifts child 0 by 0 (twice) and leaves arranged true, index 1 measures
                // the offset, and index 2 shifts children 0 to 2 by it. A single child is measured
                // first and then shifted by the index 0 call.
                if (arranged || block.Children.Count == 1) {
                    arranged = false;
                    offset = MeasureTabOffset(block, start, true);
                }
                else {
                    arranged = ArrangeTabSegment(block, start, false, index, offset, true);
                }
                if (index == 0) {
                    arranged = ArrangeTabSegment(block, start, false, index, offset, true);
                }
            }
            index++;
        }
    }
    /// <summary>
    /// Moves children start through end right by offset, or left when it is negative, changing only
    /// X. With shiftAll every child in range moves; otherwise only decimal-aligned, non-tab-stop
    /// children move, and only when pending is set. Always returns true, which callers store as
    /// arranged.
    /// </summary>
    private bool ArrangeTabSegment(LayoutBlock block, int start, bool pending, int end, float offset, bool shiftAll) {
        while (start <= end) {
            if (shiftAll || (block.Children[start].TabAlignment == WelriTec.Documents.TabJustification.Decimal && !(block.Children[start].Owner.GetLayoutInfo() is TabStopLayout) && pending)) {
                var child = block.Children[start];
                var bounds = block.Children[start].Bounds;
                child.Bounds = new RectangleF(bounds.X + offset, bounds.Y, bounds.Width, bounds.Height);
            }
            start++;
        }
        return true;
    }
    /// <summary>
    /// The segment ends just before the next tab stop child. The offset makes the text before the
    /// separator end at the tab position, unless the rest would then pass the available width, in
    /// which case the segment is pushed to end at that width; if the text before the separator
    /// already reaches the position, the offset is 0.
    /// </summary>
    private float MeasureTabOffset(LayoutBlock block, int start, bool inCell) {
        float offset = 0, total = 0, available = 0;
        int end = FindTabOwnerIndex(block, start);
        WelriTec.Documents.Paragraph paragraph = GetOwningParagraph(block);
        float textWidth = MeasureTextWidth(paragraph, start, end);
        float position = 0f;
        if (paragraph.Format.Tabs.Count > 0) {
            position = paragraph.Format.Tabs[0].Position;
        }
        else {
            position = 0;
        }
        for (int index = start; index <= end; index++) {
            var bounds = block.Children[index].Bounds;
            total = total + bounds.Width;
        }
        if (inCell) {
            WelriTec.TableCell cell = paragraph.Owner as WelriTec.TableCell;
            // Within a cell, the available width is the cell's layout width less its left and
            // right padding, and the position stays the paragraph's first tab position.
            available = (float)(cell.LayoutWidth - (cell.cellFormat.GetPaddings().GetLeft() + cell.cellFormat.GetPaddings().GetRight()));
        }
        else {
            // Outside a cell, the width is the section's client width, and the position runs from
            // the segment's first child to the stop held by the child just before it, which must
            // have a TabStopLayout for previous to be non-null.
            available = MeasureParagraphWidth(paragraph);
            var previous = block.Children[start - 1].Owner.GetLayoutInfo() as TabStopLayout;
            float stopPosition = previous.currentStop.GetPosition();
            var bounds = block.Children[start].Bounds;
            position = stopPosition - bounds.X;
        }
        // Example: position 100, textWidth 40, total 70, available 200: the 30 after the separator
        // fits in the 100 left, so the offset is 60; with available 120 it does not fit in 20, so
        // the offset is 120 - 70 = 50.
        if (textWidth < position) {
            if (total - textWidth < available - position) {
                offset = position - textWidth;
            }
            else {
                offset = available - total;
            }
        }
        return offset;
    }
    /// <summary>
    /// Climbs Owner links from the paragraph to the first Section and returns its page client
    /// width, or 0 when the chain ends without one.
    /// </summary>
    private float MeasureParagraphWidth(WelriTec.Documents.Paragraph paragraph) {
        WelriTec.DocumentObject current = paragraph;
        float width = 0f;
        while (true) {
            if (!(current is WelriTec.Section) && current != null) {
                current = current.Owner;
                continue;
            }
            if (current is WelriTec.Section) {
                width = (current as WelriTec.Section).PageSetup.ClientWidth;
            }
            break;
        }
        return width;
    }
    internal float GetSectionClientWidth(WelriTec.Section section) {
        float width = 0;
        if (section != null) {
            width = section.PageSetup.ClientWidth;
        }
        return width;
    }
    /// <summary>
    /// Here start and end index the paragraph's ChildObjects. Adds the width of the part before the
    /// first separator in the range ScanParagraphText matched; with no match the index returned is
    /// 0 and only the summed widths of the scanned ranges come back.
    /// </summary>
    internal float MeasureTextWidth(WelriTec.Documents.Paragraph paragraph, int start, int end) {
        float width = 0f;
        if (paragraph.ChildObjects.Count <= 0) {
            return width;
        }
        int index = 0;
        int separator = 0;
        bool found = false;
        index = ScanParagraphText(paragraph, start, end, ref width, ref separator, ref found);
        if (!(paragraph.ChildObjects[index] is WelriTec.Fields.TextRange)) {
            return width;
        }
        if (found) {
            // For example, if "12.50" matched with '.', only "12" is measured.
            string[] parts = (paragraph.ChildObjects[index] as WelriTec.Fields.TextRange).Text.Split((char)separator);
            System.Drawing.SizeF size = MeasureText(paragraph.ChildObjects[index] as WelriTec.Fields.TextRange, parts[0]);
            width = width + size.Width;
            return width;
        }
        return width;
    }
    /// <summary>
    /// Adds the widths of whole text ranges from start to end until one holds a separator, while
    /// non-text children add nothing. A range with a digit gets its separator from TryParseNumber;
    /// a range without digits matches only if it contains the culture's decimal separator.
    /// </summary>
    private int ScanParagraphText(WelriTec.Documents.Paragraph paragraph, int start, int end, ref float width, ref int separator, ref bool found) {
        char decimalSeparator = System.Globalization.CultureInfo.CurrentCulture.NumberFormat.NumberDecimalSeparator[0];
        bool matched = false;
        bool hasDigit = false;
        int result = 0, index = start;
        while (index <= end) {
            WelriTec.Fields.TextRange range = paragraph.ChildObjects[index] as WelriTec.Fields.TextRange;
            if (range == null) {
                index++;
                continue;
            }
            separator = 0;
            hasDigit = false;
            char[] chars = range.Text.ToCharArray();
            int position = 0;
            while (position < chars.Length) {
                if (!char.IsNumber(chars[position])) {
                    position++;
                    continue;
                }
                hasDigit = true;
                break;
            }
            if (hasDigit) {
                matched = TryParseNumber(chars, ref separator);
            }
            else {
                if (range.Text.Contains(decimalSeparator.ToString())) {
                    matched = true;
                }
                separator = decimalSeparator;
            }
            // On a match, that range's own width is not added and its index is returned; with no
            // match the result stays 0.
            if (matched) {
                result = index;
                found = true;
                break;
            }
            var size = MeasureText(range, range.Text);
            width = width + size.Width;
            index++;
        }
        return result;
    }
    /// <summary>
    /// Returns the first character that is not a digit, not a control or non-ASCII character
    /// (except U+2019 and U+201D), follows a digit, and is not the culture's currency group
    /// separator. With ',' groups and '.' decimals, "1,234.5" skips ',' and returns '.'; a
    /// one-character array skips the follows-a-digit test.
    /// </summary>
    private bool TryParseNumber(char[] chars, ref int separator) {
        char rightSingleQuote = (char)8217;
        char rightDoubleQuote = (char)8221;
        int index = 0;
        while (index < chars.Length) {
            int current = chars[index];
            if (char.IsNumber(chars[index])) {
                index++;
                continue;
            }
            if ((current <= 31 || current >= 127) && current != rightSingleQuote && current != rightDoubleQuote) {
                index++;
                continue;
            }
            if (chars.Length != 1 && (index <= 0 || !char.IsNumber(chars[index - 1]))) {
                index++;
                continue;
            }
            if (current == System.Globalization.CultureInfo.CurrentCulture.NumberFormat.CurrencyGroupSeparator[0]) {
                index++;
                continue;
            }
            separator = current;
            return true;
        }
        return false;
    }
    /// <summary>
    /// Returns the block's owner when it is a paragraph, or the parent of a ChildWindow owner when
    /// that parent is a paragraph; otherwise null.
    /// </summary>
    private WelriTec.Documents.Paragraph GetOwningParagraph(LayoutBlock block) {
        WelriTec.Documents.Paragraph paragraph = null;
        if (block.Owner != null) {
            if (block.Owner is WelriTec.Documents.Paragraph) {
                paragraph = block.Owner as WelriTec.Documents.Paragraph;
            }
            else if (block.Owner is ChildWindow) {
                bool isParagraph = ((ChildWindow)block.Owner).Parent is WelriTec.Documents.Paragraph;
                if (isParagraph) {
                    paragraph = ((ChildWindow)block.Owner).Parent as WelriTec.Documents.Paragraph;
                }
            }
        }
        return paragraph;
    }
    /// <summary>
    /// Starts from the object's owner, so the object itself is never returned even if it is a
    /// paragraph; null when no ancestor is one.
    /// </summary>
    private WelriTec.Documents.Paragraph FindContainingParagraph(WelriTec.DocumentObject documentObject) {
        var current = documentObject.Owner;
        while (current != null) {
            if (current is WelriTec.Documents.Paragraph) {
                break;
            }
            current = current.Owner;
        }
        return current as WelriTec.Documents.Paragraph;
    }
    /// <summary>
    /// Returns the index just before the first tab stop child at or after start, so start - 1 when
    /// start itself is one, or the last index when none follows.
    /// </summary>
    private int FindTabOwnerIndex(LayoutBlock block, int start) {
        TabStopLayout tabStop = null;
        int index = start;
        while (index < block.Children.Count) {
            tabStop = block.Children[index].Owner.GetLayoutInfo() as TabStopLayout;
            if (tabStop != null) {
                return index - 1;
            }
            index++;
        }
        return block.Children.Count - 1;
    }
}
