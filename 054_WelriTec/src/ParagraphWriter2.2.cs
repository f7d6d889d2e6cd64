/*
 * Turns the paragraph properties of a Paragraph or Style into one attribute element written
 * through the shared DocumentWriter's AttrWriter, with child elements for tabs and a drop cap.
 * WriteElementBody makes a new ParagraphState, and CollectProperties fills it from each non-null
 * property of the format, running again over a revision's format when one is found. PendingCount
 * in that state counts properties that need output and is adjusted up or down by each helper.
 * Together with the IsPending and IsSuppressed flags set by callers, it decides whether the
 * element is opened at all. Once the attributes are written, a page break in the previous
 * paragraph, the tab stops and the drop cap are added, and the element is closed once at the end.
 */
using System;
using WelriTec;
using WelriTec.Collections;
using WelriTec.Documents;
using WelriTec.Fields;
using WelriTec.Formatting;

internal class ParagraphWriter2
{
    /// <summary>
    /// Shared writer that supplies the AttrWriter, document settings, current section and mode.
    /// SetInTableCell is the only change this class makes to it.
    /// </summary>
    private readonly DocumentWriter context;
    /// <summary>
    /// Set by callers through IsSuppressed. When true it forces the element open, picks the
    /// PageBreakBefore text and blocks collecting the section's extra setting in
    /// CollectSectionStart.
    /// </summary>
    private bool isSuppressed;
    /// <summary>
    /// Set by callers through IsPending. When true it forces the element open, takes the first
    /// PageBreakBefore branch and also blocks the section's extra setting.
    /// </summary>
    private bool isPending;
    /// <summary>
    /// Replaced at the start of every WriteElementBody call, and every private helper reads or
    /// changes this field, so one instance handles one element at a time.
    /// </summary>
    private ParagraphState state;

    internal ParagraphWriter2(DocumentWriter writer)
    {
        this.context = writer;
        this.isPending = false;
        this.isSuppressed = false;
    }

    /// <summary>
    /// Writes an element that is not a defaults block. WriteElementBody with isDefault true is the
    /// defaults path.
    /// </summary>
    internal void WriteElement(DocumentElement element, FormatBase format)
    {
        this.WriteElementBody(element, format, false);
    }

