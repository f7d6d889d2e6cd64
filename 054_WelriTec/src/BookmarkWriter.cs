/*
 * Turns the formatting attributes of a paragraph or style into a sequence of calls on the
 * ElementWriter returned by owner.jfc(). ApplyAttributesCore builds a fresh BookmarkState and
 * fills it through CollectAttributes. It runs a second pass over the FormatBase obtained from the
 * RevisionInfo in state.jzd when one was collected. The main values are written only when the
 * element is judged worth writing; WriteTabs and WriteListLevel then append tab stops and list
 * level. IsSectionStart and ForcePageBreakBefore must be set before the call, because both the
 * collecting and the writing read them, while state is replaced on every call.
 */
using System;
using WelriTec;
using WelriTec.Collections;
using WelriTec.Documents;
using WelriTec.Fields;
using WelriTec.Formatting;

/// <summary>
/// One instance serves one owner; the two flags persist across calls until the caller changes them,
/// whereas state lives for a single ApplyAttributesCore call.
/// </summary>
internal class BookmarkWriter {
    /// <summary>
    /// Source of the writer (jfc), the settings (ᜢ().Settings), the object whose SectPr and
    /// PreviousSibling are read (ᜌ()), and the flag calls jff, jfo and ᜋ.
    /// </summary>
    private readonly spr᜔ owner;
    private bool isSectionStart;
    private bool forcePageBreakBefore;
    /// <summary>
    /// Replaced at the start of every ApplyAttributesCore call, so values never leak from one
    /// element into the next.
    /// </summary>
    private BookmarkState state;

    internal BookmarkWriter(spr᜔ owner) {
        this.owner = owner;
        forcePageBreakBefore = false;
        isSectionStart = false;
    }

    /// <summary>
    /// Read in ApplyAttributesCore to force output and choose state.ᜅ, and in WriteSectionInfo to
    /// suppress state.jzb.
    /// </summary>
    internal bool IsSectionStart {
        get { return isSectionStart; }
        set { isSectionStart = value; }
    }

    /// <summary>
    /// Same effect as IsSectionStart on forcing output, but it sets state.ᜅ unconditionally
    /// whenever output is started.
    /// </summary>
    internal bool ForcePageBreakBefore {
        get { return forcePageBreakBefore; }
        set { forcePageBreakBefore = value; }
    }

    /// <summary>
    /// Writes only when the collected attributes or the flags call for output.
    /// </summary>
    internal void ApplyAttributes(DocumentElement element, FormatBase attributes) {
        ApplyAttributesCore(element, attributes, false);
    }

