/*
 * Writes the paragraph-level formatting of a Paragraph or Style through the MarkupWriter2 that the
 * shared DocumentContext2 supplies. WriteElementContent first rebuilds a ParagraphFormat2 with
 * ReadAttributes, once for the element's attributes and once more for a revision's attributes when
 * one is found. It then writes a fixed sequence of values, adds page-break values taken from the
 * previous paragraph, and finishes with tab stops and heading information. The abog counter in the
 * format records how many attributes count as real settings, and it decides together with
 * IsDeferred, IsSuppressed and a few other checks whether the value block is written at all.
 */
using System;
using WelriTec;
using WelriTec.Collections;
using WelriTec.Documents;
using WelriTec.Formatting;
using WelriTec.Fields;

/// <summary>
/// The format field is replaced at the start of each WriteElementContent call and is read and
/// changed by every private helper, so the helpers only give meaningful results during that call.
/// </summary>
internal class ParagraphBookmarkWriter
{
    /// <summary>
    /// Shared context; zre supplies the writer used throughout, while zrc, zrd and the other
    /// members are read for settings, section properties and the in-cell flag.
    /// </summary>
    private readonly DocumentContext2 context;

    /// <summary>
    /// Filled by ReadAttributes and its Apply helpers, then read by the writing code; abog inside
    /// it counts the attributes that should force the value block to be written.
    /// </summary>
    private ParagraphFormat2 format;

    /// <summary>
    /// Both flags are set only through IsDeferred and IsSuppressed; they change the abok value and
    /// stop the section Language value from being set.
    /// </summary>
    private bool isDeferred;
    private bool isSuppressed;

    internal ParagraphBookmarkWriter(DocumentContext2 context)
    {
        this.context = context;
        isDeferred = false;
        isSuppressed = false;
    }

    /// <summary>
    /// Same as WriteElementContent without the extra document-info values.
    /// </summary>
    internal void WriteElement(DocumentElement4 element, AttrCollection attributes)
    {
        WriteElementContent(element, attributes, false);
    }