    /// <summary>
    /// The element is opened here only when isOpen holds. Otherwise WriteTabs or WriteDropCap may
    /// open it, and the single EndElement at the end closes whichever element was opened.
    /// </summary>
    internal void WriteElementBody(DocumentElement element, FormatBase format, bool isDefault)
    {
        AttrWriter writer = this.context.GetAttrWriter();
        // Fresh state per call, so PendingCount and all collected text start empty and nothing
        // leaks from the previous element.
        this.state = new ParagraphState();
        this.CollectProperties(element, format, isDefault);
        // The revision's format is collected into the same state without a reset, so its values
        // overwrite matching fields and its PendingCount adds to the first pass.
        if (this.state.Revision != null)
        {
            this.CollectProperties(element, (FormatBase)this.state.Revision.GetFormat(), isDefault);
        }

        // Compact Normal style applies only when the setting is on and the element is a Style
        // whose identifier is Normal.
        bool isNormalStyle = this.context.GetDocument().Settings.UseCompactNormalStyle && element is Style && ((Style)element).StyleIdentifier == StyleIdentifier.Normal;
        // The element is opened when at least one property still counts as needing output, when
        // either caller flag is set, when widow control was collected as true, for the compact
        // Normal style, or always for defaults.
        bool isOpen = this.state.PendingCount > 0 || this.IsPending || this.IsSuppressed || this.state.WidowControl || isNormalStyle || isDefault;
        if (isOpen)
        {
            writer.StartElement(BookmarkStart.DecodeText("", 19));
            writer.WriteAttribute(BookmarkStart.DecodeText("", 19), this.state.AutoSpaceDE);
            writer.WriteAttribute(BookmarkStart.DecodeText("", 19), this.state.TextFlow);
            writer.WriteAttribute(BookmarkStart.DecodeText("", 19), this.state.Justification);

            // Only paragraphs read the current section's direct value 2350. The cast at the next
            // line expects a boxed int whenever a value is present.
            object sectionValue = element is Paragraph ? this.context.GetCurrentSection().SectPr.GetDirectValue(2350) : null;
            bool hasSectionValue = sectionValue != null && (int)sectionValue > 0;
            // Pending takes precedence. A suppressed paragraph takes this branch only when the
            // section value is missing or not positive, and otherwise only fills PageBreakBefore
            // when nothing was collected.
            if (this.IsPending || (this.IsSuppressed && !hasSectionValue))
            {
                this.state.PageBreakBefore = BookmarkStart.DecodeText("", 19);
            }
            else if (this.IsSuppressed && this.state.PageBreakBefore == null)
            {
                this.state.PageBreakBefore = BookmarkStart.DecodeText("", 19);
            }

            writer.WriteAttribute(BookmarkStart.DecodeText("", 19), this.state.PageBreakBefore);
            writer.WriteAttribute(BookmarkStart.DecodeText("", 19), this.state.BackgroundColor);
            writer.WriteAttribute(BookmarkStart.DecodeText("", 19), this.state.FirstLineIndent);
            if (this.state.LineSpacingRule != LineSpacingRule.AtLeast)
            {
                writer.WriteAttribute(BookmarkStart.DecodeText("", 19), this.state.LineSpacing);
            }
            else
            {
                writer.WriteAttribute(BookmarkStart.DecodeText("", 19), this.state.LineSpacing);
            }

            this.state.Frame.WriteTo(writer);
            writer.WriteAttribute(BookmarkStart.DecodeText("", 19), this.state.KeepLinesTogether);
            writer.WriteAttribute(BookmarkStart.DecodeText("", 19), this.state.KeepWithNext);
            // Widow control collected as true, or the compact Normal style, selects the first pair
            // of attributes. Everything else writes the second pair.
            if (this.state.WidowControl || isNormalStyle)
            {
                writer.WriteAttribute(BookmarkStart.DecodeText("", 19), BookmarkStart.DecodeText("", 19));
                writer.WriteAttribute(BookmarkStart.DecodeText("", 19), BookmarkStart.DecodeText("", 19));
            }
            else
            {
                writer.WriteAttribute(BookmarkStart.DecodeText("", 19), BookmarkStart.DecodeText("", 19));
                writer.WriteAttribute(BookmarkStart.DecodeText("", 19), BookmarkStart.DecodeText("", 19));
            }

            writer.WriteAttribute(BookmarkStart.DecodeText("", 19), this.state.SnapToGrid);
            writer.WriteAttribute(BookmarkStart.DecodeText("", 19), this.state.SectionStart);
            writer.WriteAttribute(BookmarkStart.DecodeText("", 19), this.state.SectionStartType);
            writer.WriteAttribute(BookmarkStart.DecodeText("", 19), this.state.MirrorIndents);
            writer.WriteAttribute(BookmarkStart.DecodeText("", 19), this.state.AutoSpaceDN);
            writer.WriteAttribute(BookmarkStart.DecodeText("", 19), this.state.Kinsoku);
            writer.WriteAttribute(BookmarkStart.DecodeText("", 19), this.state.BaselineAlignment);

            // Only defaults blocks write the document's default spacing. It is converted from
            // twips to points by dividing by 20, so 720 twips becomes 36 points.
            if (isDefault)
            {
                float twips = this.context.GetDocument().Settings.DefaultSpacingTwips;
                // A setting of zero, or of 1134 twips, writes no attribute.
                if (twips != 0f && twips != 1134f)
                {
                    writer.WriteAttribute(BookmarkStart.DecodeText("", 19), UnitConverter.ToPointString((double)(twips / 20f)));
                }
            }

            // The section's extra setting is written in mode 1 for the first section (no previous
            // sibling), or whenever the context asks for section settings, and then only if the
            // section has one.
            if ((this.context.GetMode() == 1 && this.context.GetCurrentSection().PreviousSibling == null) || this.context.ShouldWriteSectionSetting())
            {
                if (this.context.GetCurrentSection().SectPr.HasExtraSetting())
                {
                    writer.WriteEmptyElement(BookmarkStart.DecodeText("", 19), this.context.GetCurrentSection().SectPr.GetExtraSetting());
                }
            }
        }

        // When no page break was collected, a page break object inside the previous paragraph
        // becomes a page break before this paragraph.
        if (this.state.PageBreakBefore == null && element is Paragraph)
        {
            Paragraph previous = ((Paragraph)element).PreviousSibling as Paragraph;
            if (previous != null)
            {
                // Children are scanned only when the previous paragraph holds more than one child
                // object. A single child is never examined.
                DocumentObject child = previous.ChildObjects.Count > 1 ? previous.FirstChild : null;
                while (child != null)
                {
                    if (child is Break && ((Break)child).BreakType == BreakType.PageBreak)
                    {
                        // If the element was never opened, the break is written as its own small
                        // element. Otherwise it becomes an attribute of the open element, and
                        // PageBreakBefore is set so later breaks in the loop are not written
                        // again.
                        if (!isOpen)
                        {
                            writer.StartElement(BookmarkStart.DecodeText("", 19));
                            writer.WriteAttribute(BookmarkStart.DecodeText("", 19), BookmarkStart.DecodeText("", 19));
                            writer.EndElement(BookmarkStart.DecodeText("", 19));
                        }
                        else if (this.state.PageBreakBefore == null)
                        {
                            writer.WriteAttribute(BookmarkStart.DecodeText("", 19), BookmarkStart.DecodeText("", 19));
                            this.state.PageBreakBefore = BookmarkStart.DecodeText("", 19);
                        }
                    }

                    child = child.NextSibling as DocumentObject;
                }
            }
        }

        // Tabs go first because WriteTabs can open the element itself. Its result tells
        // WriteDropCap whether an element is already started.
        bool isStarted = this.WriteTabs(element, isOpen) || isOpen;
        // WriteDropCap returns true whenever any element was started, including the case with no
        // drop cap and an open element, so this EndElement closes the paragraph element exactly
        // once.
        if (this.WriteDropCap(element, isStarted))
        {
            writer.EndElement(BookmarkStart.DecodeText("", 19));
        }
    }

