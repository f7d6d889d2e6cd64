/*
 * Writes the paragraph-level formatting of a paragraph or style as markup through the context's
 * MarkupWriter. WriteNodeWithAttrs builds a fresh WriterState and fills it with CollectAttributes,
 * first from the given attributes and again from any revision attributes found there. It writes
 * one start element with attributes only when some collected entry still counts as pending or a
 * flag forces output. Tabs and outline data follow through WriteTabs and WriteOutline, whose
 * boolean results tell the caller whether an enclosing element is open and must be closed. Every
 * private method reads and writes the shared state field, so each one is meant to run inside a
 * WriteNodeWithAttrs call.
 */
using System;

using WelriTec;
using WelriTec.Collections;
using WelriTec.Documents;
using WelriTec.Fields;
using WelriTec.Formatting;

/// <summary>
/// One instance keeps the inline and suspended flags across calls, while the per-node WriterState
/// is replaced at the start of each WriteNodeWithAttrs call.
/// </summary>
internal class ParagraphBookmarkWriter
{
    // Fields
    private readonly DocumentContext2 context;
    /// <summary>
    /// Set through IsSuspended. It can force the start element open, affects BreakBefore and,
    /// together with isInline, blocks the section column count in CollectSectionColumns.
    /// </summary>
    private bool isSuspended;
    private bool isInline;
    /// <summary>
    /// Per-call scratch state shared by all private methods. It is reassigned on every
    /// WriteNodeWithAttrs call, so a nested call would overwrite the outer call's data.
    /// </summary>
    private WriterState state;

    // Methods

    internal ParagraphBookmarkWriter(DocumentContext2 context) {
        this.context = context;
        isInline = false;
        isSuspended = false;
    }

    /// <summary>
    /// Writes with forceWrite off, so an element appears only if the attributes or the flags
    /// require one.
    /// </summary>
    internal void WriteNode(IStorage node, FormatBase attrs) {
        WriteNodeWithAttrs(node, attrs, false);
    }