    internal void WriteElementContent(DocumentElement4 element, AttrCollection attributes, bool includeDocumentInfo)
    {
        MarkupWriter2 writer = context.zre();
        // A fresh format per element keeps values and the abog count of the previously written
        // element from leaking into this one.
        format = new ParagraphFormat2();

        ReadAttributes(element, attributes, includeDocumentInfo);
        // ReadAttributes leaves abph set when key 10010 carries a FormatRevision2; its attributes
        // are read into the same format, so they overwrite earlier values and add to the same abog
        // count.
        if (format.abph != null)
        {
            ReadAttributes(element, (AttrCollection)format.abph.Attributes(), includeDocumentInfo);
        }

        // Only a Style whose identifier is Normal qualifies, and only when the zhp setting is on.
        bool isNormalStyle = context.zrc().Settings.zhp
            && element is Style
            && (element as Style).StyleIdentifier == BuiltInStyleId.Normal;

        // Example: a paragraph whose only attribute is a tab collection (1140) leaves abog at 0,
        // so unless a flag is set nothing is written here and WriteTabs has to do its own opening
        // calls.
        bool started = format.abog > 0 || IsSuppressed || IsDeferred || format.abow || isNormalStyle || includeDocumentInfo;

        if (started)
        {
            // The order of these WriteStringValue calls fixes the order of values in the output,
            // so new values must be inserted at a deliberate position.
            writer.jha(BookmarkStart.b(" ", 1));
            writer.WriteStringValue(BookmarkStart.b(" ", 1), format.Author);
            writer.WriteStringValue(BookmarkStart.b(" ", 1), format.abom);
            writer.WriteStringValue(BookmarkStart.b(" ", 1), format.abon);

            // Key 2350 is read from the section properties only for paragraphs and is cast to int,
            // so a stored value must be an int.
            object breakSetting = element is Paragraph ? context.zrd().SectPr.dbf(2350) : null;
            bool hasBreakSetting = breakSetting != null && (int)breakSetting > 0;

            // abok is replaced when suppressed, or when deferred without a positive break setting;
            // when deferred with a break setting it is replaced only if no attribute already set
            // it.
            if (IsSuppressed || (IsDeferred && !hasBreakSetting))
            {
                format.abok = BookmarkStart.b(" ", 1);
            }
            else if (IsDeferred && hasBreakSetting && format.abok == null)
            {
                format.abok = BookmarkStart.b(" ", 1);
            }

            writer.WriteStringValue(BookmarkStart.b(" ", 1), format.abok);
            writer.WriteStringValue(BookmarkStart.b(" ", 1), format.abol);
            writer.WriteStringValue(BookmarkStart.b(" ", 1), format.abor);

            if (format.abot != LineSpacingRule.AtLeast)
            {
                writer.WriteStringValue(BookmarkStart.b(" ", 1), format.abos);
            }
            else
            {
                writer.WriteStringValue(BookmarkStart.b(" ", 1), format.abos);
            }

            // abof writes its own border and spacing values here, between the line-spacing value
            // and abou.
            format.abof.adgg(writer);
            writer.WriteStringValue(BookmarkStart.b(" ", 1), format.abou);
            writer.WriteStringValue(BookmarkStart.b(" ", 1), format.abov);

            if (format.abow || isNormalStyle)
            {
                writer.WriteStringValue(BookmarkStart.b(" ", 1), BookmarkStart.b(" ", 1));
                writer.WriteStringValue(BookmarkStart.b(" ", 1), BookmarkStart.b(" ", 1));
            }
            else
            {
                writer.WriteStringValue(BookmarkStart.b(" ", 1), BookmarkStart.b(" ", 1));
                writer.WriteStringValue(BookmarkStart.b(" ", 1), BookmarkStart.b(" ", 1));
            }

            writer.WriteStringValue(BookmarkStart.b(" ", 1), format.abox);
            writer.WriteStringValue(BookmarkStart.b(" ", 1), format.aboy);
            writer.WriteStringValue(BookmarkStart.b(" ", 1), format.aboz);
            writer.WriteStringValue(BookmarkStart.b(" ", 1), format.abpa);
            writer.WriteStringValue(BookmarkStart.b(" ", 1), format.Keywords);
            writer.WriteStringValue(BookmarkStart.b(" ", 1), format.abpd);
            writer.WriteStringValue(BookmarkStart.b(" ", 1), format.abpe);

            // Written only with document info, and only when zez is neither 0 nor 1134; the value
            // is divided by 20 before conversion, so 1440 is passed on as 72.
            if (includeDocumentInfo && context.zrc().Settings.zez != 0f && context.zrc().Settings.zez != 1134f)
            {
                writer.WriteStringValue(BookmarkStart.b(" ", 1), UnitConverter3.nsf((double)(context.zrc().Settings.zez / 20f)));
            }

            // Runs when zrq returns 1 and zrd has no previous sibling, or when zro is true; the
            // integer value is written only if aguc reports it is available.
            if ((context.zrq() == 1 && context.zrd().PreviousSibling == null) || context.zro())
            {
                if (context.zrd().SectPr.aguc())
                {
                    context.zrd().SectPr.aguv();
                    writer.WriteIntValue(BookmarkStart.b(" ", 1), context.zrd().SectPr.aguv());
                }
            }
        }

        // When no abok value was set, a page break among the previous paragraph's children is
        // written instead; a previous paragraph with only one child is not scanned at all.
        if (format.abok == null && element is Paragraph)
        {
            Paragraph paragraph = element as Paragraph;
            Paragraph previous = paragraph.PreviousSibling as Paragraph;

            if (previous != null)
            {
                DocumentObject child = previous.ChildObjects.Count > 1 ? previous.FirstChild : null;
                while (child != null)
                {
                    if (child is Break && (child as Break).BreakType == BreakType.PageBreak)
                    {
                        // With the block already started, the value is written once and abok is
                        // set so later breaks in the same paragraph add nothing more.
                        if (started)
                        {
                            if (format.abok == null)
                            {
                                writer.WriteStringValue(BookmarkStart.b(" ", 1), BookmarkStart.b(" ", 1));
                                format.abok = BookmarkStart.b(" ", 1);
                            }
                        }
                        else
                        {
                            // Without a started block, every page break found writes its own
                            // complete jha, value and jhc group.
                            writer.jha(BookmarkStart.b(" ", 1));
                            writer.WriteStringValue(BookmarkStart.b(" ", 1), BookmarkStart.b(" ", 1));
                            writer.jhc(BookmarkStart.b(" ", 1));
                        }
                    }

                    child = child.NextSibling as DocumentObject;
                }
            }
        }

        // WriteTabs is evaluated first and so always runs even when started is true; the combined
        // result tells WriteHeadingInfo whether its opening call is still needed, and a true
        // result from it leads to the closing jhc.
        if (WriteHeadingInfo(element, WriteTabs(element, started) || started))
        {
            writer.jhc(BookmarkStart.b(" ", 1));
        }
    }