    /// <summary>
    /// Returns whether an enclosing element is open after the call. With drop cap data it opens the
    /// element if needed and always returns true.
    /// </summary>
    private bool WriteDropCap(DocumentElement element, bool isOpen)
    {
        // No drop cap lines or distance means nothing to write, and the open state passes through
        // unchanged.
        if (this.state.DropCapLines == null && this.state.DropCapDistance == null)
        {
            return isOpen;
        }

        if (!isOpen)
        {
            this.context.GetAttrWriter().StartElement(BookmarkStart.DecodeText("", 17));
        }

        string characterCount = null;
        // For a paragraph, the character count is the sum of its TextRange text lengths. Other
        // child types are ignored, and for styles the count stays null.
        if (element is Paragraph)
        {
            int length = 0;
            foreach (DocumentObject child in ((Paragraph)element).ChildObjects)
            {
                TextRange textRange = child as TextRange;
                if (textRange != null)
                {
                    length += textRange.Text.Length;
                }
            }

            // An empty paragraph still reports one character. Ranges "Ab" and "c" give "3", and no
            // text gives "1".
            characterCount = (length > 0 ? length : 1).ToString();
        }

        AttrWriter writer = this.context.GetAttrWriter();
        object[] values = new object[6];
        values[0] = BookmarkStart.DecodeText("", 17);
        // When only a distance was collected, a fixed default text stands in for the line count.
        values[1] = this.state.DropCapLines ?? BookmarkStart.DecodeText("", 17);
        values[2] = BookmarkStart.DecodeText("", 17);
        values[3] = this.state.DropCapDistance;
        values[4] = BookmarkStart.DecodeText("", 17);
        values[5] = characterCount;
        writer.WriteEmptyElement(BookmarkStart.DecodeText("", 17), values);
        return true;
    }

    /// <summary>
    /// Writes the collected tab stops, merged with the paragraph style's tabs, inside a nested
    /// element. Returns true only when at least one tab was written and that nested element was
    /// closed.
    /// </summary>
    private bool WriteTabs(DocumentElement element, bool isOpen)
    {
        Paragraph paragraph = element is Paragraph ? (Paragraph)element : null;
        TabCollection tabs = this.state.Tabs;
        // Returns false when no tabs were collected, so style tabs alone are never written.
        if (tabs == null || tabs.Count == 0)
        {
            return false;
        }

        AttrWriter writer = this.context.GetAttrWriter();
        bool needsStart = true;
        TabCollection styleTabs = null;
        // Style tabs take part only for a paragraph with a style and no tabs of its own in Format.
        if (paragraph != null && paragraph.ParaStyle != null && paragraph.Format.Tabs == null)
        {
            styleTabs = paragraph.ParaStyle.ParaPr.Tabs;
        }

        // A left indent of zero falls back to the style's left indent. WriteTab then writes every
        // position relative to that indent.
        if (paragraph != null && this.state.LeftIndent == 0f && paragraph.ParaStyle != null)
        {
            this.state.LeftIndent = paragraph.ParaStyle.ParaPr.LeftIndent;
        }

        int styleIndex = 0;
        // Merges two lists, both expected to be sorted by position. Style tabs before each direct
        // tab are written first, and a style tab at the same whole-number position is dropped in
        // favour of the direct tab. Direct tabs at 72 and 216 with style tabs at 36, 72 and 144
        // give 36, 72 (direct), 144 and 216.
        for (int index = 0; index < tabs.Count; index++)
        {
            Tab tab = tabs[index];
            if (styleTabs != null)
            {
                while (styleIndex < styleTabs.Count)
                {
                    Tab styleTab = styleTabs[styleIndex];
                    // Positions are compared after truncation to int, so 72.2 and 72.9 count as
                    // the same stop.
                    int stylePosition = (int)styleTab.Position;
                    int position = (int)tab.Position;
                    if (stylePosition > position)
                    {
                        break;
                    }

                    if (stylePosition < position)
                    {
                        needsStart = this.WriteTab(styleTab, needsStart, isOpen);
                    }

                    styleIndex++;
                }
            }

            needsStart = this.WriteTab(tab, needsStart, isOpen);
        }

        // Style tabs beyond the last direct tab are written after it.
        if (styleTabs != null)
        {
            while (styleIndex < styleTabs.Count)
            {
                needsStart = this.WriteTab(styleTabs[styleIndex++], needsStart, isOpen);
            }
        }

        // needsStart stays true only when every tab was skipped for having no justification name.
        // In that case nothing was opened, so nothing is closed.
        if (needsStart)
        {
            return false;
        }

        writer.EndElement(BookmarkStart.DecodeText("", 17));
        return true;
    }