    /// <summary>
    /// With forceWrite true, output always starts, jyx and jyy are seeded before collecting, and
    /// the iyw setting may be written.
    /// </summary>
    internal void ApplyAttributesCore(DocumentElement element, FormatBase attributes, bool forceWrite) {
        // Key passed to BookmarkStart.b for every string in this method; each method uses its own
        // key.
        const int stringKey = 2;
        ElementWriter writer = owner.jfc();
        state = new BookmarkState();
        // The second pass writes into the same state, so its values replace first-pass ones for
        // the same fields and the counter state.ᜁ keeps accumulating. There is only one extra
        // pass, even if the second set carries key 10010 again.
        CollectAttributes(element, attributes, forceWrite);
        if (state.jzd != null) {
            CollectAttributes(element, (FormatBase)state.jzd.ᜀ(), forceWrite);
        }

        // isNormalStyle is true only when Settings.jae is set and the element is the Normal style.
        WelriTec.Documents.Style style = (object)element as WelriTec.Documents.Style;
        bool isNormalStyle = owner.ᜢ().Settings.jae && style != null && style.StyleIdentifier == StyleIdentifier.Normal;
        // state.ᜁ counts collected values that produce output. For example, a paragraph outside a
        // table cell whose only attribute is a tab collection nets 0 here and does not start
        // output, but WriteTabs still writes its tabs.
        bool started = state.ᜁ > 0 || ForcePageBreakBefore || IsSectionStart || state.ᜑ || isNormalStyle || forceWrite;

        if (started) {
            writer.ᜊ(BookmarkStart.b("", stringKey));
            writer.ᜃ(BookmarkStart.b("", stringKey), state.jyx);
            writer.ᜃ(BookmarkStart.b("", stringKey), state.ᜇ);
            writer.ᜃ(BookmarkStart.b("", stringKey), state.ᜈ);

            // The break code is read from key 2350 of SectPr only for paragraphs and counts only
            // when it is a positive int.
            object breakCode = (object)element is Paragraph ? owner.ᜌ().SectPr.ᜐ(2350) : null;
            bool hasBreakCode = breakCode != null && (int)breakCode > 0;
            // A forced page break, or a section start without a break code, overrides any
            // collected state.ᜅ. A section start with a break code fills state.ᜅ only when nothing
            // was collected, for example from key 1060.
            if (ForcePageBreakBefore || (IsSectionStart && !hasBreakCode)) {
                state.ᜅ = BookmarkStart.b("", stringKey);
            } else if (IsSectionStart && hasBreakCode && state.ᜅ == null) {
                state.ᜅ = BookmarkStart.b("", stringKey);
            }

            writer.ᜃ(BookmarkStart.b("", stringKey), state.ᜅ);
            writer.ᜃ(BookmarkStart.b("", stringKey), state.ᜆ);
            writer.ᜃ(BookmarkStart.b("", stringKey), state.ᜌ);
            if (state.ᜎ != LineSpacingRule.AtLeast) {
                writer.ᜃ(BookmarkStart.b("", stringKey), state.ᜍ);
            } else {
                writer.ᜃ(BookmarkStart.b("", stringKey), state.ᜍ);
            }
            state.ᜀ.ᜀ(writer);
            writer.ᜃ(BookmarkStart.b("", stringKey), state.ᜏ);
            writer.ᜃ(BookmarkStart.b("", stringKey), state.ᜐ);
            if (state.ᜑ || isNormalStyle) {
                writer.ᜃ(BookmarkStart.b("", stringKey), BookmarkStart.b("", stringKey));
                writer.ᜃ(BookmarkStart.b("", stringKey), BookmarkStart.b("", stringKey));
            } else {
                writer.ᜃ(BookmarkStart.b("", stringKey), BookmarkStart.b("", stringKey));
                writer.ᜃ(BookmarkStart.b("", stringKey), BookmarkStart.b("", stringKey));
            }
            // These values are passed in this fixed order even when CollectAttributes left them
            // null.
            writer.ᜃ(BookmarkStart.b("", stringKey), state.jyt);
            writer.ᜃ(BookmarkStart.b("", stringKey), state.jyu);
            writer.ᜃ(BookmarkStart.b("", stringKey), state.jyv);
            writer.ᜃ(BookmarkStart.b("", stringKey), state.jyw);
            writer.ᜃ(BookmarkStart.b("", stringKey), state.jyy);
            writer.ᜃ(BookmarkStart.b("", stringKey), state.jyz);
            writer.ᜃ(BookmarkStart.b("", stringKey), state.jza);

            // Only for forced writes with an iyw other than 0 and 1134. The value is divided by 20
            // first, so an iyw of 1440 passes 72 to FormatPointsAsInches.
            if (forceWrite && owner.ᜢ().Settings.iyw != 0f && owner.ᜢ().Settings.iyw != 1134f) {
                writer.ᜃ(BookmarkStart.b("", stringKey), DocumentFormatHelper.FormatPointsAsInches((double)(owner.ᜢ().Settings.iyw / 20f)));
            }

            // Writes the value from SectPr.ᜬ() only when SectPr.ᜎ() holds, and either jff()
            // returns 1 and ᜌ() has no previous sibling, or jfo() returns true.
            if ((owner.jff() == 1 && owner.ᜌ().PreviousSibling == null) || owner.jfo()) {
                if (owner.ᜌ().SectPr.ᜎ()) {
                    owner.ᜌ().SectPr.ᜬ();
                    writer.ᜀ(BookmarkStart.b("", stringKey), owner.ᜌ().SectPr.ᜬ());
                }
            }
        }

        // When no collected or chosen value is in state.ᜅ, a page break in the previous paragraph
        // still produces output, even if nothing else started it.
        if (state.ᜅ == null) {
            Paragraph paragraph = (object)element as Paragraph;
            Paragraph previous = paragraph != null ? (object)paragraph.PreviousSibling as Paragraph : null;
            if (previous != null) {
                // Only previous paragraphs with more than one child are scanned; a single-child
                // paragraph is skipped even if that child is a page break.
                DocumentObject child = previous.ChildObjects.Count > 1 ? previous.FirstChild : null;
                while (child != null) {
                    Break pageBreak = (object)child as Break;
                    if (pageBreak != null && pageBreak.BreakType == BreakType.PageBreak) {
                        // Without started output, each page break writes a self-contained ᜊ, ᜃ, ᜇ
                        // group. With output started, only the first break writes, because it sets
                        // state.ᜅ and the else-if then fails for later breaks.
                        if (!started) {
                            writer.ᜊ(BookmarkStart.b("", stringKey));
                            writer.ᜃ(BookmarkStart.b("", stringKey), BookmarkStart.b("", stringKey));
                            writer.ᜇ(BookmarkStart.b("", stringKey));
                        } else if (state.ᜅ == null) {
                            writer.ᜃ(BookmarkStart.b("", stringKey), BookmarkStart.b("", stringKey));
                            state.ᜅ = BookmarkStart.b("", stringKey);
                        }
                    }
                    // The scan ends when the cast yields null, which happens at the last sibling.
                    child = (object)child.NextSibling as DocumentObject;
                }
            }
        }

        // WriteTabs is the left operand, so it runs on every call; its result, or started, tells
        // WriteListLevel whether writer.ᜊ is already open.
        if (WriteListLevel(element, WriteTabs(element, started) || started)) {
            writer.ᜇ(BookmarkStart.b("", stringKey));
        }
    }