    /// <summary>
    /// Returns started unchanged when there is neither an abop value nor HeadingText; otherwise it
    /// writes one property group and returns true so the caller's jhc runs.
    /// </summary>
    private bool WriteHeadingInfo(DocumentElement4 element, bool started)
    {
        string characterCount = null;

        if (format.abop == null && format.HeadingText == null)
        {
            return started;
        }

        // Opening call only when nothing before it has opened a block.
        if (!started)
        {
            context.zre().jha(BookmarkStart.b(" ", 0));
        }

        // For styles characterCount stays null; for paragraphs it is the text length of all
        // TextRange children, with a minimum of 1, so ranges "ab" and "c" give "3" and a paragraph
        // without text gives "1".
        if (element is Paragraph)
        {
            int length = 0;
            foreach (object child in (element as Paragraph).ChildObjects)
            {
                TextRange range = child as TextRange;
                if (range != null)
                {
                    length += range.Text.Length;
                }
            }

            characterCount = (length > 0 ? length : 1).ToString();
        }

        MarkupWriter2 writer = context.zre();
        string name = BookmarkStart.b(" ", 0);
        object[] values = new object[6];
        values[0] = BookmarkStart.b(" ", 0);
        // A missing abop is replaced by a fixed string, so HeadingText alone still produces a
        // complete group.
        values[1] = format.abop == null ? BookmarkStart.b(" ", 0) : format.abop;
        values[2] = BookmarkStart.b(" ", 0);
        values[3] = format.HeadingText;
        values[4] = BookmarkStart.b(" ", 0);
        values[5] = characterCount;
        writer.WriteProperties(name, values);
        return true;
    }

    /// <summary>
    /// Merges the format's tabs (aboo) with the style's tabs when the paragraph has a style but no
    /// Tabs of its own; the merge writes in position order only if both collections are ascending.
    /// </summary>
    private bool WriteTabs(DocumentElement4 element, bool started)
    {
        Paragraph paragraph = element is Paragraph ? (Paragraph)element : null;
        TabCollection tabs = format.aboo;

        if (tabs == null || tabs.Count == 0)
        {
            return false;
        }

        MarkupWriter2 writer = context.zre();
        bool first = true;
        TabCollection styleTabs = null;

        // Style tabs are merged only when the paragraph's own Format has no Tabs collection.
        if (paragraph != null && paragraph.ParaStyle != null && paragraph.Format.Tabs == null)
        {
            styleTabs = paragraph.ParaStyle.ParaPr.Tabs;
        }

        // A zero aboj is replaced by the style's left indent because WriteTab subtracts aboj from
        // every tab position.
        if (paragraph != null && format.aboj == 0f && paragraph.ParaStyle != null)
        {
            format.aboj = paragraph.ParaStyle.ParaPr.LeftIndent;
        }

        int styleIndex = 0;
        int tabIndex = 0;

        while (tabIndex < tabs.Count)
        {
            Tab tab = tabs[tabIndex];

            // Positions are compared after truncation to int; a style tab at the same integer
            // position as a format tab is consumed without being written, so the format tab wins.
            // Example: format [36] with style [18, 36, 72] writes 18, 36 (format), then 72.
            while (styleTabs != null && styleIndex < styleTabs.Count)
            {
                Tab styleTab = styleTabs[styleIndex];
                int stylePosition = (int)styleTab.Position;
                int tabPosition = (int)tab.Position;

                if (stylePosition > tabPosition)
                {
                    break;
                }

                if (stylePosition < tabPosition)
                {
                    first = WriteTab(styleTab, first, started);
                }

                styleIndex++;
            }

            first = WriteTab(tab, first, started);
            tabIndex++;
        }

        // Style tabs positioned after the last format tab are written here.
        if (styleTabs != null)
        {
            while (styleIndex < styleTabs.Count)
            {
                first = WriteTab(styleTabs[styleIndex++], first, started);
            }
        }

        // first is still true when every tab had an unmapped justification, so nothing was opened
        // and no jhc may be written.
        if (first)
        {
            return false;
        }

        writer.jhc(BookmarkStart.b(" ", 17));
        return true;
    }