    internal void WriteNodeWithAttrs(IStorage node, FormatBase attrs, bool forceWrite) {
        MarkupWriter writer = context.GetWriter();
        // A new state discards every value collected for the previous node, including Tabs,
        // Revision and PendingCount.
        state = new WriterState();
        CollectAttributes(node, attrs, forceWrite);
        // The revision is captured by the 10010 case in CollectAttributes. Its attributes are
        // merged into the same state, so values from the second pass overwrite or add to the
        // first, and PendingCount keeps summing.
        if(state.Revision != null) {
            CollectAttributes(node, (FormatBase)state.Revision.GetAttributes(), forceWrite);
        }
        // The Normal style gets an element, with the widow-control branch below, only when the
        // document settings ask for the normal style to be written.
        bool isNormalStyle = context.GetDocument().Settings.WriteNormalStyle && node is Style && (node as Style).StyleIdentifier == SymbolCode2.Normal;
        // PendingCount above zero means at least one collected entry needs output. The other
        // conditions open the element even when nothing is pending.
        bool isOpen = state.PendingCount > 0 || IsInline || IsSuspended || state.WidowControl || isNormalStyle || forceWrite;
        if(isOpen) {
            writer.WriteStartElement(BookmarkStart.b("", 13));
            writer.WriteAttribute(BookmarkStart.b("", 13), state.ContextualSpacing);
            writer.WriteAttribute(BookmarkStart.b("", 13), state.Alignment);
            writer.WriteAttribute(BookmarkStart.b("", 13), state.Distribution);
            // A section value is looked up only for paragraphs, and the cast below expects it to
            // be stored as an int. A setting counts only when it is greater than zero.
            object columnSetting = node is Paragraph ? context.GetCurrentSection().SectPr.GetValue(2350) : null;
            bool hasColumnSetting = columnSetting != null && (int)columnSetting > 0;
            // Inline mode, or suspended mode without a positive column setting, replaces whatever
            // BreakBefore the attributes set. Suspended mode with a positive setting fills
            // BreakBefore only when the attributes left it null.
            if(IsInline || (IsSuspended && !hasColumnSetting)) {
                state.BreakBefore = BookmarkStart.b("", 13);
            }
            else if(IsSuspended && hasColumnSetting && state.BreakBefore == null) {
                state.BreakBefore = BookmarkStart.b("", 13);
            }
            writer.WriteAttribute(BookmarkStart.b("", 13), state.BreakBefore);
            writer.WriteAttribute(BookmarkStart.b("", 13), state.TabInfoText);
            writer.WriteAttribute(BookmarkStart.b("", 13), state.FirstLineIndent);
            if(state.LineSpacingRule == WelriTec.LineSpacingRule.AtLeast) {
                writer.WriteAttribute(BookmarkStart.b("", 13), state.LineSpacing);
            }
            else {
                writer.WriteAttribute(BookmarkStart.b("", 13), state.LineSpacing);
            }
            // Box carries the four sides' spacing and borders collected in CollectAttributes and
            // CollectBorders, and it writes them itself.
            state.Box.Write(writer);
            writer.WriteAttribute(BookmarkStart.b("", 13), state.KeepLinesTogether);
            writer.WriteAttribute(BookmarkStart.b("", 13), state.KeepWithNext);
            if(state.WidowControl || isNormalStyle) {
                writer.WriteAttribute(BookmarkStart.b("", 13), BookmarkStart.b("", 13));
                writer.WriteAttribute(BookmarkStart.b("", 13), BookmarkStart.b("", 13));
            }
            else {
                writer.WriteAttribute(BookmarkStart.b("", 13), BookmarkStart.b("", 13));
                writer.WriteAttribute(BookmarkStart.b("", 13), BookmarkStart.b("", 13));
            }
            writer.WriteAttribute(BookmarkStart.b("", 13), state.SnapToGrid);
            writer.WriteAttribute(BookmarkStart.b("", 13), state.ColumnBreak);
            writer.WriteAttribute(BookmarkStart.b("", 13), state.Columns);
            writer.WriteAttribute(BookmarkStart.b("", 13), state.LineNumbers);
            writer.WriteAttribute(BookmarkStart.b("", 13), state.SuppressHyphens);
            writer.WriteAttribute(BookmarkStart.b("", 13), state.MirrorIndents);
            writer.WriteAttribute(BookmarkStart.b("", 13), state.WeightText);
            // The default tab width is written only for forced writes and only when it is neither
            // 0 nor 1134. It is divided by 20 before formatting, so 720 becomes 36.
            if(forceWrite && context.GetDocument().Settings.DefaultTabWidth != 0f && context.GetDocument().Settings.DefaultTabWidth != 1134f) {
                writer.WriteAttribute(BookmarkStart.b("", 13), UnitConverter4.FormatPoints((double)(context.GetDocument().Settings.DefaultTabWidth / 20f)));
            }
            // The column count goes out for the first section when it has no previous sibling, or
            // whenever the context reports a new section, and only if that section has column
            // settings.
            if((context.GetSectionNumber() == 1 && context.GetCurrentSection().PreviousSibling == null) || context.IsNewSection()) {
                if(context.GetCurrentSection().SectPr.HasColumnSettings()) {
                    context.GetCurrentSection().SectPr.GetColumnCount();
                    writer.WriteIntAttribute(BookmarkStart.b("", 13), context.GetCurrentSection().SectPr.GetColumnCount());
                }
            }
        }
        // When no break-before was collected, a page break inside the previous paragraph is
        // carried onto this paragraph.
        if(state.BreakBefore == null && node is Paragraph) {
            Paragraph paragraph = node as Paragraph;
            Paragraph previous = paragraph.PreviousSibling as Paragraph;
            if(previous != null) {
                // The previous paragraph is scanned only if it has more than one child object.
                // With zero or one child the loop does not run.
                DocumentObject child = previous.ChildObjects.Count > 1 ? previous.FirstChild : null;
                while(child != null) {
                    if(child is Break && (child as Break).BreakType == BreakType.PageBreak) {
                        // With an open element, only the first page break found is written,
                        // because BreakBefore is then set. Without one, each page break found
                        // writes its own self-contained element.
                        if(isOpen) {
                            if(state.BreakBefore == null) {
                                writer.WriteAttribute(BookmarkStart.b("", 13), BookmarkStart.b("", 13));
                                state.BreakBefore = BookmarkStart.b("", 13);
                            }
                        }
                        else {
                            writer.WriteStartElement(BookmarkStart.b("", 13));
                            writer.WriteAttribute(BookmarkStart.b("", 13), BookmarkStart.b("", 13));
                            writer.WriteEndElement(BookmarkStart.b("", 13));
                        }
                    }
                    child = child.NextSibling as DocumentObject;
                }
            }
        }
        // WriteTabs runs first, since it is the left operand of the OR. Its true result, or an
        // already open element, tells WriteOutline that an element is open. The single end element
        // here then closes whichever element is open.
        if(WriteOutline(node, WriteTabs(node, isOpen) || isOpen)) {
            writer.WriteEndElement(BookmarkStart.b("", 13));
        }
    }