    /// <summary>
    /// Returns started unchanged when there is no list level (state.ᜊ) and no state.ᜋ; otherwise it
    /// writes and returns true so the caller closes the group.
    /// </summary>
    private bool WriteListLevel(DocumentElement element, bool started) {
        const int stringKey = 0;
        // Both fields come only from keys 1450 and 1500 in CollectAttributes.
        if (state.ᜊ == null && state.ᜋ == null) {
            return started;
        }
        if (!started) {
            owner.jfc().ᜊ(BookmarkStart.b("", stringKey));
        }

        // textLength stays null for styles and other non-paragraph elements.
        string textLength = null;
        Paragraph paragraph = (object)element as Paragraph;
        if (paragraph != null) {
            int length = 0;
            foreach (object child in paragraph.ChildObjects) {
                TextRange textRange = child as TextRange;
                if (textRange != null) {
                    length += textRange.Text.Length;
                }
            }
            // Sums the lengths of the TextRange children only, with a minimum of 1. Ranges "ab"
            // and "cde" give "5"; a paragraph without text gives "1".
            int count = length > 0 ? length : 1;
            textLength = count.ToString();
        }

        ElementWriter writer = owner.jfc();
        string format = BookmarkStart.b("", stringKey);
        object[] args = new object[6];
        args[0] = BookmarkStart.b("", stringKey);
        // Falls back to a fixed string when only state.ᜋ was collected.
        args[1] = state.ᜊ != null ? state.ᜊ : BookmarkStart.b("", stringKey);
        args[2] = BookmarkStart.b("", stringKey);
        args[3] = state.ᜋ;
        args[4] = BookmarkStart.b("", stringKey);
        args[5] = textLength;
        writer.ᜀ(format, args);
        return true;
    }

    /// <summary>
    /// Returns true only when at least one tab was written, after closing the tab group with
    /// writer.ᜇ.
    /// </summary>
    private bool WriteTabs(DocumentElement element, bool started) {
        const int stringKey = 14;
        Paragraph paragraph = (object)element as Paragraph;
        TabCollection tabs = state.ᜉ;
        if (tabs == null || tabs.Count == 0) {
            return false;
        }

        ElementWriter writer = owner.jfc();
        bool isFirst = true;
        TabCollection styleTabs = null;
        // Style tabs are merged in only when the paragraph's own Format.Tabs is null.
        if (paragraph != null && paragraph.ParaStyle != null && paragraph.Format.Tabs == null) {
            styleTabs = paragraph.ParaStyle.ParaPr.Tabs;
        }
        // A zero left indent is taken from the style, because every written tab position is offset
        // by state.ᜄ.
        if (paragraph != null && state.ᜄ == 0f && paragraph.ParaStyle != null) {
            state.ᜄ = paragraph.ParaStyle.ParaPr.LeftIndent;
        }

        // styleIndex walks the style tabs once across all own tabs; the merge interleaves
        // correctly only when both collections are in ascending position order.
        int styleIndex = 0;
        for (int i = 0; i < tabs.Count; i++) {
            Tab tab = tabs[i];
            // Positions are truncated to int before comparing. Own tabs at 720 and 1440 with style
            // tabs at 360, 1440 and 2160 write 360, 720, 1440 (own) and 2160.
            if (styleTabs != null) {
                while (styleIndex < styleTabs.Count) {
                    Tab styleTab = styleTabs[styleIndex];
                    int stylePosition = (int)styleTab.Position;
                    int position = (int)tab.Position;
                    // The first larger style tab waits for the next own tab or for the tail loop.
                    if (stylePosition > position) {
                        break;
                    }
                    // A style tab at the same position is skipped silently, so the paragraph's own
                    // tab replaces it.
                    if (stylePosition < position) {
                        isFirst = WriteTab(styleTab, isFirst, started);
                    }
                    styleIndex++;
                }
            }
            isFirst = WriteTab(tab, isFirst, started);
        }
        // Style tabs beyond the last own tab are written here.
        if (styleTabs != null) {
            while (styleIndex < styleTabs.Count) {
                isFirst = WriteTab(styleTabs[styleIndex++], isFirst, started);
            }
        }

        // Still true when every tab was skipped for an unsupported justification; nothing was
        // opened, so nothing is closed.
        if (isFirst) {
            return false;
        }
        writer.ᜇ(BookmarkStart.b("", stringKey));
        return true;
    }