    /// <summary>
    /// A tab whose justification has no string form is skipped and first is returned unchanged, so
    /// the opening calls move to the next tab that is written.
    /// </summary>
    private bool WriteTab(Tab tab, bool first, bool started)
    {
        if (DocEnumConverter.TabJustificationToString(tab.Justification) == null)
        {
            return first;
        }

        MarkupWriter2 writer = context.zre();

        // The first tab written opens with jha, plus one more jha when no outer block is started
        // yet.
        if (first)
        {
            if (!started)
            {
                writer.jha(BookmarkStart.b(" ", 1));
            }

            writer.jha(BookmarkStart.b(" ", 1));
        }

        string name = BookmarkStart.b(" ", 1);
        object[] values = new object[10];
        values[0] = BookmarkStart.b(" ", 1);
        values[1] = DocEnumConverter.TabJustificationToString(tab.Justification);
        values[2] = BookmarkStart.b(" ", 1);
        values[3] = DocEnumConverter.TabLeaderName(tab.TabLeader);
        values[4] = BookmarkStart.b(" ", 1);
        values[5] = DocEnumConverter.TabLeaderKey(tab.TabLeader);
        values[6] = BookmarkStart.b(" ", 1);
        values[7] = tab.Justification == TabJustification.Decimal ? BookmarkStart.b(" ", 1) : null;
        values[8] = BookmarkStart.b(" ", 1);
        // Positions are written relative to aboj: a tab at 72 with aboj 36 passes 36 to nse.
        values[9] = UnitConverter3.nse((object)(tab.Position - format.aboj));

        writer.WriteProperties(name, values);

        return false;
    }

