/*
 * Writes the paragraph-level properties of a content node through the writer's attribute builder,
 * with extra handling for paragraphs and styles. WriteElement starts a fresh WriterState and fills
 * it with CollectProperties. That pass runs once for the given attributes, and again for a
 * revision format if one was found. WriteElement then opens an element, writes the collected
 * values in a fixed order and closes it only if something was opened. CollectProperties routes
 * each format key into state, then fills gaps from section, alignment, widow-control, border and
 * table-cell helpers. IsPending and IsSuppressed, set by callers beforehand, force output and
 * decide the value in state.ᜅ.
 */
using System;
using WelriTec;
using WelriTec.Documents;
using WelriTec.Formatting;
internal class ParagraphExporter
{
    /// <summary>
    /// Shared writer: jeq() is called wherever the AttributeBuilder is needed, and ᜢ() and ᜌ()
    /// supply settings and section data read below.
    /// </summary>
    private readonly spr᜔ writer;

    /// <summary>
    /// Backing field of IsSuppressed. CollectSectionProperties reads it directly, as it does
    /// pending.
    /// </summary>
    private bool suppressed;

    /// <summary>
    /// Backing field of IsPending. Like suppressed, it starts false and keeps its value across
    /// WriteElement calls.
    /// </summary>
    private bool pending;

    /// <summary>
    /// Replaced at the start of every WriteElement call. All private helpers read and write it, so
    /// they only make sense inside that call.
    /// </summary>
    private WriterState state;