    /// <summary>
    /// Returns the isOpen value it receives when there is no outline level and no outline number.
    /// Otherwise it writes one outline element and returns true, opening a wrapper first if none
    /// was open.
    /// </summary>
    private bool WriteOutline(IStorage node, bool isOpen) {
        if(state.OutlineLevel == null && state.OutlineNumber == null) {
            return isOpen;
        }
        if(!isOpen) {
            context.GetWriter().WriteStartElement(BookmarkStart.b("", 16));
        }
        string textLength = null;
        if(node is Paragraph) {
            int length = 0;
            // Only TextRange children add to the count. For example, ranges "ab" and "cde" give 5,
            // and a paragraph with no text yields 1 because zero is replaced. Style nodes leave
            // the length null.
            foreach(DocumentObject child in (node as Paragraph).ChildObjects) {
                TextRange range = child as TextRange;
                if(range != null) {
                    length += range.Text.Length;
                }
            }
            textLength = (length > 0 ? length : 1).ToString();
        }
        MarkupWriter writer = context.GetWriter();
        object[] values = new object[6];
        values[0] = BookmarkStart.b("", 16);
        // A missing outline level falls back to a fixed value, while a missing outline number is
        // passed as null.
        values[1] = state.OutlineLevel != null ? state.OutlineLevel : BookmarkStart.b("", 16);
        values[2] = BookmarkStart.b("", 16);
        values[3] = state.OutlineNumber;
        values[4] = BookmarkStart.b("", 16);
        values[5] = textLength;
        writer.WriteElement(BookmarkStart.b("", 16), values);
        return true;
    }

    /// <summary>
    /// Merges the collected tabs with the paragraph style's tabs when the paragraph has no tabs of
    /// its own in its format. It returns true only if at least one tab was written, which means an
    /// enclosing element is open for the caller to close.
    /// </summary>
    private bool WriteTabs(IStorage node, bool isOpen) {
        Paragraph paragraph = node is Paragraph ? (Paragraph)node : null;
        TabCollection tabs = state.Tabs;
        // With no collected tabs, nothing is written, not even style tabs, and the caller's isOpen
        // decides closing.
        if(tabs == null || tabs.Count == 0) {
            return false;
        }
        MarkupWriter writer = context.GetWriter();
        bool nothingWritten = true;
        TabCollection styleTabs = null;
        if(paragraph != null && paragraph.ParaStyle != null && paragraph.Format.Tabs == null) {
            styleTabs = paragraph.ParaStyle.ParaPr.Tabs;
        }
        // Tab positions are written relative to LeftIndent. A paragraph with no left indent from
        // its attributes borrows the style's left indent.
        if(paragraph != null && state.LeftIndent == 0f && paragraph.ParaStyle != null) {
            state.LeftIndent = paragraph.ParaStyle.ParaPr.LeftIndent;
        }
        // The merge assumes both collections are ordered by position and compares positions
        // truncated to int. For example, own tabs 100 and 300 with style tabs 50, 100 and 400
        // write 50, 100 (own), 300 and 400. The style tab at 100 is consumed without being
        // written.
        int styleIndex = 0;
        for(int i = 0; i < tabs.Count; i++) {
            Tab tab = tabs[i];
            if(styleTabs != null) {
                while(styleIndex < styleTabs.Count) {
                    Tab styleTab = styleTabs[styleIndex];
                    int stylePosition = (int)styleTab.Position;
                    int position = (int)tab.Position;
                    // A style tab beyond the current own tab waits for a later own tab or for the
                    // tail loop below.
                    if(stylePosition > position) {
                        break;
                    }
                    // A style tab at the same position is skipped, because styleIndex still
                    // advances, so the paragraph's own tab takes its place.
                    if(stylePosition < position) {
                        nothingWritten = WriteTab(styleTab, nothingWritten, isOpen);
                    }
                    styleIndex++;
                }
            }
            nothingWritten = WriteTab(tab, nothingWritten, isOpen);
        }
        // Writes the style tabs that lie beyond the last own tab.
        if(styleTabs != null) {
            while(styleIndex < styleTabs.Count) {
                nothingWritten = WriteTab(styleTabs[styleIndex++], nothingWritten, isOpen);
            }
        }
        if(nothingWritten) {
            return false;
        }
        // Closes the inner tab list element that WriteTab opened. An outer wrapper that WriteTab
        // may have opened stays open for WriteNodeWithAttrs to close.
        writer.WriteEndElement(BookmarkStart.b("", 12));
        return true;
    }