    /// <summary>
    /// Fills the format from keyed attribute values, then derives section, alignment, spacing,
    /// widow, border and cell-spacing values in a fixed order.
    /// </summary>
    private void ReadAttributes(DocumentElement4 element, AttrCollection attributes, bool includeDocumentInfo)
    {
        AttrCollection values = PrepareAttributes(element, attributes, includeDocumentInfo);
        // adfz is reset on each pass, including the second pass for a revision's attributes.
        format.abof.adfz = false;

        // paragraphFormat stays null for elements that are neither Paragraph nor Style, which
        // makes the border and cell-spacing helpers skip their fallbacks.
        ParagraphFormat paragraphFormat = null;
        if (element is Paragraph)
        {
            paragraphFormat = (element as Paragraph).Format;
        }
        else if (element is Style)
        {
            paragraphFormat = (element as Style).ParaPr;
        }

        // Defaults that keys 1240 and 1090 can overwrite during the loop.
        if (includeDocumentInfo)
        {
            format.Author = BookmarkStart.b(" ", 7);
            format.Keywords = BookmarkStart.b(" ", 7);
        }

        HorizontalAlignment alignment = HorizontalAlignment.Left;
        bool hasAlignment = false;

        for (int index = 0; index < values.Count; index++)
        {
            int key = values.jcq(index);
            object value = values.jcr(index);

            // Null values are skipped and not counted; every other value is counted first, and the
            // cases decrement abog when the key alone should not force writing.
            if (value == null)
            {
                continue;
            }

            format.abog++;

            switch (key)
            {
                // Only sides that are not default are copied; a fully default Borders value does
                // not count.
                case 20:
                {
                    Borders borders = value as Borders;

                    if (!borders.Left.IsDefault)
                    {
                        format.abof.adgd.jnr = borders.Left;
                        format.abof.adgd.jnm = UnitConverter3.nsf((double)borders.Left.Space);
                    }

                    if (!borders.Right.IsDefault)
                    {
                        format.abof.adge.jnr = borders.Right;
                        format.abof.adge.jnm = UnitConverter3.nsf((double)borders.Right.Space);
                    }

                    if (!borders.Top.IsDefault)
                    {
                        format.abof.adgb.jnr = borders.Top;
                        format.abof.adgb.jnm = UnitConverter3.nsf((double)borders.Top.Space);
                    }

                    if (!borders.Bottom.IsDefault)
                    {
                        format.abof.adgc.jnr = borders.Bottom;
                        format.abof.adgc.jnm = UnitConverter3.nsf((double)borders.Bottom.Space);
                    }

                    if (borders.IsDefault)
                    {
                        format.abog--;
                    }

                    break;
                }

                // Alignment is only remembered here; ApplyAlignment turns it into a value after
                // the loop because the cell's orientation also affects it.
                case 1020:
                    hasAlignment = true;
                    alignment = (HorizontalAlignment)value;
                    break;

                case 1040:
                    format.abov = (bool)value ? BookmarkStart.b(" ", 7) : BookmarkStart.b(" ", 7);
                    break;

                case 1050:
                    format.abou = (bool)value ? BookmarkStart.b(" ", 7) : BookmarkStart.b(" ", 7);
                    break;

                case 1060:
                    format.abok = (bool)value ? BookmarkStart.b(" ", 7) : BookmarkStart.b(" ", 7);
                    break;

                // A true value is not counted; a false one overwrites Keywords.
                case 1090:
                    if ((bool)value)
                    {
                        format.abog--;
                    }
                    else
                    {
                        format.Keywords = BookmarkStart.b(" ", 7);
                    }
                    break;

                case 1130:
                    format.aboy = (bool)value ? BookmarkStart.b(" ", 7) : BookmarkStart.b(" ", 7);
                    break;

                // Tabs are kept only when non-empty and are never counted, since WriteTabs writes
                // them without needing the block.
                case 1140:
                {
                    TabCollection tabs = (TabCollection)value;
                    if (tabs.Count != 0)
                    {
                        format.aboo = tabs;
                    }

                    format.abog--;
                    break;
                }

                case 1150:
                    // A list paragraph whose list format carries this indent does not count it;
                    // otherwise the indent is stored and the context is marked for in-cell
                    // paragraphs.
                    if (element is Paragraph && ((Paragraph)element).IsList && ((Paragraph)element).ListFormat.dbf(1150) != null)
                    {
                        format.abog--;
                    }
                    else
                    {
                        format.abof.adge.jnn = UnitConverter3.nsf((double)(float)value);
                        MarkInCell(element);
                    }
                    break;

                case 1160:
                    if (element is Paragraph && ((Paragraph)element).IsList && ((Paragraph)element).ListFormat.dbf(1160) != null)
                    {
                        format.abog--;
                    }
                    else
                    {
                        format.abof.adgd.jnn = UnitConverter3.nsf((double)(float)value);
                        MarkInCell(element);
                    }

                    // aboj is set even for list paragraphs, so tab positions are always offset by
                    // this indent.
                    format.aboj = (float)value;
                    break;

                case 1170:
                    format.abor = UnitConverter3.nsf((double)(float)value);
                    break;

                case 1200:
                    format.abof.adgb.jnn = UnitConverter3.nsf((double)(float)value);
                    break;

                case 1210:
                    // aboh is only a flag and does not count; it is applied to the before-spacing
                    // after the loop.
                    format.aboh = (bool)value;
                    format.abog--;
                    break;

                // After-spacing is always stored, but it is not counted when the next paragraph's
                // before-spacing is larger; automatic before-spacing is treated as 14. Example:
                // after 6 with next before automatic gives 14 > 6, so not counted; after 12 with
                // next before 10 is counted.
                case 1220:
                {
                    if (!(element is Paragraph))
                    {
                        format.abof.adgc.jnn = UnitConverter3.nsf((double)(float)value);
                        break;
                    }

                    Paragraph paragraph = (Paragraph)element;
                    Paragraph next = paragraph.NextSibling as Paragraph;

                    if (next == null)
                    {
                        format.abof.adgc.jnn = UnitConverter3.nsf((double)(float)value);
                        MarkInCell(element);
                        break;
                    }

                    object nextBefore = next.Format.dbf(1200);
                    if (nextBefore != null && next.Format.BeforeAutoSpacing)
                    {
                        nextBefore = 14f;
                    }

                    if (nextBefore != null && !((float)nextBefore <= (float)value))
                    {
                        format.abof.adgc.jnn = UnitConverter3.nsf((double)(float)value);
                        format.abog--;
                    }
                    else
                    {
                        format.abof.adgc.jnn = UnitConverter3.nsf((double)(float)value);
                        MarkInCell(element);
                    }
                    break;
                }

                case 1230:
                    format.aboi = (bool)value;
                    format.abog--;
                    break;

                case 1240:
                    format.Author = (bool)value ? BookmarkStart.b(" ", 7) : BookmarkStart.b(" ", 7);
                    break;

                case 1260:
                    format.abpa = (bool)value ? BookmarkStart.b(" ", 7) : BookmarkStart.b(" ", 7);
                    break;

                case 1280:
                    format.PageNumber = (byte)value;
                    break;

                case 1410:
                    if ((bool)value)
                    {
                        format.abpd = BookmarkStart.b(" ", 7);
                    }
                    else
                    {
                        format.abog--;
                    }
                    break;

                case 1450:
                    // abop is also a precondition for key 1500, so HeadingText is set only in a
                    // collection that also carries 1450.
                    format.abop = ((int)value).ToString();
                    format.abog--;
                    break;

                case 1460:
                    format.abol = UnitConverter3.nsc((ShadingInfo)value);
                    if (format.abol == null)
                    {
                        format.abog--;
                    }
                    break;

                case 1470:
                    format.abow = (bool)value;
                    break;

                case 1500:
                    if (values.HasValue(1450))
                    {
                        format.HeadingText = UnitConverter3.nse(value);
                    }

                    format.abog--;
                    break;

                case 1510:
                    format.abpe = DocEnumConverter.PositionKindToName((JustificationKind)value);
                    if (format.abpe == null)
                    {
                        format.abog--;
                    }
                    break;

                case 1560:
                    format.abox = (bool)value ? BookmarkStart.b(" ", 7) : BookmarkStart.b(" ", 7);
                    break;

                // The absolute value is used, so -12 becomes 12; with a rule under key 1655 the
                // rule is stored and used for conversion, unless the paragraph's format has key
                // 1330.
                case 1650:
                {
                    float spacing = Math.Abs((float)value);

                    if (!values.HasKey(1655))
                    {
                        format.abos = UnitConverter3.nsf((double)spacing);
                    }
                    else
                    {
                        LineSpacingRule rule = (LineSpacingRule)values.dbf(1655);
                        format.abot = rule;

                        bool hasGridSetting = element is Paragraph && ((Paragraph)element).Format.HasKey(1330);
                        if (!hasGridSetting && (element is Paragraph || element is Style))
                        {
                            format.abos = UnitConverter3.nsc(spacing, rule);
                        }
                    }
                    break;
                }

                case 10010:
                    // Stored for WriteElementContent's second ReadAttributes pass.
                    format.abph = (FormatRevision2)value;
                    format.abog--;
                    break;

                // Unhandled keys are not counted.
                default:
                    format.abog--;
                    break;
            }
        }

        // These steps run after the loop so they see all keys regardless of their order in the
        // collection.
        ApplySectionStart(element);
        ApplyAlignment(element, paragraphFormat, alignment, hasAlignment);

        // aboh removes and uncounts the before-spacing of a paragraph with no previous sibling;
        // for any other element it becomes a fixed 14.
        if (format.aboh && format.abof.adgb.jnn != null)
        {
            if (element is Paragraph && ((Paragraph)element).PreviousSibling == null)
            {
                format.abof.adgb.jnn = null;
                format.abog--;
            }
            else
            {
                format.abof.adgb.jnn = UnitConverter3.nsf(14d);
            }
        }

        // aboi does the same for after-spacing on the last paragraph.
        if (format.aboi && format.abof.adgc.jnn != null)
        {
            if (element is Paragraph && ((Paragraph)element).NextSibling == null)
            {
                format.abof.adgc.jnn = null;
                format.abog--;
            }
            else
            {
                format.abof.adgc.jnn = UnitConverter3.nsf(14d);
            }
        }

        // ApplyBorders must follow the loop so that sides set by key 20 are kept and only missing
        // ones are filled.
        ApplyWidowControl(element, paragraphFormat);
        ApplyBorders(element, paragraphFormat);
        ApplyCellSpacing(element, paragraphFormat);
    }