    internal ParagraphExporter(spr᜔ writer)
    {
        this.writer = writer;
        pending = false;
        suppressed = false;
    }
    /// <summary>
    /// Same as WriteElement with isDefault false.
    /// </summary>
    internal void WriteContent(ContentNode node, FormatBase attributes)
    {
        WriteElement(node, attributes, false);
    }
    internal void WriteElement(ContentNode node, FormatBase attributes, bool isDefault)
    {
        AttributeBuilder builder = writer.jeq();
        // A fresh state keeps values and the state.ᜁ count from the previous node from leaking
        // into this one.
        state = new WriterState();
        CollectProperties(node, attributes, isDefault);
        // Key 10010 stores a revision in state.jyw. If one was found, the format returned by its
        // ᜀ() is collected into the same state, so its values overwrite the first pass and add to
        // the same count.
        if (state.jyw != null)
        {
            CollectProperties(node, (FormatBase)state.jyw.ᜀ(), isDefault);
        }
        // Only a Style whose identifier is Normal qualifies, and only when the document setting
        // izs is on.
        bool isNormalStyle = writer.ᜢ().Settings.izs && (object)node is WelriTec.Documents.Style && ((WelriTec.Documents.Style)(object)node).StyleIdentifier == WelriTec.Documents.StyleIdentifier.Normal;
        // An element is opened when the count left after collection is positive, or when any of
        // the listed flags forces it. Even with a zero count, a pending or suppressed exporter,
        // the widow flag, a Normal style or default output still write an element.
        bool needsProperties = state.ᜁ > 0 || IsPending || IsSuppressed || state.ᜑ || isNormalStyle || isDefault;
        if (needsProperties)
        {
            // Opens the element. The ᜃ calls that follow write name/value pairs in a fixed order,
            // which WriteElement always uses.
            builder.ᜊ(BookmarkStart.b("", 18));
            builder.ᜃ(BookmarkStart.b("", 18), state.jyq);
            builder.ᜃ(BookmarkStart.b("", 18), state.ᜇ);
            builder.ᜃ(BookmarkStart.b("", 18), state.ᜈ);
            // Section key 2350 is only consulted for paragraphs; any other node gets null.
            object sectionValue = (object)node is WelriTec.Documents.Paragraph ? writer.ᜌ().SectPr.ᜐ(2350) : null;
            // Only a positive integer counts as present; null or zero both leave hasSectionValue
            // false.
            bool hasSectionValue = sectionValue != null && (int)sectionValue > 0;
            // Pending always replaces whatever key 1060 put in state.ᜅ, and so does suppressed
            // without a section value. Suppressed with a section value only fills state.ᜅ when it
            // is still null. Example: suppressed, section value 3, key 1060 seen: the first test
            // fails, the second finds ᜅ set, so the collected value stays.
            if (IsPending || (IsSuppressed && !hasSectionValue))
            {
                state.ᜅ = BookmarkStart.b("", 18);
            }
            else if (IsSuppressed && state.ᜅ == null)
            {
                state.ᜅ = BookmarkStart.b("", 18);
            }
            builder.ᜃ(BookmarkStart.b("", 18), state.ᜅ);
            builder.ᜃ(BookmarkStart.b("", 18), state.ᜆ);
            builder.ᜃ(BookmarkStart.b("", 18), state.ᜌ);
            if (state.ᜎ != WelriTec.LineSpacingRule.AtLeast)
            {
                builder.ᜃ(BookmarkStart.b("", 18), state.ᜍ);
            }
            else
            {
                builder.ᜃ(BookmarkStart.b("", 18), state.ᜍ);
            }
            // The group filled from borders, indents and spacing in CollectProperties is given the
            // builder here, so its output lands at this point in the sequence.
            state.ᜀ.ᜀ(builder);
            builder.ᜃ(BookmarkStart.b("", 18), state.ᜏ);
            builder.ᜃ(BookmarkStart.b("", 18), state.ᜐ);
            if (state.ᜑ || isNormalStyle)
            {
                builder.ᜃ(BookmarkStart.b("", 18), BookmarkStart.b("", 18));
                builder.ᜃ(BookmarkStart.b("", 18), BookmarkStart.b("", 18));
            }
            else
            {
                builder.ᜃ(BookmarkStart.b("", 18), BookmarkStart.b("", 18));
                builder.ᜃ(BookmarkStart.b("", 18), BookmarkStart.b("", 18));
            }
            builder.ᜃ(BookmarkStart.b("", 18), state.jym);
            builder.ᜃ(BookmarkStart.b("", 18), state.jyn);
            builder.ᜃ(BookmarkStart.b("", 18), state.jyo);
            builder.ᜃ(BookmarkStart.b("", 18), state.jyp);
            builder.ᜃ(BookmarkStart.b("", 18), state.jyr);
            builder.ᜃ(BookmarkStart.b("", 18), state.jys);
            builder.ᜃ(BookmarkStart.b("", 18), state.jyt);
            // Written only for default output, and only when the setting iyk is neither 0 nor
            // 1134. The setting is divided by 20 before conversion; for example, 720 becomes 36.
            if (isDefault && writer.ᜢ().Settings.iyk != 0f && writer.ᜢ().Settings.iyk != 1134f)
            {
                builder.ᜃ(BookmarkStart.b("", 18), ValueConverter.ᜉ((double)(writer.ᜢ().Settings.iyk / 20f)));
            }
            // Section data is written when jet() is 1 and the current item has no previous
            // sibling, or when jfc() is true. In both cases SectPr.ᜎ() must also be true.
            if (((writer.jet() == 1 && writer.ᜌ().PreviousSibling == null) || writer.jfc()) && writer.ᜌ().SectPr.ᜎ())
            {
                writer.ᜌ().SectPr.ᜬ();
                builder.ᜀ(BookmarkStart.b("", 18), writer.ᜌ().SectPr.ᜬ());
            }
        }
        // Page breaks in the previous paragraph are looked for only when state.ᜅ is still unset
        // and the node is a paragraph.
        WelriTec.Documents.Paragraph paragraph = (object)node as WelriTec.Documents.Paragraph;
        if (state.ᜅ == null && paragraph != null)
        {
            WelriTec.Documents.Paragraph previous = (object)paragraph.PreviousSibling as WelriTec.Documents.Paragraph;
            if (previous != null)
            {
                // A previous paragraph with one child or none is not scanned at all. For example,
                // children [TextRange, Break] give a count of 2, so the walk starts at the first
                // child.
                WelriTec.DocumentObject child = previous.ChildObjects.Count > 1 ? previous.FirstChild : null;
                while (child != null)
                {
                    WelriTec.Break pageBreak = (object)child as WelriTec.Break;
                    if (pageBreak != null && pageBreak.BreakType == WelriTec.Documents.BreakType.PageBreak)
                    {
                        // With no element open, each page break found writes its own complete
                        // open, value, close sequence.
                        if (!needsProperties)
                        {
                            builder.ᜊ(BookmarkStart.b("", 18));
                            builder.ᜃ(BookmarkStart.b("", 18), BookmarkStart.b("", 18));
                            builder.ᜇ(BookmarkStart.b("", 18));
                        }
                        else if (state.ᜅ == null)
                        {
                            builder.ᜃ(BookmarkStart.b("", 18), BookmarkStart.b("", 18));
                            state.ᜅ = BookmarkStart.b("", 18);
                        }
                    }
                    child = (object)child.NextSibling as WelriTec.DocumentObject;
                }
            }
        }
        // WriteTabs always runs first. Its result, ORed with needsProperties, tells WriteListData
        // whether an element is already open. A single close here ends whatever element either of
        // them or WriteElement opened.
        if (WriteListData(node, WriteTabs(node, needsProperties) || needsProperties))
        {
            builder.ᜇ(BookmarkStart.b("", 18));
        }
    }
    /// <summary>
    /// Writes the list data from keys 1450 (state.ᜊ) and 1500 (state.ᜋ). It returns isOpen
    /// unchanged when neither is set; otherwise it returns true so the caller emits the closing
    /// call.
    /// </summary>
    private bool WriteListData(ContentNode node, bool isOpen)
    {
        if (state.ᜊ == null && state.ᜋ == null)
        {
            return isOpen;
        }
        // Opens an element only when no earlier step did, so the caller's single close still
        // matches.
        if (!isOpen)
        {
            writer.jeq().ᜊ(BookmarkStart.b("", 14));
        }
        string length = null;
        WelriTec.Documents.Paragraph paragraph = (object)node as WelriTec.Documents.Paragraph;
        if (paragraph != null)
        {
            // Sums the text length of direct TextRange children only, with a minimum of 1. For
            // example, "ab" and "cde" give "5", and a paragraph with no text gives "1".
            // Non-paragraphs leave length null.
            int textLength = 0;
            foreach (object child in paragraph.ChildObjects)
            {
                WelriTec.Fields.TextRange textRange = child as WelriTec.Fields.TextRange;
                if (textRange != null)
                {
                    textLength += textRange.Text.Length;
                }
            }
            length = (textLength > 0 ? textLength : 1).ToString();
        }
        AttributeBuilder builder = writer.jeq();
        string name = BookmarkStart.b("", 14);
        // Even slots hold names and odd slots values. When key 1450 was absent, the id slot falls
        // back to a literal.
        object[] values = new object[6];
        values[0] = BookmarkStart.b("", 14);
        values[1] = state.ᜊ != null ? state.ᜊ : BookmarkStart.b("", 14);
        values[2] = BookmarkStart.b("", 14);
        values[3] = state.ᜋ;
        values[4] = BookmarkStart.b("", 14);
        values[5] = length;
        builder.ᜀ(name, values);
        return true;
    }
    /// <summary>
    /// Writes the tab stops in state.ᜉ, which key 1140 sets only when its collection is non-empty.
    /// It returns true only when at least one tab was written and its inner element closed.
    /// </summary>
    private bool WriteTabs(ContentNode node, bool propertiesOpen)
    {
        WelriTec.Documents.Paragraph paragraph = (object)node as WelriTec.Documents.Paragraph;
        WelriTec.Collections.TabCollection tabs = state.ᜉ;
        if (tabs == null || tabs.Count == 0)
        {
            return false;
        }
        AttributeBuilder builder = writer.jeq();
        bool isFirst = true;
        WelriTec.Collections.TabCollection styleTabs = null;
        // Style tabs are merged in only when the paragraph has a style and no tab collection of
        // its own on its format.
        if (paragraph != null && paragraph.ParaStyle != null && paragraph.Format.Tabs == null)
        {
            styleTabs = paragraph.ParaStyle.ParaPr.Tabs;
        }
        // An unset left indent falls back to the style's left indent. WriteTab subtracts this
        // offset from every tab position it writes.
        if (paragraph != null && state.ᜄ == 0f && paragraph.ParaStyle != null)
        {
            state.ᜄ = paragraph.ParaStyle.ParaPr.LeftIndent;
        }
        int styleIndex = 0;
        // Merges the style tabs into the collected tabs by truncated integer position; the result
        // stays in ascending order only if both inputs are ascending. A style tab at the same
        // position as a collected tab is skipped, so the collected one wins. Example: style 36,
        // 72, 108 and collected 72 write 36, then collected 72, then 108 from the tail loop.
        for (int i = 0; i < tabs.Count; i++)
        {
            WelriTec.Tab tab = tabs[i];
            if (styleTabs != null)
            {
                for (; styleIndex < styleTabs.Count; styleIndex++)
                {
                    WelriTec.Tab styleTab = styleTabs[styleIndex];
                    int stylePosition = (int)styleTab.Position;
                    int position = (int)tab.Position;
                    if (stylePosition > position)
                    {
                        break;
                    }
                    if (stylePosition < position)
                    {
                        isFirst = WriteTab(styleTab, isFirst, propertiesOpen);
                    }
                }
            }
            isFirst = WriteTab(tab, isFirst, propertiesOpen);
        }
        // Style tabs beyond the last collected tab are written after the main loop.
        if (styleTabs != null)
        {
            while (styleIndex < styleTabs.Count)
            {
                isFirst = WriteTab(styleTabs[styleIndex++], isFirst, propertiesOpen);
            }
        }
        // isFirst stays true when every tab had a justification AlignmentFormatter could not map,
        // so nothing was opened and nothing needs closing.
        if (isFirst)
        {
            return false;
        }
        // Closes the inner element opened by the first written tab. When no properties were open,
        // WriteTab also opened an outer one, which WriteElement closes.
        builder.ᜇ(BookmarkStart.b("", 3));
        return true;
    }
    /// <summary>
    /// Writes one tab stop and returns false, so only the first written tab opens elements. Tabs
    /// whose justification maps to null are skipped and leave isFirst unchanged.
    /// </summary>
    private bool WriteTab(WelriTec.Tab tab, bool isFirst, bool propertiesOpen)
    {
        if (AlignmentFormatter.ᜀ(tab.Justification) == null)
        {
            return isFirst;
        }
        AttributeBuilder builder = writer.jeq();
        if (isFirst)
        {
            // Without an open properties element, a tab opens two levels: the outer one here and
            // the inner one below.
            if (!propertiesOpen)
            {
                builder.ᜊ(BookmarkStart.b("", 5));
            }
            builder.ᜊ(BookmarkStart.b("", 5));
        }
        string name = BookmarkStart.b("", 5);
        object[] values = new object[10];
        values[0] = BookmarkStart.b("", 5);
        values[1] = AlignmentFormatter.ᜀ(tab.Justification);
        values[2] = BookmarkStart.b("", 5);
        values[3] = AlignmentFormatter.ᜀ(tab.TabLeader);
        values[4] = BookmarkStart.b("", 5);
        values[5] = AlignmentFormatter.ᜁ(tab.TabLeader);
        values[6] = BookmarkStart.b("", 5);
        // The value in this slot is set only for decimal tabs; every other justification leaves it
        // null.
        values[7] = tab.Justification == WelriTec.Documents.TabJustification.Decimal ? BookmarkStart.b("", 5) : null;
        values[8] = BookmarkStart.b("", 5);
        // The position is written relative to state.ᜄ. For example, a tab at 72 with indent 36
        // writes 36.
        values[9] = ValueConverter.ᜁ((object)(tab.Position - state.ᜄ));
        builder.ᜀ(name, values);
        return false;
    }
    /// <summary>
    /// Turns the format's key/value pairs into state. Each non-null value adds one to state.ᜁ, and
    /// cases whose value is not written directly, or is empty, take it back off. The helpers at the
    /// end then fill the gaps, and their order matters.
    /// </summary>
    private void CollectProperties(ContentNode node, FormatBase attributes, bool isDefault)
    {
        // PrepareAttributes may hand back a fresh CharacterFormat in place of attributes.
        FormatBase values = PrepareAttributes(node, attributes, isDefault);
        state.ᜀ.kok = false;
        // The format is the paragraph's own or the style's ParaPr. It stays null for other nodes,
        // and the later helpers check for that.
        WelriTec.Formatting.ParagraphFormat format = null;
        WelriTec.Documents.Paragraph paragraph = (object)node as WelriTec.Documents.Paragraph;
        if (paragraph != null)
        {
            format = paragraph.Format;
        }
        else if ((object)node is WelriTec.Documents.Style)
        {
            format = ((WelriTec.Documents.Style)(object)node).ParaPr;
        }
        // Default output presets state.jyq and state.jyr; keys 1240 and 1090 can overwrite them
        // below.
        if (isDefault)
        {
            state.jyq = BookmarkStart.b("", 10);
            state.jyr = BookmarkStart.b("", 10);
        }
        // hasAlignment records whether key 1020 was present, so CollectAlignment can tell an
        // explicit Left from the default.
        WelriTec.Documents.HorizontalAlignment alignment = WelriTec.Documents.HorizontalAlignment.Left;
        bool hasAlignment = false;
        for (int i = 0; i < values.Count; i++)
        {
            int key = values.dvz(i);
            object value = values.dwa(i);
            // Null values are skipped and never counted.
            if (value == null)
            {
                continue;
            }
            state.ᜁ++;
            switch (key)
            {
                // Each non-default side is copied with its spacing into its side of the group, and
                // a fully default border set is not counted. ApplyBorders later fills any side
                // left unset from the format.
                case 20:
                {
                    WelriTec.Documents.Borders borders = value as WelriTec.Documents.Borders;
                    if (!borders.Left.IsDefault)
                    {
                        state.ᜀ.ᜄ.ᜇ = borders.Left;
                        state.ᜀ.ᜄ.ᜂ = ValueConverter.ᜉ((double)borders.Left.Space);
                    }
                    if (!borders.Right.IsDefault)
                    {
                        state.ᜀ.ᜅ.ᜇ = borders.Right;
                        state.ᜀ.ᜅ.ᜂ = ValueConverter.ᜉ((double)borders.Right.Space);
                    }
                    if (!borders.Top.IsDefault)
                    {
                        state.ᜀ.ᜂ.ᜇ = borders.Top;
                        state.ᜀ.ᜂ.ᜂ = ValueConverter.ᜉ((double)borders.Top.Space);
                    }
                    if (!borders.Bottom.IsDefault)
                    {
                        state.ᜀ.ᜃ.ᜇ = borders.Bottom;
                        state.ᜀ.ᜃ.ᜂ = ValueConverter.ᜉ((double)borders.Bottom.Space);
                    }
                    if (borders.IsDefault)
                    {
                        state.ᜁ--;
                    }
                    break;
                }
                case 1020:
                    hasAlignment = true;
                    alignment = (WelriTec.Documents.HorizontalAlignment)value;
                    break;
                case 1040:
                    if ((bool)value)
                    {
                        state.ᜐ = BookmarkStart.b("", 10);
                    }
                    else
                    {
                        state.ᜐ = BookmarkStart.b("", 10);
                    }
                    break;
                case 1050:
                    if ((bool)value)
                    {
                        state.ᜏ = BookmarkStart.b("", 10);
                    }
                    else
                    {
                        state.ᜏ = BookmarkStart.b("", 10);
                    }
                    break;
                case 1060:
                    // The value stored here may be replaced in WriteElement when the exporter is
                    // pending or suppressed.
                    state.ᜅ = (bool)value ? BookmarkStart.b("", 10) : BookmarkStart.b("", 10);
                    break;
                case 1090:
                    // True is only uncounted; false overrides the default preset of state.jyr.
                    if ((bool)value)
                    {
                        state.ᜁ--;
                    }
                    else
                    {
                        state.jyr = BookmarkStart.b("", 10);
                    }
                    break;
                case 1130:
                    if ((bool)value)
                    {
                        state.jyn = BookmarkStart.b("", 10);
                    }
                    else
                    {
                        state.jyn = BookmarkStart.b("", 10);
                    }
                    break;
                case 1140:
                {
                    // Tabs are never counted here, because WriteTabs writes them itself; an empty
                    // collection also leaves state.ᜉ unset.
                    WelriTec.Collections.TabCollection tabs = (WelriTec.Collections.TabCollection)value;
                    if (tabs.Count != 0)
                    {
                        state.ᜉ = tabs;
                    }
                    state.ᜁ--;
                    break;
                }
                case 1150:
                    // A list paragraph whose list format has its own value for this key skips the
                    // paragraph's value and uncounts it.
                    if (paragraph != null && paragraph.IsList && paragraph.ListFormat.ᜐ(1150) != null)
                    {
                        state.ᜁ--;
                    }
                    else
                    {
                        state.ᜀ.ᜅ.ᜃ = ValueConverter.ᜉ((double)(float)value);
                        MarkCellContent(node);
                    }
                    break;
                // As with 1150, but the raw value is always kept in state.ᜄ, even for list
                // paragraphs, because WriteTabs uses it as the tab position offset.
                case 1160:
                    if (paragraph != null && paragraph.IsList && paragraph.ListFormat.ᜐ(1160) != null)
                    {
                        state.ᜁ--;
                    }
                    else
                    {
                        state.ᜀ.ᜄ.ᜃ = ValueConverter.ᜉ((double)(float)value);
                        MarkCellContent(node);
                    }
                    state.ᜄ = (float)value;
                    break;
                case 1170:
                    state.ᜌ = ValueConverter.ᜉ((double)(float)value);
                    break;
                case 1200:
                    state.ᜀ.ᜂ.ᜃ = ValueConverter.ᜉ((double)(float)value);
                    break;
                case 1210:
                    // The flag is only stored and uncounted here; after the loop it replaces or
                    // clears the before-spacing value.
                    state.ᜂ = (bool)value;
                    state.ᜁ--;
                    break;
                case 1220:
                {
                    if (paragraph == null)
                    {
                        state.ᜀ.ᜃ.ᜃ = ValueConverter.ᜉ((double)(float)value);
                        break;
                    }
                    // Spacing after is compared with the next paragraph's spacing before. A next
                    // paragraph with auto spacing before counts as 14.
                    WelriTec.Documents.Paragraph nextParagraph = (object)paragraph.NextSibling as WelriTec.Documents.Paragraph;
                    if (nextParagraph == null)
                    {
                        state.ᜀ.ᜃ.ᜃ = ValueConverter.ᜉ((double)(float)value);
                        MarkCellContent(node);
                        break;
                    }
                    object nextBefore = nextParagraph.Format.ᜐ(1200);
                    if (nextBefore != null && nextParagraph.Format.BeforeAutoSpacing)
                    {
                        nextBefore = 14f;
                    }
                    // A larger spacing before on the next paragraph keeps the value but uncounts
                    // it and skips the cell mark. Example: after 6, next before 12 uncounts; after
                    // 10, next before 6 counts. A missing next value also counts.
                    if (nextBefore != null && !((float)nextBefore <= (float)value))
                    {
                        state.ᜀ.ᜃ.ᜃ = ValueConverter.ᜉ((double)(float)value);
                        state.ᜁ--;
                    }
                    else
                    {
                        state.ᜀ.ᜃ.ᜃ = ValueConverter.ᜉ((double)(float)value);
                        MarkCellContent(node);
                    }
                    break;
                }
                case 1230:
                    state.ᜃ = (bool)value;
                    state.ᜁ--;
                    break;
                case 1240:
                    state.jyq = (bool)value ? BookmarkStart.b("", 10) : BookmarkStart.b("", 10);
                    break;
                case 1260:
                    if ((bool)value)
                    {
                        state.jyp = BookmarkStart.b("", 10);
                    }
                    else
                    {
                        state.jyp = BookmarkStart.b("", 10);
                    }
                    break;
                case 1280:
                    state.jyv = (byte)value;
                    break;
                case 1410:
                    if ((bool)value)
                    {
                        state.jys = BookmarkStart.b("", 10);
                    }
                    else
                    {
                        state.ᜁ--;
                    }
                    break;
                case 1450:
                    // The list id and the value of key 1500 are uncounted because WriteListData
                    // writes them.
                    state.ᜊ = ((int)value).ToString();
                    state.ᜁ--;
                    break;
                case 1460:
                    state.ᜆ = ValueConverter.ᜀ((CellShading)value);
                    if (state.ᜆ == null)
                    {
                        state.ᜁ--;
                    }
                    break;
                case 1470:
                    state.ᜑ = (bool)value;
                    break;
                case 1500:
                    // Key 1500 is kept only when key 1450 has a value in the same format.
                    if (values.HasValue(1450))
                    {
                        state.ᜋ = ValueConverter.ᜁ(value);
                    }
                    state.ᜁ--;
                    break;
                case 1510:
                    state.jyt = AlignmentFormatter.ᜀ((WelriTec.Fields.Shape.BaselineAlignment)value);
                    if (state.jyt == null)
                    {
                        state.ᜁ--;
                    }
                    break;
                case 1560:
                    if ((bool)value)
                    {
                        state.jym = BookmarkStart.b("", 10);
                    }
                    else
                    {
                        state.jym = BookmarkStart.b("", 10);
                    }
                    break;
                case 1650:
                {
                    // The sign is dropped, so -12 and 12 give the same result.
                    float lineSpacing = Math.Abs((float)value);
                    if (values.HasKey(1655))
                    {
                        WelriTec.LineSpacingRule rule = (WelriTec.LineSpacingRule)values.ᜐ(1655);
                        state.ᜎ = rule;
                        // With a rule (key 1655), the combined conversion runs only for a style or
                        // for a paragraph without key 1330. A paragraph with key 1330 leaves
                        // state.ᜍ unset, which ApplyCellSpacing may fill inside a table cell.
                        bool hasOverride = paragraph != null && paragraph.Format.HasKey(1330);
                        if (!hasOverride && (paragraph != null || (object)node is WelriTec.Documents.Style))
                        {
                            state.ᜍ = ValueConverter.ᜀ(lineSpacing, rule);
                        }
                    }
                    else
                    {
                        state.ᜍ = ValueConverter.ᜉ((double)lineSpacing);
                    }
                    break;
                }
                case 10010:
                    state.jyw = (FormatRevision2)value;
                    state.ᜁ--;
                    break;
                // Unknown keys are not counted, so they alone never force an element.
                default:
                    state.ᜁ--;
                    break;
            }
        }
        CollectSectionProperties(node);
        CollectAlignment(node, format, alignment, hasAlignment);
        // With the flag from key 1210, the first paragraph in its body loses its before spacing
        // and uncounts it; any other node gets a fixed 14.
        if (state.ᜂ && state.ᜀ.ᜂ.ᜃ != null)
        {
            if (paragraph != null && paragraph.PreviousSibling == null)
            {
                state.ᜀ.ᜂ.ᜃ = null;
                state.ᜁ--;
            }
            else
            {
                state.ᜀ.ᜂ.ᜃ = ValueConverter.ᜉ(14d);
            }
        }
        // The same rule for the after spacing and key 1230 applies to the last paragraph.
        if (state.ᜃ && state.ᜀ.ᜃ.ᜃ != null)
        {
            if (paragraph != null && paragraph.NextSibling == null)
            {
                state.ᜀ.ᜃ.ᜃ = null;
                state.ᜁ--;
            }
            else
            {
                state.ᜀ.ᜃ.ᜃ = ValueConverter.ᜉ(14d);
            }
        }
        // Cell spacing runs after the adjustments above. A before or after value they cleared in a
        // table cell is therefore refilled from the format.
        ApplyWidowControl(node, format);
        ApplyBorders(node, format);
        ApplyCellSpacing(node, format);
    }
    /// <summary>
    /// For a paragraph directly in a table cell, fills before, after and line spacing from the
    /// format wherever collection left them unset. It always adds one to the count, so such
    /// paragraphs always get an element.
    /// </summary>
    private void ApplyCellSpacing(ContentNode node, WelriTec.Formatting.ParagraphFormat format)
    {
        WelriTec.Documents.Paragraph paragraph = (object)node as WelriTec.Documents.Paragraph;
        if (paragraph == null || !((object)paragraph.OwnerTextBody is WelriTec.TableCell) || format == null)
        {
            return;
        }
        if (state.ᜀ.ᜂ.ᜃ == null)
        {
            state.ᜀ.ᜂ.ᜃ = ValueConverter.ᜉ((double)format.BeforeSpacing);
        }
        if (state.ᜀ.ᜃ.ᜃ == null)
        {
            state.ᜀ.ᜃ.ᜃ = ValueConverter.ᜉ((double)format.AfterSpacing);
        }
        if (state.ᜍ == null)
        {
            state.ᜎ = format.LineSpacingRule;
            state.ᜍ = ValueConverter.ᜀ(format.LineSpacing, format.LineSpacingRule);
        }
        state.ᜁ++;
    }
    /// <summary>
    /// A paragraph without a direct widow-control value (key 1470) takes IsWidowControl from its
    /// format, which can force an element in WriteElement.
    /// </summary>
    private void ApplyWidowControl(ContentNode node, WelriTec.Formatting.ParagraphFormat format)
    {
        WelriTec.Documents.Paragraph paragraph = (object)node as WelriTec.Documents.Paragraph;
        if (paragraph == null)
        {
            return;
        }
        if (!paragraph.Format.HasKey(1470))
        {
            state.ᜑ = format.IsWidowControl;
        }
    }
    /// <summary>
    /// Fills any side lacking either its border or its spacing from the format's borders. The count
    /// is not changed, so borders taken from the format alone never force an element.
    /// </summary>
    private void ApplyBorders(ContentNode node, WelriTec.Formatting.ParagraphFormat format)
    {
        if ((state.ᜀ.ᜂ.ᜇ == null || state.ᜀ.ᜂ.ᜂ == null) && format != null)
        {
            state.ᜀ.ᜂ.ᜇ = format.Borders.Top;
            state.ᜀ.ᜂ.ᜂ = ValueConverter.ᜉ((double)format.Borders.Top.Space);
        }
        if ((state.ᜀ.ᜃ.ᜇ == null || state.ᜀ.ᜃ.ᜂ == null) && format != null)
        {
            state.ᜀ.ᜃ.ᜇ = format.Borders.Bottom;
            state.ᜀ.ᜃ.ᜂ = ValueConverter.ᜉ((double)format.Borders.Bottom.Space);
        }
        if ((state.ᜀ.ᜄ.ᜇ == null || state.ᜀ.ᜄ.ᜂ == null) && format != null)
        {
            state.ᜀ.ᜄ.ᜇ = format.Borders.Left;
            state.ᜀ.ᜄ.ᜂ = ValueConverter.ᜉ((double)format.Borders.Left.Space);
        }
        if ((state.ᜀ.ᜅ.ᜇ == null || state.ᜀ.ᜅ.ᜂ == null) && format != null)
        {
            state.ᜀ.ᜅ.ᜇ = format.Borders.Right;
            state.ᜀ.ᜅ.ᜂ = ValueConverter.ᜉ((double)format.Borders.Right.Space);
        }
        state.ᜀ.ᜀ(false, false);
    }
    /// <summary>
    /// Called from the indent and spacing cases, and only has an effect for paragraphs inside a
    /// cell.
    /// </summary>
    private void MarkCellContent(ContentNode node)
    {
        WelriTec.Documents.Paragraph paragraph = (object)node as WelriTec.Documents.Paragraph;
        if (paragraph != null && paragraph.IsInCell)
        {
            writer.ᜋ(true);
        }
    }
    /// <summary>
    /// Reads section data for paragraphs that belong to a section. Page numbering and section-start
    /// keys only matter when the paragraph is the first in the section body.
    /// </summary>
    private void CollectSectionProperties(ContentNode node)
    {
        WelriTec.Documents.Paragraph paragraph = (object)node as WelriTec.Documents.Paragraph;
        if (paragraph == null)
        {
            return;
        }
        WelriTec.Section section = paragraph.ᝎ();
        if (section == null)
        {
            return;
        }
        SectionProperties sectionProperties = section.SectPr;
        object pageNumberStart = sectionProperties.ᜐ(2180);
        object sectionStart = sectionProperties.ᜐ(2110);
        if (section.Body.Paragraphs.Count > 0 && (object)paragraph == (object)section.Body.Paragraphs[0])
        {
            if (pageNumberStart != null || sectionStart != null)
            {
                state.jyn = BookmarkStart.b("", 18);
            }
            // The value from ᜬ() is recorded and counted only when the exporter is neither pending
            // nor suppressed.
            if (sectionProperties.ᜎ() && !pending && !suppressed)
            {
                state.jyu = sprẦ.ᜍ(sectionProperties.ᜬ());
                state.ᜁ++;
            }
        }
        // When state.jyn holds the literal set above and StringHelper.ᜋ(state.jyo) is false,
        // state.jyo gets the section's start number (key 2180) or a literal fallback, and is
        // counted.
        if (state.jyn == BookmarkStart.b("", 18) && !StringHelper.ᜋ(state.jyo))
        {
            object startValue = sectionProperties.ᜐ(2180);
            state.jyo = startValue != null ? sprẦ.ᜍ((int)startValue) : BookmarkStart.b("", 18);
            state.ᜁ++;
        }
    }
    /// <summary>
    /// Combines the horizontal alignment with the cell's text direction and vertical alignment into
    /// the value in state.ᜇ. It moves the count so an alignment counts only when it produced a
    /// value.
    /// </summary>
    private void CollectAlignment(ContentNode node, WelriTec.Formatting.ParagraphFormat format, WelriTec.Documents.HorizontalAlignment alignment, bool hasAlignment)
    {
        WelriTec.Fields.Shape.TextOrientation textOrientation = WelriTec.Fields.Shape.TextOrientation.Horizontal;
        WelriTec.Documents.VerticalAlignment verticalAlignment = WelriTec.Documents.VerticalAlignment.Top;
        WelriTec.Documents.Paragraph paragraph = (object)node as WelriTec.Documents.Paragraph;
        // Cell paragraphs take the text orientation (cell key 3050) and vertical alignment from
        // their cell; other nodes keep Horizontal and Top.
        if (paragraph != null && paragraph.IsInCell)
        {
            WelriTec.TableCell cell = (WelriTec.TableCell)(object)paragraph.OwnerTextBody;
            textOrientation = (WelriTec.Fields.Shape.TextOrientation)cell.CellFormat.boj(3050);
            verticalAlignment = cell.CellFormat.VerticalAlignment;
        }
        string text = AlignmentFormatter.ᜀ(hasAlignment, alignment, textOrientation, verticalAlignment);
        if (StringHelper.ᜋ(text))
        {
            state.ᜇ = text;
        }
        if (format != null && alignment == WelriTec.Documents.HorizontalAlignment.Distribute)
        {
            state.ᜈ = BookmarkStart.b("", 17);
        }
        // The tests read state.ᜇ, not text, so a value kept from the first collection pass also
        // counts. An explicit alignment that produced nothing loses its count, and an implicit one
        // that produced a value gains one.
        if (!StringHelper.ᜋ(state.ᜇ) && hasAlignment)
        {
            state.ᜁ--;
        }
        if (StringHelper.ᜋ(state.ᜇ) && !hasAlignment)
        {
            state.ᜁ++;
        }
    }
    /// <summary>
    /// When spr᜔.ᜀ accepts the node, a new CharacterFormat is passed to attributes.ᜀ and returned
    /// in place of attributes; otherwise the attributes are returned as given.
    /// </summary>
    private FormatBase PrepareAttributes(ContentNode node, FormatBase attributes, bool isDefault)
    {
        FormatBase attrCollection = attributes;
        if (spr᜔.ᜀ((object)node, isDefault))
        {
            attrCollection = new WelriTec.Formatting.CharacterFormat();
            attributes.ᜀ(attrCollection);
        }
        return attrCollection;
    }
    /// <summary>
    /// Read by WriteElement to force output and choose state.ᜅ, so it must be set before the call.
    /// </summary>
    internal bool IsSuppressed
    {
        get
        {
            return suppressed;
        }
        set
        {
            suppressed = value;
        }
    }
    /// <summary>
    /// Like IsSuppressed, but it always overrides state.ᜅ in WriteElement, whatever the section
    /// value is.
    /// </summary>
    internal bool IsPending
    {
        get
        {
            return pending;
        }
        set
        {
            pending = value;
        }
    }
}