    /// <summary>
    /// Writes one tab stop and returns the new needsStart value. The first tab actually written
    /// opens the tab container, and also the paragraph element when it is not yet open, then
    /// returns false so later tabs reuse them.
    /// </summary>
    private bool WriteTab(Tab tab, bool needsStart, bool isOpen)
    {
        // A justification with no name skips the tab without opening anything, so needsStart
        // passes through unchanged.
        if (EnumConverter.ToJustificationName(tab.Justification) == null)
        {
            return needsStart;
        }

        AttrWriter writer = this.context.GetAttrWriter();
        if (needsStart)
        {
            if (!isOpen)
            {
                writer.StartElement(BookmarkStart.DecodeText("", 4));
            }

            writer.StartElement(BookmarkStart.DecodeText("", 4));
        }

        string name = BookmarkStart.DecodeText("", 4);
        object[] values = new object[10];
        values[0] = BookmarkStart.DecodeText("", 4);
        values[1] = EnumConverter.ToJustificationName(tab.Justification);
        values[2] = BookmarkStart.DecodeText("", 4);
        values[3] = EnumConverter.ToLeaderName(tab.TabLeader);
        values[4] = BookmarkStart.DecodeText("", 4);
        values[5] = EnumConverter.ToLeaderStyle(tab.TabLeader);
        values[6] = BookmarkStart.DecodeText("", 4);
        // The extra value is filled only for decimal tabs. Every other justification passes null.
        values[7] = tab.Justification == TabJustification.Decimal ? BookmarkStart.DecodeText("", 4) : null;
        values[8] = BookmarkStart.DecodeText("", 4);
        // Position minus the collected left indent: a tab at 144 with an indent of 36 is written
        // as 108.
        values[9] = UnitConverter.ToValueString((object)(tab.Position - this.state.LeftIndent));
        writer.WriteEmptyElement(name, values);
        return false;
    }