    /// <summary>
    /// Only paragraphs inside a TableCell are handled; missing before, after and line spacing are
    /// filled from paragraphFormat.
    /// </summary>
    private void ApplyCellSpacing(DocumentElement4 element, ParagraphFormat paragraphFormat)
    {
        if (!(element is Paragraph))
        {
            return;
        }

        if (!(((Paragraph)element).OwnerTextBody is TableCell))
        {
            return;
        }

        if (paragraphFormat == null)
        {
            return;
        }

        if (format.abof.adgb.jnn == null)
        {
            format.abof.adgb.jnn = UnitConverter3.nsf((double)paragraphFormat.BeforeSpacing);
        }

        if (format.abof.adgc.jnn == null)
        {
            format.abof.adgc.jnn = UnitConverter3.nsf((double)paragraphFormat.AfterSpacing);
        }

        if (format.abos == null)
        {
            format.abot = paragraphFormat.LineSpacingRule;
            format.abos = UnitConverter3.nsc(paragraphFormat.LineSpacing, paragraphFormat.LineSpacingRule);
        }

        // The unconditional increment makes every cell paragraph start the value block.
        format.abog++;
    }

    private void ApplyWidowControl(DocumentElement4 element, ParagraphFormat paragraphFormat)
    {
        if (!(element is Paragraph))
        {
            return;
        }

        // An explicit key 1470 was already handled by the loop; otherwise the paragraph's
        // IsWidowControl value is used.
        bool hasWidowSetting = ((Paragraph)element).Format.HasKey(1470);
        if (hasWidowSetting)
        {
            return;
        }

        format.abow = paragraphFormat.IsWidowControl;
    }