    /// <summary>
    /// Returns false after writing so only the first written tab opens the group, and returns
    /// isFirst unchanged when the tab is skipped.
    /// </summary>
    private bool WriteTab(Tab tab, bool isFirst, bool started) {
        const int stringKey = 4;
        // A tab whose justification has no conversion is not written at all.
        if (ValueConverter2.ᜀ(tab.Justification) == null) {
            return isFirst;
        }

        ElementWriter writer = owner.jfc();
        if (isFirst) {
            if (!started) {
                writer.ᜊ(BookmarkStart.b("", stringKey));
            }
            writer.ᜊ(BookmarkStart.b("", stringKey));
        }

        string format = BookmarkStart.b("", stringKey);
        object[] args = new object[10];
        args[0] = BookmarkStart.b("", stringKey);
        args[1] = ValueConverter2.ᜀ(tab.Justification);
        args[2] = BookmarkStart.b("", stringKey);
        args[3] = ValueConverter2.ᜀ(tab.TabLeader);
        args[4] = BookmarkStart.b("", stringKey);
        args[5] = ValueConverter2.ᜁ(tab.TabLeader);
        args[6] = BookmarkStart.b("", stringKey);
        // The extra string is present only for decimal tabs.
        args[7] = tab.Justification == TabJustification.Decimal ? BookmarkStart.b("", stringKey) : null;
        args[8] = BookmarkStart.b("", stringKey);
        // The position is made relative to the left indent: a tab at 1440 with state.ᜄ of 720
        // passes 720.
        args[9] = DocumentFormatHelper.FormatTwipsAsPoints((object)(tab.Position - state.ᜄ));
        writer.ᜀ(format, args);
        return false;
    }