    /// <summary>
    /// Reads every non-null property into state. Each counts once in PendingCount, and keys that
    /// yield no attribute on their own give that count back. Afterwards it adds section start, text
    /// flow, auto spacing, widow control, borders and cell spacing, in that order.
    /// </summary>
    private void CollectProperties(DocumentElement element, FormatBase format, bool isDefault)
    {
        // Properties are read from the format returned by GetEffectiveFormat, not necessarily from
        // the format argument itself.
        FormatBase properties = this.GetEffectiveFormat(element, format, isDefault);
        // Reset on each pass, including the second pass for a revision.
        this.state.Frame.IsMarked = false;
        ParagraphFormat paragraphFormat = null;
        if (element is Paragraph)
        {
            paragraphFormat = ((Paragraph)element).Format;
        }
        else if (element is Style)
        {
            paragraphFormat = ((Style)element).ParaPr;
        }

        // Defaults blocks start both auto-space fields with a value, and later keys may overwrite
        // them.
        if (isDefault)
        {
            this.state.AutoSpaceDE = BookmarkStart.DecodeText("", 4);
            this.state.AutoSpaceDN = BookmarkStart.DecodeText("", 4);
        }

        // Alignment is only remembered here. CollectTextFlow turns it into text flow after the
        // loop, together with whether the key was present.
        HorizontalAlignment alignment = HorizontalAlignment.Left;
        bool alignmentSet = false;
        for (int index = 0; index < properties.Count; index++)
        {
            int key = properties.GetKeyAt(index);
            object value = properties.GetValueAt(index);
            if (value == null)
            {
                continue;
            }

            // Counted before the switch, and each case that produces no attribute undoes this.
            // PendingCount above zero later opens the element.
            this.state.PendingCount++;
            switch (key)
            {
                // Each border side that is not default is copied into the frame, with its space
                // converted to points. A border set that is entirely default gives back its count.
                case 20:
                    {
                        WelriTec.Documents.Borders borders = value as WelriTec.Documents.Borders;
                        if (!borders.Left.IsDefault)
                        {
                            this.state.Frame.Left.Border = borders.Left;
                            this.state.Frame.Left.Space = UnitConverter.ToPointString((double)borders.Left.Space);
                        }

                        if (!borders.Right.IsDefault)
                        {
                            this.state.Frame.Right.Border = borders.Right;
                            this.state.Frame.Right.Space = UnitConverter.ToPointString((double)borders.Right.Space);
                        }

                        if (!borders.Top.IsDefault)
                        {
                            this.state.Frame.Top.Border = borders.Top;
                            this.state.Frame.Top.Space = UnitConverter.ToPointString((double)borders.Top.Space);
                        }

                        if (!borders.Bottom.IsDefault)
                        {
                            this.state.Frame.Bottom.Border = borders.Bottom;
                            this.state.Frame.Bottom.Space = UnitConverter.ToPointString((double)borders.Bottom.Space);
                        }

                        if (borders.IsDefault)
                        {
                            this.state.PendingCount--;
                        }

                        break;
                    }
                // Alignment does not count by itself here. CollectTextFlow adjusts the count
                // depending on whether a text flow results.
                case 1020:
                    alignmentSet = true;
                    alignment = (HorizontalAlignment)value;
                    break;
                case 1040:
                    this.state.KeepWithNext = (bool)value ? BookmarkStart.DecodeText("", 4) : BookmarkStart.DecodeText("", 4);
                    break;
                case 1050:
                    this.state.KeepLinesTogether = (bool)value ? BookmarkStart.DecodeText("", 4) : BookmarkStart.DecodeText("", 4);
                    break;
                case 1060:
                    this.state.PageBreakBefore = (bool)value ? BookmarkStart.DecodeText("", 4) : BookmarkStart.DecodeText("", 4);
                    break;
                // True gives the count back. False sets AutoSpaceDN and keeps it.
                case 1090:
                    if ((bool)value)
                    {
                        this.state.PendingCount--;
                    }
                    else
                    {
                        this.state.AutoSpaceDN = BookmarkStart.DecodeText("", 4);
                    }

                    break;
                case 1130:
                    this.state.SectionStart = (bool)value ? BookmarkStart.DecodeText("", 4) : BookmarkStart.DecodeText("", 4);
                    break;
                case 1140:
                    {
                        // An empty collection does not replace tabs collected before, such as
                        // those from the first pass. The key never counts on its own, because
                        // WriteTabs decides separately whether to write.
                        TabCollection tabs = (TabCollection)value;
                        if (tabs.Count != 0)
                        {
                            this.state.Tabs = tabs;
                        }

                        this.state.PendingCount--;
                        break;
                    }
                // For a list paragraph whose list format holds this key directly, the list's value
                // takes precedence and nothing is written. Otherwise the value becomes right
                // spacing, and a paragraph in a cell marks the context.
                case 1150:
                    if (element is Paragraph && ((Paragraph)element).IsList && ((Paragraph)element).ListFormat.GetDirectValue(1150) != null)
                    {
                        this.state.PendingCount--;
                    }
                    else
                    {
                        this.state.Frame.Right.Spacing = UnitConverter.ToPointString((double)(float)value);
                        this.MarkCellSpacing(element);
                    }

                    break;
                case 1160:
                    if (element is Paragraph && ((Paragraph)element).IsList && ((Paragraph)element).ListFormat.GetDirectValue(1160) != null)
                    {
                        this.state.PendingCount--;
                    }
                    else
                    {
                        this.state.Frame.Left.Spacing = UnitConverter.ToPointString((double)(float)value);
                        this.MarkCellSpacing(element);
                    }

                    // Left indent is kept even when the list's value takes precedence, because
                    // WriteTab measures every tab position from it.
                    this.state.LeftIndent = (float)value;
                    break;
                case 1170:
                    this.state.FirstLineIndent = UnitConverter.ToPointString((double)(float)value);
                    break;
                case 1200:
                    this.state.Frame.Top.Spacing = UnitConverter.ToPointString((double)(float)value);
                    break;
                case 1210:
                    this.state.BeforeAutoSpacing = (bool)value;
                    this.state.PendingCount--;
                    break;
                // A style or other non-paragraph writes the value as bottom spacing and keeps the
                // count.
                case 1220:
                    if (!(element is Paragraph))
                    {
                        this.state.Frame.Bottom.Spacing = UnitConverter.ToPointString((double)(float)value);
                    }
                    else
                    {
                        // For a paragraph, the next paragraph's direct value 1200 is compared with
                        // this one. When the next paragraph has auto spacing, that value is taken
                        // as 14.
                        Paragraph next = ((Paragraph)element).NextSibling as Paragraph;
                        object nextBefore = null;
                        if (next != null)
                        {
                            nextBefore = next.Format.GetDirectValue(1200);
                            if (nextBefore != null && next.Format.BeforeAutoSpacing)
                            {
                                nextBefore = 14f;
                            }
                        }

                        // If the next paragraph's value is larger, this value alone does not
                        // count: this 6 with next 12 gives the count back. With next 6, or no
                        // direct value at all, the else branch keeps the count and marks the cell.
                        if (nextBefore != null && !((float)nextBefore <= (float)value))
                        {
                            this.state.Frame.Bottom.Spacing = UnitConverter.ToPointString((double)(float)value);
                            this.state.PendingCount--;
                        }
                        else
                        {
                            this.state.Frame.Bottom.Spacing = UnitConverter.ToPointString((double)(float)value);
                            this.MarkCellSpacing(element);
                        }
                    }

                    break;
                case 1230:
                    this.state.AfterAutoSpacing = (bool)value;
                    this.state.PendingCount--;
                    break;
                case 1240:
                    this.state.AutoSpaceDE = (bool)value ? BookmarkStart.DecodeText("", 4) : BookmarkStart.DecodeText("", 4);
                    break;
                case 1260:
                    this.state.MirrorIndents = (bool)value ? BookmarkStart.DecodeText("", 4) : BookmarkStart.DecodeText("", 4);
                    break;
                case 1280:
                    this.state.OutlineLevel = (byte)value;
                    break;
                case 1410:
                    if (!(bool)value)
                    {
                        this.state.PendingCount--;
                    }
                    else
                    {
                        this.state.Kinsoku = BookmarkStart.DecodeText("", 4);
                    }

                    break;
                case 1450:
                    this.state.DropCapLines = ((int)value).ToString();
                    this.state.PendingCount--;
                    break;
                case 1460:
                    this.state.BackgroundColor = UnitConverter.ToColorString((ColorValue)value);
                    if (this.state.BackgroundColor == null)
                    {
                        this.state.PendingCount--;
                    }

                    break;
                case 1470:
                    this.state.WidowControl = (bool)value;
                    break;
                // The distance is used only when key 1450 is also present. It never counts on its
                // own, since WriteDropCap writes it.
                case 1500:
                    if (properties.HasValue(1450))
                    {
                        this.state.DropCapDistance = UnitConverter.ToValueString(value);
                    }

                    this.state.PendingCount--;
                    break;
                case 1510:
                    this.state.BaselineAlignment = EnumConverter.ToBaselineName((WelriTec.Fields.Shape.BaselineAlignment)value);
                    if (this.state.BaselineAlignment == null)
                    {
                        this.state.PendingCount--;
                    }

                    break;
                case 1560:
                    this.state.SnapToGrid = (bool)value ? BookmarkStart.DecodeText("", 4) : BookmarkStart.DecodeText("", 4);
                    break;
                // The sign is dropped first. With a rule under key 1655 (which must be a boxed
                // LineSpacingRule), the rule is stored and the spacing formatted with it, unless a
                // paragraph's own Format holds key 1330, in which case LineSpacing stays null.
                // Without a rule it is plain points.
                case 1650:
                    {
                        float spacing = Math.Abs((float)value);
                        bool hasRule = properties.HasKey(1655);
                        if (hasRule)
                        {
                            LineSpacingRule rule = (LineSpacingRule)properties.GetDirectValue(1655);
                            this.state.LineSpacingRule = rule;
                            bool isDirect = element is Paragraph && ((Paragraph)element).Format.HasKey(1330);
                            if (!isDirect && (element is Paragraph || element is Style))
                            {
                                this.state.LineSpacing = UnitConverter.ToLineSpacingString(spacing, rule);
                            }
                        }
                        else
                        {
                            this.state.LineSpacing = UnitConverter.ToPointString((double)spacing);
                        }

                        break;
                    }
                // The revision is stored so that WriteElementBody runs a second pass over its
                // format. It never counts as output itself.
                case 10010:
                    this.state.Revision = (RevisionInfo)value;
                    this.state.PendingCount--;
                    break;
                // Keys not listed here are read but give their count back.
                default:
                    this.state.PendingCount--;
                    break;
            }
        }

        // Section start runs before text flow and the auto-spacing fixes, and the borders run last
        // so they only fill sides still empty.
        this.CollectSectionStart(element);
        this.CollectTextFlow(element, paragraphFormat, alignment, alignmentSet);
        // Auto before-spacing drops collected top spacing for a paragraph with no previous sibling
        // and gives back its count. Otherwise the spacing is replaced by 14 points.
        if (this.state.BeforeAutoSpacing && this.state.Frame.Top.Spacing != null)
        {
            if (element is Paragraph && ((Paragraph)element).PreviousSibling == null)
            {
                this.state.Frame.Top.Spacing = null;
                this.state.PendingCount--;
            }
            else
            {
                this.state.Frame.Top.Spacing = UnitConverter.ToPointString(14d);
            }
        }

        // The same rule applies to bottom spacing for a paragraph with no next sibling.
        if (this.state.AfterAutoSpacing && this.state.Frame.Bottom.Spacing != null)
        {
            if (element is Paragraph && ((Paragraph)element).NextSibling == null)
            {
                this.state.Frame.Bottom.Spacing = null;
                this.state.PendingCount--;
            }
            else
            {
                this.state.Frame.Bottom.Spacing = UnitConverter.ToPointString(14d);
            }
        }

        this.ApplyWidowControl(element, paragraphFormat);
        this.ApplyBorders(element, paragraphFormat);
        this.ApplyCellSpacing(element, paragraphFormat);
    }