    /// <summary>
    /// A side is filled from paragraphFormat when either its border or its spacing is missing, and
    /// both are replaced together.
    /// </summary>
    private void ApplyBorders(DocumentElement4 element, ParagraphFormat paragraphFormat)
    {
        if ((format.abof.adgb.jnr == null || format.abof.adgb.jnm == null) && paragraphFormat != null)
        {
            format.abof.adgb.jnr = paragraphFormat.Borders.Top;
            format.abof.adgb.jnm = UnitConverter3.nsf((double)paragraphFormat.Borders.Top.Space);
        }

        if ((format.abof.adgc.jnr == null || format.abof.adgc.jnm == null) && paragraphFormat != null)
        {
            format.abof.adgc.jnr = paragraphFormat.Borders.Bottom;
            format.abof.adgc.jnm = UnitConverter3.nsf((double)paragraphFormat.Borders.Bottom.Space);
        }

        if ((format.abof.adgd.jnr == null || format.abof.adgd.jnm == null) && paragraphFormat != null)
        {
            format.abof.adgd.jnr = paragraphFormat.Borders.Left;
            format.abof.adgd.jnm = UnitConverter3.nsf((double)paragraphFormat.Borders.Left.Space);
        }

        if ((format.abof.adge.jnr == null || format.abof.adge.jnm == null) && paragraphFormat != null)
        {
            format.abof.adge.jnr = paragraphFormat.Borders.Right;
            format.abof.adge.jnm = UnitConverter3.nsf((double)paragraphFormat.Borders.Right.Space);
        }

        format.abof.adgg(false, false);
    }