    /// <summary>
    /// Each key in the effective attributes sets one field of state; afterwards, helpers fill in
    /// section, alignment, widow-control, border and table-cell defaults.
    /// </summary>
    private void CollectAttributes(DocumentElement element, FormatBase attributes, bool forceWrite) {
        const int stringKey = 7;
        FormatBase effective = GetEffectiveAttributes(element, attributes, forceWrite);
        state.ᜀ.kos = false;
        ParagraphFormat format = null;
        Paragraph paragraph = (object)element as Paragraph;
        WelriTec.Documents.Style style = (object)element as WelriTec.Documents.Style;
        // format stays null for elements that are neither a paragraph nor a style, and the helpers
        // then skip their fallbacks.
        if (paragraph != null) {
            format = paragraph.Format;
        } else if (style != null) {
            format = style.ParaPr;
        }

        // Seeded before the loop so keys 1240 and 1090 can still overwrite them.
        if (forceWrite) {
            state.jyx = BookmarkStart.b("", stringKey);
            state.jyy = BookmarkStart.b("", stringKey);
        }

        HorizontalAlignment alignment = HorizontalAlignment.Left;
        bool hasAlignment = false;
        // dwl gives the key and dwm the value at index i.
        for (int i = 0; i < effective.Count; i++) {
            int key = effective.dwl(i);
            object value = effective.dwm(i);
            // Null values are skipped without being counted.
            if (value == null) {
                continue;
            }
            // Every non-null value is counted first; cases that produce no written value undo the
            // count, as the default case does for unknown keys.
            state.ᜁ++;
            switch (key) {
            // Only non-default sides are stored, each with its space converted; a fully default
            // Borders value is uncounted.
            case 20: {
                Borders borders = value as Borders;
                if (!borders.Left.IsDefault) {
                    state.ᜀ.ᜄ.ᜇ = borders.Left;
                    state.ᜀ.ᜄ.ᜂ = DocumentFormatHelper.FormatPointsAsInches((double)borders.Left.Space);
                }
                if (!borders.Right.IsDefault) {
                    state.ᜀ.ᜅ.ᜇ = borders.Right;
                    state.ᜀ.ᜅ.ᜂ = DocumentFormatHelper.FormatPointsAsInches((double)borders.Right.Space);
                }
                if (!borders.Top.IsDefault) {
                    state.ᜀ.ᜂ.ᜇ = borders.Top;
                    state.ᜀ.ᜂ.ᜂ = DocumentFormatHelper.FormatPointsAsInches((double)borders.Top.Space);
                }
                if (!borders.Bottom.IsDefault) {
                    state.ᜀ.ᜃ.ᜇ = borders.Bottom;
                    state.ᜀ.ᜃ.ᜂ = DocumentFormatHelper.FormatPointsAsInches((double)borders.Bottom.Space);
                }
                if (borders.IsDefault) {
                    state.ᜁ--;
                }
                break;
            }
            // The alignment is deferred to ApplyAlignment, which combines it with the cell's
            // orientation and vertical alignment.
            case 1020:
                hasAlignment = true;
                alignment = (HorizontalAlignment)value;
                break;
            case 1040:
                state.ᜐ = (bool)value ? BookmarkStart.b("", stringKey) : BookmarkStart.b("", stringKey);
                break;
            case 1050:
                state.ᜏ = (bool)value ? BookmarkStart.b("", stringKey) : BookmarkStart.b("", stringKey);
                break;
            case 1060:
                state.ᜅ = (bool)value ? BookmarkStart.b("", stringKey) : BookmarkStart.b("", stringKey);
                break;
            // A true value writes nothing and is uncounted; only false sets jyy.
            case 1090:
                if ((bool)value) {
                    state.ᜁ--;
                } else {
                    state.jyy = BookmarkStart.b("", stringKey);
                }
                break;
            case 1130:
                state.jyu = (bool)value ? BookmarkStart.b("", stringKey) : BookmarkStart.b("", stringKey);
                break;
            // Tabs are stored only when non-empty and never counted, because WriteTabs writes them
            // on its own.
            case 1140:
                if (((TabCollection)value).Count != 0) {
                    state.ᜉ = (TabCollection)value;
                }
                state.ᜁ--;
                break;
            // When the paragraph is a list whose ListFormat has its own value for the same key,
            // the paragraph's value is dropped. The same rule applies to key 1160.
            case 1150:
                if (paragraph != null && paragraph.IsList && paragraph.ListFormat.ᜐ(1150) != null) {
                    state.ᜁ--;
                } else {
                    state.ᜀ.ᜅ.ᜃ = DocumentFormatHelper.FormatPointsAsInches((double)(float)value);
                    MarkInCell(element);
                }
                break;
            case 1160:
                if (paragraph != null && paragraph.IsList && paragraph.ListFormat.ᜐ(1160) != null) {
                    state.ᜁ--;
                } else {
                    state.ᜀ.ᜄ.ᜃ = DocumentFormatHelper.FormatPointsAsInches((double)(float)value);
                    MarkInCell(element);
                }
                // The raw value is kept even when the indent itself was dropped, since WriteTab
                // offsets tab positions by it.
                state.ᜄ = (float)value;
                break;
            case 1170:
                state.ᜌ = DocumentFormatHelper.FormatPointsAsInches((double)(float)value);
                break;
            case 1200:
                state.ᜀ.ᜂ.ᜃ = DocumentFormatHelper.FormatPointsAsInches((double)(float)value);
                break;
            // Keys 1210 and 1230 only set flags, handled after the loop against the before- and
            // after-spacing values.
            case 1210:
                state.ᜂ = (bool)value;
                state.ᜁ--;
                break;
            // A paragraph's after-spacing is compared with the next paragraph's before-spacing,
            // and a before-spacing with auto spacing counts as 14.
            case 1220: {
                if (paragraph == null) {
                    state.ᜀ.ᜃ.ᜃ = DocumentFormatHelper.FormatPointsAsInches((double)(float)value);
                    break;
                }
                Paragraph next = (object)paragraph.NextSibling as Paragraph;
                if (next == null) {
                    state.ᜀ.ᜃ.ᜃ = DocumentFormatHelper.FormatPointsAsInches((double)(float)value);
                    MarkInCell(element);
                    break;
                }
                object nextBeforeSpacing = next.Format.ᜐ(1200);
                if (nextBeforeSpacing != null && next.Format.BeforeAutoSpacing) {
                    nextBeforeSpacing = 14f;
                }
                // The value is always stored; it is uncounted and MarkInCell skipped only when the
                // next before-spacing is larger. After 6 and next before 12 takes this branch;
                // next before 6, or none, takes the else branch.
                if (nextBeforeSpacing != null && !((float)nextBeforeSpacing <= (float)value)) {
                    state.ᜀ.ᜃ.ᜃ = DocumentFormatHelper.FormatPointsAsInches((double)(float)value);
                    state.ᜁ--;
                } else {
                    state.ᜀ.ᜃ.ᜃ = DocumentFormatHelper.FormatPointsAsInches((double)(float)value);
                    MarkInCell(element);
                }
                break;
            }
            case 1230:
                state.ᜃ = (bool)value;
                state.ᜁ--;
                break;
            case 1240:
                state.jyx = (bool)value ? BookmarkStart.b("", stringKey) : BookmarkStart.b("", stringKey);
                break;
            case 1260:
                state.jyw = (bool)value ? BookmarkStart.b("", stringKey) : BookmarkStart.b("", stringKey);
                break;
            case 1280:
                state.jzc = (byte)value;
                break;
            case 1410:
                if ((bool)value) {
                    state.jyz = BookmarkStart.b("", stringKey);
                } else {
                    state.ᜁ--;
                }
                break;
            // The list level is stored for WriteListLevel and uncounted because it is written
            // there.
            case 1450: {
                int listLevel = (int)value;
                state.ᜊ = listLevel.ToString();
                state.ᜁ--;
                break;
            }
            // A colour that formats to null is uncounted.
            case 1460:
                state.ᜆ = DocumentFormatHelper.FormatShadingColor((AttributeValue)value);
                if (state.ᜆ == null) {
                    state.ᜁ--;
                }
                break;
            case 1470:
                state.ᜑ = (bool)value;
                break;
            // The offset is kept only when the same attribute set has a list level, whatever order
            // the two keys come in.
            case 1500:
                if (effective.HasValue(1450)) {
                    state.ᜋ = DocumentFormatHelper.FormatTwipsAsPoints(value);
                }
                state.ᜁ--;
                break;
            case 1510:
                state.jza = ValueConverter2.ᜀ((WelriTec.Fields.Shape.BaselineAlignment)value);
                if (state.jza == null) {
                    state.ᜁ--;
                }
                break;
            case 1560:
                state.jyt = (bool)value ? BookmarkStart.b("", stringKey) : BookmarkStart.b("", stringKey);
                break;
            // The absolute value is used, so -12 becomes 12. With a rule under key 1655 it is
            // formatted by that rule, unless the paragraph's own format has key 1330.
            case 1650: {
                float lineSpacing = Math.Abs((float)value);
                if (effective.HasKey(1655)) {
                    LineSpacingRule rule = (LineSpacingRule)effective.ᜐ(1655);
                    state.ᜎ = rule;
                    bool hasOwnSpacing = paragraph != null && paragraph.Format.HasKey(1330);
                    if (!hasOwnSpacing && (paragraph != null || style != null)) {
                        state.ᜍ = DocumentFormatHelper.FormatLineSpacing(lineSpacing, rule);
                    }
                } else {
                    state.ᜍ = DocumentFormatHelper.FormatPointsAsInches((double)lineSpacing);
                }
                break;
            }
            // Stored for the second pass in ApplyAttributesCore and uncounted.
            case 10010:
                state.jzd = (RevisionInfo)value;
                state.ᜁ--;
                break;
            default:
                state.ᜁ--;
                break;
            }
        }

        // These run after the loop because they read what it collected, the alignment and
        // state.jyu.
        WriteSectionInfo(element);
        ApplyAlignment(element, format, alignment, hasAlignment);

        // With flag state.ᜂ and a before-spacing collected, the first paragraph drops the value
        // and uncounts it; any other element gets 14 instead.
        if (state.ᜂ && state.ᜀ.ᜂ.ᜃ != null) {
            if (paragraph != null && paragraph.PreviousSibling == null) {
                state.ᜀ.ᜂ.ᜃ = null;
                state.ᜁ--;
            } else {
                state.ᜀ.ᜂ.ᜃ = DocumentFormatHelper.FormatPointsAsInches(14d);
            }
        }
        // The same rule for after-spacing and state.ᜃ, where the last paragraph drops the value.
        if (state.ᜃ && state.ᜀ.ᜃ.ᜃ != null) {
            if (paragraph != null && paragraph.NextSibling == null) {
                state.ᜀ.ᜃ.ᜃ = null;
                state.ᜁ--;
            } else {
                state.ᜀ.ᜃ.ᜃ = DocumentFormatHelper.FormatPointsAsInches(14d);
            }
        }

        // Spacing defaults come last because they fill only the gaps the earlier steps left.
        ApplyWidowControl(element, format);
        ApplyBorders(element, format);
        ApplySpacingDefaults(element, format);
    }