    /// <summary>
    /// The nothingWritten flag threads through the calls. The first tab actually written opens the
    /// list element, preceded by a wrapper element when none is open, and every later tab just
    /// appends.
    /// </summary>
    private bool WriteTab(Tab tab, bool nothingWritten, bool isOpen) {
        // Tabs whose justification has no text form are skipped, and the flag passes through
        // unchanged.
        if(CharacterCodes.TabJustificationToText(tab.Justification) == null) {
            return nothingWritten;
        }
        MarkupWriter writer = context.GetWriter();
        if(nothingWritten) {
            if(!isOpen) {
                writer.WriteStartElement(BookmarkStart.b("", 9));
            }
            writer.WriteStartElement(BookmarkStart.b("", 9));
        }
        // The decimal-justification value is null for other justifications. The position is
        // written relative to LeftIndent, so a tab at 72 with a left indent of 36 is written as
        // 36.
        writer.WriteElement(BookmarkStart.b("", 9), new object[] {
            BookmarkStart.b("", 9),
            CharacterCodes.TabJustificationToText(tab.Justification),
            BookmarkStart.b("", 9),
            CharacterCodes.TabLeaderToLabel(tab.TabLeader),
            BookmarkStart.b("", 9),
            CharacterCodes.TabLeaderToText(tab.TabLeader),
            BookmarkStart.b("", 9),
            (tab.Justification == WelriTec.Documents.TabJustification.Decimal) ? BookmarkStart.b("", 9) : null,
            BookmarkStart.b("", 9),
            UnitConverter4.FormatValue(tab.Position - state.LeftIndent)
        });
        return false;
    }