    /// <summary>
    /// Only paragraphs whose owner body is a table cell get this. Top and bottom spacing and line
    /// spacing that were not collected are filled from the format.
    /// </summary>
    private void ApplyCellSpacing(DocumentElement element, ParagraphFormat format)
    {
        if (!(element is Paragraph) || !(((Paragraph)element).OwnerTextBody is TableCell) || format == null)
        {
            return;
        }

        if (this.state.Frame.Top.Spacing == null)
        {
            this.state.Frame.Top.Spacing = UnitConverter.ToPointString((double)format.BeforeSpacing);
        }

        if (this.state.Frame.Bottom.Spacing == null)
        {
            this.state.Frame.Bottom.Spacing = UnitConverter.ToPointString((double)format.AfterSpacing);
        }

        if (this.state.LineSpacing == null)
        {
            this.state.LineSpacingRule = format.LineSpacingRule;
            this.state.LineSpacing = UnitConverter.ToLineSpacingString(format.LineSpacing, format.LineSpacingRule);
        }

        // Always adds one for a cell paragraph, which normally makes WriteElementBody open the
        // element even when no property was collected.
        this.state.PendingCount++;
    }

    /// <summary>
    /// A paragraph without key 1470 in its own Format takes the widow control flag from the format
    /// passed in, replacing any value a revision pass set.
    /// </summary>
    private void ApplyWidowControl(DocumentElement element, ParagraphFormat format)
    {
        if (element is Paragraph)
        {
            bool hasWidowControl = ((Paragraph)element).Format.HasKey(1470);
            if (!hasWidowControl)
            {
                this.state.WidowControl = format.IsWidowControl;
            }
        }
    }