    /// <summary>
    /// Applies only to paragraphs inside a TableCell with a format.
    /// </summary>
    private void ApplySpacingDefaults(DocumentElement element, ParagraphFormat format) {
        Paragraph paragraph = (object)element as Paragraph;
        if (paragraph == null) {
            return;
        }
        // The remaining steps fill before-spacing, after-spacing and line spacing from the format
        // when they were not collected.
        if (!((object)paragraph.OwnerTextBody is TableCell)) {
            return;
        }
        if (format == null) {
            return;
        }
        if (state.ᜀ.ᜂ.ᜃ == null) {
            state.ᜀ.ᜂ.ᜃ = DocumentFormatHelper.FormatPointsAsInches((double)format.BeforeSpacing);
        }
        if (state.ᜀ.ᜃ.ᜃ == null) {
            state.ᜀ.ᜃ.ᜃ = DocumentFormatHelper.FormatPointsAsInches((double)format.AfterSpacing);
        }
        if (state.ᜍ == null) {
            state.ᜎ = format.LineSpacingRule;
            state.ᜍ = DocumentFormatHelper.FormatLineSpacing(format.LineSpacing, format.LineSpacingRule);
        }
        // Counted on every pass, so any paragraph in a table cell always starts output.
        state.ᜁ++;
    }