    /// <summary>
    /// Sets the context flag for paragraphs in cells; nothing here sets it back to false.
    /// </summary>
    private void MarkInCell(DocumentElement4 element)
    {
        if (element is Paragraph)
        {
            Paragraph paragraph = (Paragraph)element;
            if (paragraph.IsInCell)
            {
                context.zsf(true);
            }
        }
    }

    /// <summary>
    /// Applies only to the paragraph that is first in the body of the section returned by adne.
    /// </summary>
    private void ApplySectionStart(DocumentElement4 element)
    {
        if (!(element is Paragraph))
        {
            return;
        }

        Paragraph paragraph = (Paragraph)element;
        Section section = paragraph.adne();

        if (section == null)
        {
            return;
        }

        SectionProperties properties = section.SectPr;
        object startSetting = properties.dbf(2180);
        object restartSetting = properties.dbf(2110);

        if (section.Body.Paragraphs.Count > 0 && paragraph == section.Body.Paragraphs[0])
        {
            // Either key 2180 or 2110 on the section marks aboy.
            if (startSetting != null || restartSetting != null)
            {
                format.aboy = BookmarkStart.b(" ", 1);
            }

            // The Language value is skipped while the writer is deferred or suppressed.
            if (properties.aguc() && !isSuppressed && !isDeferred)
            {
                format.Language = ValueConverter2.FormatIntegerDefault(properties.aguv());
                format.abog++;
            }
        }

        // When aboy holds that value and the nns check on aboz fails, aboz is taken from key 2180,
        // with a fixed string when the key is missing.
        if (format.aboy == BookmarkStart.b(" ", 1) && !StringHelper.nns(format.aboz))
        {
            object startValue = properties.dbf(2180);
            format.aboz = startValue != null ? ValueConverter2.FormatIntegerDefault((int)startValue) : BookmarkStart.b(" ", 1);
            format.abog++;
        }
    }

    /// <summary>
    /// In-cell paragraphs take orientation and vertical alignment from their cell; everything else
    /// uses horizontal orientation and top alignment.
    /// </summary>
    private void ApplyAlignment(DocumentElement4 element, ParagraphFormat paragraphFormat, HorizontalAlignment alignment, bool hasAlignment)
    {
        var orientation = WelriTec.Fields.Shape.TextOrientation.Horizontal;
        var verticalAlignment = VerticalAlignment.Top;

        if (element is Paragraph)
        {
            Paragraph paragraph = (Paragraph)element;
            if (paragraph.IsInCell)
            {
                orientation = (WelriTec.Fields.Shape.TextOrientation)((TableCell)paragraph.OwnerTextBody).CellFormat.dbg(3050);
                verticalAlignment = ((TableCell)paragraph.OwnerTextBody).CellFormat.VerticalAlignment;
            }
        }

        string placement = DocEnumConverter.FormatTextPlacement(hasAlignment, alignment, orientation, verticalAlignment);

        if (StringHelper.nns(placement))
        {
            format.abom = placement;
        }

        if (paragraphFormat != null && alignment == HorizontalAlignment.Distribute)
        {
            format.abon = BookmarkStart.b(" ", 16);
        }

        // Keeps abog consistent: an alignment key that produced no placement is uncounted, and a
        // placement produced without one, for example from the cell's orientation, is counted.
        if (!StringHelper.nns(format.abom) && hasAlignment)
        {
            format.abog--;
        }

        if (StringHelper.nns(format.abom) && !hasAlignment)
        {
            format.abog++;
        }
    }

    /// <summary>
    /// When zqx approves, the attributes are passed to dbj with a new CharacterFormat and that
    /// object is read instead of the original collection.
    /// </summary>
    private AttrCollection PrepareAttributes(DocumentElement4 element, AttrCollection attributes, bool includeDocumentInfo)
    {
        AttrCollection result = attributes;

        if (DocumentContext2.zqx(element, includeDocumentInfo))
        {
            result = new CharacterFormat();
            attributes.dbj(result);
        }

        return result;
    }

    internal bool IsDeferred
    {
        get
        {
            return isDeferred;
        }

        set
        {
            isDeferred = value;
        }
    }

    internal bool IsSuppressed
    {
        get
        {
            return isSuppressed;
        }

        set
        {
            isSuppressed = value;
        }
    }
}