    /// <summary>
    /// Any side missing its border or its space is filled from the format's borders. When format is
    /// null (neither Paragraph nor Style), only Complete runs.
    /// </summary>
    private void ApplyBorders(DocumentElement element, ParagraphFormat format)
    {
        if ((this.state.Frame.Top.Border == null || this.state.Frame.Top.Space == null) && format != null)
        {
            this.state.Frame.Top.Border = format.Borders.Top;
            this.state.Frame.Top.Space = UnitConverter.ToPointString((double)format.Borders.Top.Space);
        }

        if ((this.state.Frame.Bottom.Border == null || this.state.Frame.Bottom.Space == null) && format != null)
        {
            this.state.Frame.Bottom.Border = format.Borders.Bottom;
            this.state.Frame.Bottom.Space = UnitConverter.ToPointString((double)format.Borders.Bottom.Space);
        }

        if ((this.state.Frame.Left.Border == null || this.state.Frame.Left.Space == null) && format != null)
        {
            this.state.Frame.Left.Border = format.Borders.Left;
            this.state.Frame.Left.Space = UnitConverter.ToPointString((double)format.Borders.Left.Space);
        }

        if ((this.state.Frame.Right.Border == null || this.state.Frame.Right.Space == null) && format != null)
        {
            this.state.Frame.Right.Border = format.Borders.Right;
            this.state.Frame.Right.Space = UnitConverter.ToPointString((double)format.Borders.Right.Space);
        }

        this.state.Frame.Complete(false, false);
    }

    /// <summary>
    /// Sets the context's table-cell flag for paragraphs inside a cell. Nothing here ever clears
    /// it.
    /// </summary>
    private void MarkCellSpacing(DocumentElement element)
    {
        if (element is Paragraph)
        {
            Paragraph paragraph = (Paragraph)element;
            if (paragraph.IsInCell)
            {
                this.context.SetInTableCell(true);
            }
        }
    }