    /// <summary>
    /// When the paragraph's own format lacks key 1470, state.ᜑ comes from format.IsWidowControl; it
    /// is not counted, but it still forces output.
    /// </summary>
    private void ApplyWidowControl(DocumentElement element, ParagraphFormat format) {
        Paragraph paragraph = (object)element as Paragraph;
        if (paragraph == null) {
            return;
        }
        if (!paragraph.Format.HasKey(1470)) {
            state.ᜑ = format.IsWidowControl;
        }
    }

    /// <summary>
    /// Each side that lacks a border or a space takes both from the format; this does nothing when
    /// format is null.
    /// </summary>
    private void ApplyBorders(DocumentElement element, ParagraphFormat format) {
        if ((state.ᜀ.ᜂ.ᜇ == null || state.ᜀ.ᜂ.ᜂ == null) && format != null) {
            state.ᜀ.ᜂ.ᜇ = format.Borders.Top;
            state.ᜀ.ᜂ.ᜂ = DocumentFormatHelper.FormatPointsAsInches((double)format.Borders.Top.Space);
        }
        if ((state.ᜀ.ᜃ.ᜇ == null || state.ᜀ.ᜃ.ᜂ == null) && format != null) {
            state.ᜀ.ᜃ.ᜇ = format.Borders.Bottom;
            state.ᜀ.ᜃ.ᜂ = DocumentFormatHelper.FormatPointsAsInches((double)format.Borders.Bottom.Space);
        }
        if ((state.ᜀ.ᜄ.ᜇ == null || state.ᜀ.ᜄ.ᜂ == null) && format != null) {
            state.ᜀ.ᜄ.ᜇ = format.Borders.Left;
            state.ᜀ.ᜄ.ᜂ = DocumentFormatHelper.FormatPointsAsInches((double)format.Borders.Left.Space);
        }
        if ((state.ᜀ.ᜅ.ᜇ == null || state.ᜀ.ᜅ.ᜂ == null) && format != null) {
            state.ᜀ.ᜅ.ᜇ = format.Borders.Right;
            state.ᜀ.ᜅ.ᜂ = DocumentFormatHelper.FormatPointsAsInches((double)format.Borders.Right.Space);
        }
        state.ᜀ.ᜀ(false, false);
    }