    /// <summary>
    /// Each non-null attribute first adds one to PendingCount. Cases that should not force an
    /// element on their own subtract it again, so PendingCount ends as the number of entries that
    /// need output.
    /// </summary>
    private void CollectAttributes(IStorage node, FormatBase attrs, bool forceWrite) {
        // Attributes may be copied into a new CharacterFormat, in which case the loop reads the
        // copy rather than the caller's object.
        FormatBase source = PrepareAttributes(node, attrs, forceWrite);
        state.Box.Suppressed = false;
        // Only paragraphs and styles supply a ParagraphFormat. For any other node, format stays
        // null and the helpers that need it skip their work.
        ParagraphFormat format = null;
        if(node is Paragraph) {
            format = (node as Paragraph).Format;
        }
        else if(node is Style) {
            format = (node as Style).ParaPr;
        }
        // Forced writes preset these two values before the loop, and matching attributes later
        // overwrite them.
        if(forceWrite) {
            state.ContextualSpacing = BookmarkStart.b("", 13);
            state.SuppressHyphens = BookmarkStart.b("", 13);
        }
        WelriTec.Documents.HorizontalAlignment alignment = WelriTec.Documents.HorizontalAlignment.Left;
        bool hasAlignment = false;
        for(int i = 0; i < source.Count; i++) {
            int key = source.GetKeyAt(i);
            object value = source.GetValueAt(i);
            if(value == null) {
                continue;
            }
            state.PendingCount++;
            switch(key) {
                // Only non-default sides are copied into the box, and CollectBorders fills the
                // rest from the format. A border set that is default as a whole does not count as
                // pending.
                case 20: {
                    WelriTec.Documents.Borders borders = value as WelriTec.Documents.Borders;
                    if(!borders.Left.IsDefault) {
                        state.Box.Left.Border = borders.Left;
                        state.Box.Left.BorderSpacing = UnitConverter4.FormatPoints((double)borders.Left.Space);
                    }
                    if(!borders.Right.IsDefault) {
                        state.Box.Right.Border = borders.Right;
                        state.Box.Right.BorderSpacing = UnitConverter4.FormatPoints((double)borders.Right.Space);
                    }
                    if(!borders.Top.IsDefault) {
                        state.Box.Top.Border = borders.Top;
                        state.Box.Top.BorderSpacing = UnitConverter4.FormatPoints((double)borders.Top.Space);
                    }
                    if(!borders.Bottom.IsDefault) {
                        state.Box.Bottom.Border = borders.Bottom;
                        state.Box.Bottom.BorderSpacing = UnitConverter4.FormatPoints((double)borders.Bottom.Space);
                    }
                    if(borders.IsDefault) {
                        state.PendingCount--;
                    }
                    break;
                }
                case 1020:
                    hasAlignment = true;
                    alignment = (WelriTec.Documents.HorizontalAlignment)value;
                    break;
                case 1040:
                    if((bool)value) {
                        state.KeepWithNext = BookmarkStart.b("", 13);
                    }
                    else {
                        state.KeepWithNext = BookmarkStart.b("", 13);
                    }
                    break;
                case 1050:
                    if((bool)value) {
                        state.KeepLinesTogether = BookmarkStart.b("", 13);
                    }
                    else {
                        state.KeepLinesTogether = BookmarkStart.b("", 13);
                    }
                    break;
                case 1060:
                    if((bool)value) {
                        state.BreakBefore = BookmarkStart.b("", 13);
                    }
                    else {
                        state.BreakBefore = BookmarkStart.b("", 13);
                    }
                    break;
                // A true value needs no output and is not counted. Only false sets
                // SuppressHyphens.
                case 1090:
                    if((bool)value) {
                        state.PendingCount--;
                    }
                    else {
                        state.SuppressHyphens = BookmarkStart.b("", 13);
                    }
                    break;
                case 1130:
                    if((bool)value) {
                        state.ColumnBreak = BookmarkStart.b("", 13);
                    }
                    else {
                        state.ColumnBreak = BookmarkStart.b("", 13);
                    }
                    break;
                case 1140: {
                    TabCollection tabs = (TabCollection)value;
                    if(tabs.Count == 0) {
                        state.PendingCount--;
                    }
                    else {
                        state.Tabs = tabs;
                    }
                    break;
                }
                // For a list paragraph whose list format holds the same key, the list supplies the
                // value, so it is neither stored nor counted.
                case 1150:
                    if(node is Paragraph && (node as Paragraph).IsList && (node as Paragraph).ListFormat.GetValue(1150) != null) {
                        state.PendingCount--;
                    }
                    else {
                        state.Box.Right.Spacing = UnitConverter4.FormatPoints((double)(float)value);
                        MarkInCell(node);
                    }
                    break;
                case 1160:
                    if(node is Paragraph && (node as Paragraph).IsList && (node as Paragraph).ListFormat.GetValue(1160) != null) {
                        state.PendingCount--;
                    }
                    else {
                        state.Box.Left.Spacing = UnitConverter4.FormatPoints((double)(float)value);
                        MarkInCell(node);
                    }
                    // LeftIndent is recorded even when the list case skipped the box spacing,
                    // because WriteTab uses it to make tab positions relative.
                    state.LeftIndent = (float)value;
                    break;
                case 1170:
                    state.FirstLineIndent = UnitConverter4.FormatPoints((double)(float)value);
                    break;
                case 1200:
                    state.Box.Top.Spacing = UnitConverter4.FormatPoints((double)(float)value);
                    break;
                // Only the flag is recorded here. The adjustment after the loop decides what
                // happens to Top.Spacing.
                case 1210:
                    state.AutoSpaceBefore = (bool)value;
                    state.PendingCount--;
                    break;
                // The paragraph's spacing after is still stored but stops counting as pending when
                // the next paragraph's spacing before is larger. For example, this 6 and next 12
                // is not counted, while this 12 and next 12 counts. An automatic spacing before on
                // the next paragraph is compared as 14.
                case 1220:
                    if(node is Paragraph) {
                        Paragraph paragraph = (Paragraph)node;
                        object nextBefore = null;
                        if(paragraph.NextSibling is Paragraph) {
                            Paragraph next = (Paragraph)paragraph.NextSibling;
                            nextBefore = next.Format.GetValue(1200);
                            if(nextBefore != null && next.Format.BeforeAutoSpacing) {
                                nextBefore = 14f;
                            }
                        }
                        if(nextBefore != null && !((float)nextBefore <= (float)value)) {
                            state.Box.Bottom.Spacing = UnitConverter4.FormatPoints((double)(float)value);
                            state.PendingCount--;
                        }
                        else {
                            state.Box.Bottom.Spacing = UnitConverter4.FormatPoints((double)(float)value);
                            MarkInCell(node);
                        }
                    }
                    else {
                        state.Box.Bottom.Spacing = UnitConverter4.FormatPoints((double)(float)value);
                    }
                    break;
                case 1230:
                    state.AutoSpaceAfter = (bool)value;
                    state.PendingCount--;
                    break;
                case 1240:
                    if((bool)value) {
                        state.ContextualSpacing = BookmarkStart.b("", 13);
                    }
                    else {
                        state.ContextualSpacing = BookmarkStart.b("", 13);
                    }
                    break;
                case 1260:
                    if((bool)value) {
                        state.LineNumbers = BookmarkStart.b("", 13);
                    }
                    else {
                        state.LineNumbers = BookmarkStart.b("", 13);
                    }
                    break;
                case 1280:
                    state.TextFlow = (byte)value;
                    break;
                case 1410:
                    if((bool)value) {
                        state.MirrorIndents = BookmarkStart.b("", 13);
                    }
                    else {
                        state.PendingCount--;
                    }
                    break;
                // Outline data does not open the main element, because WriteOutline writes it
                // separately and opens its own wrapper.
                case 1450:
                    state.OutlineLevel = ((int)value).ToString();
                    state.PendingCount--;
                    break;
                case 1460:
                    state.TabInfoText = UnitConverter4.FormatTabInfo((TabInfo)value);
                    if(state.TabInfoText == null) {
                        state.PendingCount--;
                    }
                    break;
                case 1470:
                    state.WidowControl = (bool)value;
                    break;
                // The outline number is kept only alongside an outline level in the same source,
                // and it never counts as pending.
                case 1500:
                    if(source.HasValue(1450)) {
                        state.OutlineNumber = UnitConverter4.FormatValue(value);
                    }
                    state.PendingCount--;
                    break;
                case 1510:
                    state.WeightText = CharacterCodes.WeightToText((Weight)value);
                    if(state.WeightText == null) {
                        state.PendingCount--;
                    }
                    break;
                case 1560:
                    if((bool)value) {
                        state.SnapToGrid = BookmarkStart.b("", 13);
                    }
                    else {
                        state.SnapToGrid = BookmarkStart.b("", 13);
                    }
                    break;
                // A negative spacing is turned positive, so -12 becomes 12. When a rule is present
                // it is recorded, but a paragraph whose own format has key 1330 gets no line
                // spacing text. Without a rule the value is formatted as plain points.
                case 1650: {
                    float spacing = Math.Abs((float)value);
                    if(source.HasKey(1655)) {
                        WelriTec.LineSpacingRule rule = (WelriTec.LineSpacingRule)source.GetValue(1655);
                        state.LineSpacingRule = rule;
                        bool hasOwnSpacing = node is Paragraph ? (node as Paragraph).Format.HasKey(1330) : false;
                        if(!hasOwnSpacing && (node is Paragraph || node is Style)) {
                            state.LineSpacing = UnitConverter4.FormatLineSpacing(spacing, rule);
                        }
                    }
                    else {
                        state.LineSpacing = UnitConverter4.FormatPoints((double)spacing);
                    }
                    break;
                }
                // Storing the revision makes WriteNodeWithAttrs run a second collection pass over
                // its attributes.
                case 10010:
                    state.Revision = (FormatRevision2)value;
                    state.PendingCount--;
                    break;
                // Any key without a case is ignored and does not count.
                default:
                    state.PendingCount--;
                    break;
            }
        }
        // These helpers run after the loop because they adjust values and PendingCount that the
        // loop produced.
        CollectSectionColumns(node);
        CollectAlignment(node, format, alignment, hasAlignment);
        // With automatic spacing before, the first paragraph in its container drops its top
        // spacing and its pending count. Any other node gets 14 points instead of the stored
        // value.
        if(state.AutoSpaceBefore && state.Box.Top.Spacing != null) {
            if(node is Paragraph && (node as Paragraph).PreviousSibling == null) {
                state.Box.Top.Spacing = null;
                state.PendingCount--;
            }
            else {
                state.Box.Top.Spacing = UnitConverter4.FormatPoints(14d);
            }
        }
        // This mirrors the top case: a paragraph with no next sibling drops its bottom spacing,
        // and others get 14 points.
        if(state.AutoSpaceAfter && state.Box.Bottom.Spacing != null) {
            if(node is Paragraph && (node as Paragraph).NextSibling == null) {
                state.Box.Bottom.Spacing = null;
                state.PendingCount--;
            }
            else {
                state.Box.Bottom.Spacing = UnitConverter4.FormatPoints(14d);
            }
        }
        CollectWidowControl(node, format);
        CollectBorders(node, format);
        CollectSpacing(node, format);
    }