    /// <summary>
    /// Only for a paragraph that belongs to a section. Section start data is collected mainly for
    /// the first paragraph of the section body.
    /// </summary>
    private void CollectSectionStart(DocumentElement element)
    {
        if (!(element is Paragraph))
        {
            return;
        }

        Paragraph paragraph = (Paragraph)element;
        Section section = paragraph.GetOwnerSection();
        if (section == null)
        {
            return;
        }

        SectionFormat sectionFormat = section.SectPr;
        object startValue = sectionFormat.GetDirectValue(2180);
        object otherValue = sectionFormat.GetDirectValue(2110);
        // The first paragraph is found by reference. If the section has direct value 2180 or 2110,
        // SectionStart gets a fixed text.
        if (section.Body.Paragraphs.Count > 0 && paragraph == section.Body.Paragraphs[0])
        {
            if (startValue != null || otherValue != null)
            {
                this.state.SectionStart = BookmarkStart.DecodeText("", 16);
            }

            // The section's extra setting becomes a layout name and counts, but only when the
            // writer is neither pending nor suppressed.
            if (sectionFormat.HasExtraSetting() && !this.isPending && !this.isSuppressed)
            {
                this.state.LayoutMode = NameConverter.ToName(sectionFormat.GetExtraSetting());
                this.state.PendingCount++;
            }
        }

        // When SectionStart holds the text set above and no type is known yet, the type comes from
        // direct value 2180, or a fixed text when it is missing, and counts once.
        if (this.state.SectionStart == BookmarkStart.DecodeText("", 16) && !DataUtilities.HasText(this.state.SectionStartType))
        {
            object value = sectionFormat.GetDirectValue(2180);
            this.state.SectionStartType = value != null ? NameConverter.ToName((int)value) : BookmarkStart.DecodeText("", 16);
            this.state.PendingCount++;
        }
    }

    /// <summary>
    /// Builds text flow from the alignment and, for a paragraph in a cell, the cell's orientation
    /// (property 3050) and vertical alignment. Other elements use horizontal orientation and top
    /// alignment.
    /// </summary>
    private void CollectTextFlow(DocumentElement element, ParagraphFormat format, HorizontalAlignment alignment, bool alignmentSet)
    {
        WelriTec.Fields.Shape.TextOrientation orientation = WelriTec.Fields.Shape.TextOrientation.Horizontal;
        VerticalAlignment verticalAlignment = VerticalAlignment.Top;
        if (element is Paragraph)
        {
            Paragraph paragraph = (Paragraph)element;
            // IsInCell is relied on to mean that OwnerTextBody is a TableCell, since the cast has
            // no check.
            if (paragraph.IsInCell)
            {
                orientation = (WelriTec.Fields.Shape.TextOrientation)((TableCell)paragraph.OwnerTextBody).CellFormat.GetPropertyValue(3050);
                verticalAlignment = ((TableCell)paragraph.OwnerTextBody).CellFormat.VerticalAlignment;
            }
        }

        // Text flow is kept only when the converter returns non-empty text, so an earlier revision
        // pass's value survives an empty result.
        string textFlow = EnumConverter.ToTextFlowName(alignmentSet, alignment, orientation, verticalAlignment);
        if (DataUtilities.HasText(textFlow))
        {
            this.state.TextFlow = textFlow;
        }

        if (format != null && alignment == HorizontalAlignment.Distribute)
        {
            this.state.Justification = BookmarkStart.DecodeText("", 17);
        }

        // An alignment key that gave no text flow gives back the count from the loop. A text flow
        // found without an alignment key adds one.
        if (!DataUtilities.HasText(this.state.TextFlow) && alignmentSet)
        {
            this.state.PendingCount--;
        }

        if (DataUtilities.HasText(this.state.TextFlow) && !alignmentSet)
        {
            this.state.PendingCount++;
        }
    }

    /// <summary>
    /// When DocumentWriter.UsesMergedFormat says so, properties are read from a new CharacterFormat
    /// filled by CopyTo. Otherwise the format argument is used as is.
    /// </summary>
    private FormatBase GetEffectiveFormat(DocumentElement element, FormatBase format, bool isDefault)
    {
        FormatBase result = format;
        if (DocumentWriter.UsesMergedFormat(element, isDefault))
        {
            result = new CharacterFormat();
            format.CopyTo(result);
        }

        return result;
    }

    /// <summary>
    /// Read in WriteElementBody and CollectSectionStart. Callers set it before WriteElement.
    /// </summary>
    internal bool IsSuppressed
    {
        get
        {
            return this.isSuppressed;
        }
        set
        {
            this.isSuppressed = value;
        }
    }

    internal bool IsPending
    {
        get
        {
            return this.isPending;
        }
        set
        {
            this.isPending = value;
        }
    }
}