    /// <summary>
    /// Calls owner.ᜋ(true) only for paragraphs inside a cell.
    /// </summary>
    private void MarkInCell(DocumentElement element) {
        Paragraph paragraph = (object)element as Paragraph;
        if (paragraph != null && paragraph.IsInCell) {
            owner.ᜋ(true);
        }
    }

    /// <summary>
    /// Only paragraphs that ᝎ() places in a section are handled.
    /// </summary>
    private void WriteSectionInfo(DocumentElement element) {
        const int stringKey = 8;
        Paragraph paragraph = (object)element as Paragraph;
        if (paragraph == null) {
            return;
        }
        // The rest reads section values and fills state.jyu, state.jzb and state.jyv.
        Section section = paragraph.ᝎ();
        if (section == null) {
            return;
        }

        SectionFormat sectionFormat = section.SectPr;
        object pageStart = sectionFormat.ᜐ(2180);
        object pageNumberFormat = sectionFormat.ᜐ(2110);
        // These values are set only for the first paragraph of the section body.
        if (section.Body.Paragraphs.Count > 0 && (object)paragraph == (object)section.Body.Paragraphs[0]) {
            if (pageStart != null || pageNumberFormat != null) {
                state.jyu = BookmarkStart.b("", stringKey);
            }
            // The value from ᜬ() is suppressed when either flag is set, because
            // ApplyAttributesCore then writes it itself.
            if (sectionFormat.ᜎ() && !forcePageBreakBefore && !isSectionStart) {
                state.jzb = sprẬ.FormatIntegerDefault(sectionFormat.ᜬ());
                state.ᜁ++;
            }
        }

        // Filled once; on the second pass state.jyv is no longer empty. Without a page start under
        // key 2180, a fixed string is used.
        if (state.jyu == BookmarkStart.b("", stringKey) && !CommonHelper.IsNotNullOrEmpty(state.jyv)) {
            object startValue = sectionFormat.ᜐ(2180);
            state.jyv = startValue != null ? sprẬ.FormatIntegerDefault((int)startValue) : BookmarkStart.b("", stringKey);
            state.ᜁ++;
        }
    }

    /// <summary>
    /// Produces the alignment value and corrects the counter so it reflects whether a value will be
    /// written.
    /// </summary>
    private void ApplyAlignment(DocumentElement element, ParagraphFormat format, HorizontalAlignment alignment, bool hasAlignment) {
        const int stringKey = 13;
        WelriTec.Fields.Shape.TextOrientation orientation = WelriTec.Fields.Shape.TextOrientation.Horizontal;
        WelriTec.Documents.VerticalAlignment verticalAlignment = WelriTec.Documents.VerticalAlignment.Top;
        Paragraph paragraph = (object)element as Paragraph;
        // Inside a cell, OwnerTextBody is cast to TableCell to read its text orientation (key
        // 3050) and vertical alignment.
        if (paragraph != null && paragraph.IsInCell) {
            TableCell cell = (TableCell)(object)paragraph.OwnerTextBody;
            orientation = (WelriTec.Fields.Shape.TextOrientation)cell.CellFormat.bou(3050);
            verticalAlignment = cell.CellFormat.VerticalAlignment;
        }

        // Only a non-empty result is stored, so an earlier pass's value survives an empty one.
        string alignmentValue = ValueConverter2.ᜀ(hasAlignment, alignment, orientation, verticalAlignment);
        if (CommonHelper.IsNotNullOrEmpty(alignmentValue)) {
            state.ᜇ = alignmentValue;
        }
        if (format != null && alignment == HorizontalAlignment.Distribute) {
            state.ᜈ = BookmarkStart.b("", stringKey);
        }
        // The loop counted key 1020 even when it yields no value; an uncounted key that still
        // yields a value is added.
        if (!CommonHelper.IsNotNullOrEmpty(state.ᜇ) && hasAlignment) {
            state.ᜁ--;
        }
        if (CommonHelper.IsNotNullOrEmpty(state.ᜇ) && !hasAlignment) {
            state.ᜁ++;
        }
    }

    /// <summary>
    /// When spr᜔.ᜀ returns true, the result is a new CharacterFormat handed to attributes.ᜀ;
    /// otherwise the given attributes are used as they are.
    /// </summary>
    private FormatBase GetEffectiveAttributes(DocumentElement element, FormatBase attributes, bool forceWrite) {
        FormatBase result = attributes;
        if (spr᜔.ᜀ((object)element, forceWrite)) {
            result = new CharacterFormat();
            attributes.ᜀ(result);
        }
        return result;
    }
}