    /// <summary>
    /// Applies only to paragraphs in a table cell that have a format. It fills missing top and
    /// bottom spacing and line spacing from that format, including top or bottom spacing cleared
    /// just before by the automatic-spacing step.
    /// </summary>
    private void CollectSpacing(IStorage node, ParagraphFormat format) {
        if(!(node is Paragraph) || !((node as Paragraph).OwnerTextBody is TableCell) || format == null) {
            return;
        }
        if(state.Box.Top.Spacing == null) {
            state.Box.Top.Spacing = UnitConverter4.FormatPoints((double)format.BeforeSpacing);
        }
        if(state.Box.Bottom.Spacing == null) {
            state.Box.Bottom.Spacing = UnitConverter4.FormatPoints((double)format.AfterSpacing);
        }
        if(state.LineSpacing == null) {
            state.LineSpacingRule = format.LineSpacingRule;
            state.LineSpacing = UnitConverter4.FormatLineSpacing(format.LineSpacing, format.LineSpacingRule);
        }
        // Counts even when nothing was missing, so every cell paragraph with a format gets an
        // element.
        state.PendingCount++;
    }

    /// <summary>
    /// Widow control comes from the format only when the paragraph's own format lacks key 1470. For
    /// styles, the value from the attribute loop stands.
    /// </summary>
    private void CollectWidowControl(IStorage node, ParagraphFormat format) {
        if(node is Paragraph && !(node as Paragraph).Format.HasKey(1470)) {
            state.WidowControl = format.IsWidowControl;
        }
    }

    /// <summary>
    /// Any side still lacking a border or its spacing takes both from the format's borders. With a
    /// null format, those sides stay as collected.
    /// </summary>
    private void CollectBorders(IStorage node, ParagraphFormat format) {
        if(state.Box.Top.Border == null || state.Box.Top.BorderSpacing == null) {
            if(format != null) {
                state.Box.Top.Border = format.Borders.Top;
                state.Box.Top.BorderSpacing = UnitConverter4.FormatPoints((double)format.Borders.Top.Space);
            }
        }
        if(state.Box.Bottom.Border == null || state.Box.Bottom.BorderSpacing == null) {
            if(format != null) {
                state.Box.Bottom.Border = format.Borders.Bottom;
                state.Box.Bottom.BorderSpacing = UnitConverter4.FormatPoints((double)format.Borders.Bottom.Space);
            }
        }
        if(state.Box.Left.Border == null || state.Box.Left.BorderSpacing == null) {
            if(format != null) {
                state.Box.Left.Border = format.Borders.Left;
                state.Box.Left.BorderSpacing = UnitConverter4.FormatPoints((double)format.Borders.Left.Space);
            }
        }
        if(state.Box.Right.Border == null || state.Box.Right.BorderSpacing == null) {
            if(format != null) {
                state.Box.Right.Border = format.Borders.Right;
                state.Box.Right.BorderSpacing = UnitConverter4.FormatPoints((double)format.Borders.Right.Space);
            }
        }
        state.Box.Finish(false, false);
    }

    /// <summary>
    /// Only ever sets the context's in-cell flag to true. Nothing here resets it.
    /// </summary>
    private void MarkInCell(IStorage node) {
        if(node is Paragraph) {
            Paragraph paragraph = node as Paragraph;
            if(paragraph.IsInCell) {
                context.SetInCell(true);
            }
        }
    }

    /// <summary>
    /// For the first paragraph of its section body, a section value under 2180 or 2110 sets a
    /// column-break marker, and the column count is recorded unless the writer is inline or
    /// suspended.
    /// </summary>
    private void CollectSectionColumns(IStorage node) {
        if(!(node is Paragraph)) {
            return;
        }
        Paragraph paragraph = node as Paragraph;
        Section section = paragraph.GetOwnerSection();
        if(section == null) {
            return;
        }
        SectionProperties sectPr = section.SectPr;
        object columns = sectPr.GetValue(2180);
        object columnBreak = sectPr.GetValue(2110);
        // The reference comparison makes sure only that exact paragraph object, the body's first,
        // qualifies.
        if(section.Body.Paragraphs.Count > 0 && (object)paragraph == (object)section.Body.Paragraphs[0]) {
            if(columns != null || columnBreak != null) {
                state.ColumnBreak = BookmarkStart.b("", 10);
            }
            if(sectPr.HasColumnSettings() && !isInline && !isSuspended) {
                state.ColumnCount = ValueConverter.ToText(sectPr.GetColumnCount());
                state.PendingCount++;
            }
        }
        // Runs for any paragraph whose ColumnBreak equals the marker string, compared by value. It
        // fills Columns once, from 2180 when present and otherwise from a fixed value, and counts
        // it.
        if(state.ColumnBreak == BookmarkStart.b("", 10) && !SupportUtils.HasText(state.Columns)) {
            object columnValue = sectPr.GetValue(2180);
            if(columnValue != null) {
                state.Columns = ValueConverter.ToText((int)columnValue);
            }
            else {
                state.Columns = BookmarkStart.b("", 10);
            }
            state.PendingCount++;
        }
    }

    /// <summary>
    /// Builds the alignment text from the explicit alignment plus, for cell paragraphs, the cell's
    /// text orientation and vertical alignment. It then corrects PendingCount so an alignment is
    /// counted exactly when it produced text.
    /// </summary>
    private void CollectAlignment(IStorage node, ParagraphFormat format, WelriTec.Documents.HorizontalAlignment alignment, bool hasAlignment) {
        WelriTec.Fields.Shape.TextOrientation orientation = WelriTec.Fields.Shape.TextOrientation.Horizontal;
        WelriTec.Documents.VerticalAlignment verticalAlignment = WelriTec.Documents.VerticalAlignment.Top;
        if(node is Paragraph) {
            Paragraph paragraph = node as Paragraph;
            if(paragraph.IsInCell) {
                orientation = (WelriTec.Fields.Shape.TextOrientation)(paragraph.OwnerTextBody as TableCell).CellFormat.GetIntValue(3050);
                verticalAlignment = (paragraph.OwnerTextBody as TableCell).CellFormat.VerticalAlignment;
            }
        }
        // The explicit alignment was already counted in the loop. A derived alignment text without
        // an explicit one adds a count, and an explicit one that produced no text removes it.
        string alignmentText = CharacterCodes.TextLayoutToName(hasAlignment, alignment, orientation, verticalAlignment);
        if(SupportUtils.HasText(alignmentText)) {
            state.Alignment = alignmentText;
        }
        if(format != null && alignment == WelriTec.Documents.HorizontalAlignment.Distribute) {
            state.Distribution = BookmarkStart.b("", 13);
        }
        // state.Alignment may still hold text from an earlier pass over the same state, such as
        // the revision pass, which also satisfies this check.
        if(SupportUtils.HasText(state.Alignment)) {
            if(!hasAlignment) {
                state.PendingCount++;
            }
        }
        else if(hasAlignment) {
            state.PendingCount--;
        }
    }

    /// <summary>
    /// Returns the given attributes unchanged unless the context says a character format is needed.
    /// In that case it returns a new CharacterFormat filled by CopyTo.
    /// </summary>
    private FormatBase PrepareAttributes(IStorage node, FormatBase attrs, bool forceWrite) {
        FormatBase result = attrs;
        if(DocumentContext2.NeedsCharacterFormat(node, forceWrite)) {
            result = new CharacterFormat();
            attrs.CopyTo(result);
        }
        return result;
    }

    /// <summary>
    /// Read by WriteNodeWithAttrs to open the element and choose BreakBefore. CollectSectionColumns
    /// reads the backing field directly.
    /// </summary>
    internal bool IsSuspended {
        get { return isSuspended; }
        set { isSuspended = value; }
    }

    /// <summary>
    /// Has the same effect on opening and BreakBefore as IsSuspended, and overrides any collected
    /// BreakBefore whenever the element is open.
    /// </summary>
    internal bool IsInline {
        get { return isInline; }
        set { isInline = value; }
    }
}
