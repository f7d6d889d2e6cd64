/*
 * Turns the formatting attributes of a paragraph or style into a sequence of calls on the output
 * object returned by the writer's ova(). The entry point ᜂ starts a fresh state object and reads
 * the attributes into it with ReadFormat. If that reading stored a collection in state.hmt, that
 * collection is read as well. Then, only when something was counted or a flag forces it, ᜂ emits
 * the stored values in a fixed order, followed by tab stops and the marker. The state object and
 * the nested and embedded flags are shared by all the methods. Reading must finish before any
 * emission, because emission only reads state.
 */
using System;

using WelriTec;
using WelriTec.Collections;
using WelriTec.Documents;
using WelriTec.Fields;
using WelriTec.Formatting;
using WelriTec.Interface;

internal class spr⃚
{
    /// <summary>
    /// Supplies the output object through ova(), plus the settings and section data that are
    /// consulted while reading and emitting.
    /// </summary>
    private readonly sprṤ writer;
    /// <summary>
    /// Read by ᜁ() and set by ᜀ(bool); the getter and setter names are crossed with those for
    /// embedded.
    /// </summary>
    private bool nested;
    /// <summary>
    /// Read by ᜀ() and set by ᜁ(bool); when true, ᜂ always sets state.ᜅ and ReadSectionFormat skips
    /// hms.
    /// </summary>
    private bool embedded;
    /// <summary>
    /// Replaced with a new instance on each ᜂ call, so nothing read for one element carries over to
    /// the next.
    /// </summary>
    private sprᵈ state;

    internal bool ᜁ()
    {
        return nested;
    }

    internal void ᜀ(bool value)
    {
        nested = value;
    }

    internal bool ᜀ()
    {
        return embedded;
    }

    internal void ᜁ(bool value)
    {
        embedded = value;
    }

    internal spr⃚(sprṤ writer)
    {
        this.writer = writer;
        embedded = false;
        nested = false;
    }

    /// <summary>
    /// Same as ᜂ with forceOutput false, so output happens only if the attributes produce
    /// something.
    /// </summary>
    internal void ᜀ(spr᪁ element, AttrCollection attributes)
    {
        ᜂ(element, attributes, false);
    }

    internal void ᜂ(spr᪁ element, AttrCollection attributes, bool forceOutput)
    {
        sprℤ output = this.writer.ova();
        this.state = new sprᵈ();
        // A first pass over the given attributes; key 10010 may store a second collection in
        // state.hmt, which is read here into the same state, so its values add to or overwrite the
        // first pass.
        this.ReadFormat(element, attributes, forceOutput);
        if (this.state.hmt != null)
        {
            this.ReadFormat(element, this.state.hmt.ᜀ() as AttrCollection, forceOutput);
        }
        // Requires the writer's ctr setting to be true and the element to be a Style whose
        // identifier is Normal.
        bool isNormalStyle = this.writer.ᜡ().Settings.ctr && element is Style && (element as Style).StyleIdentifier == StyleIdentifier.Normal;
        // state.ᜁ is the running count from ReadFormat; the flags and forceOutput let output start
        // even when that count is zero.
        bool hasContent = this.state.ᜁ > 0 || this.ᜀ() || this.ᜁ() || this.state.ᜑ || isNormalStyle || forceOutput;
        if (hasContent)
        {
            output.ᜊ(string.Empty);
            output.ᜃ(string.Empty, this.state.hmo);
            output.ᜃ(string.Empty, this.state.ᜇ);
            output.ᜃ(string.Empty, this.state.ᜈ);
            object sectionValue;
            // Only paragraphs look up key 2350 in the writer's ᜋ() section properties; the
            // sectionFlag is true when that value is a positive int.
            if (element is Paragraph)
            {
                sectionValue = this.writer.ᜋ().SectPr.ᜐ(2350);
            }
            else
            {
                sectionValue = null;
            }
            bool sectionFlag = false;
            if (sectionValue != null)
            {
                sectionFlag = (int)sectionValue > 0;
            }
            // Embedded elements, and nested elements whose section value is not positive, always
            // set ᜅ; other nested elements set it only when no attribute set it already.
            if (this.ᜀ() || (this.ᜁ() && !sectionFlag))
            {
                this.state.ᜅ = string.Empty;
            }
            else if (this.ᜁ() && this.state.ᜅ == null)
            {
                this.state.ᜅ = string.Empty;
            }
            output.ᜃ(string.Empty, this.state.ᜅ);
            output.ᜃ(string.Empty, this.state.ᜆ);
            output.ᜃ(string.Empty, this.state.ᜌ);
            if (this.state.ᜎ == 0)
            {
                output.ᜃ(string.Empty, this.state.ᜍ);
            }
            else
            {
                output.ᜃ(string.Empty, this.state.ᜍ);
            }
            // Hands the output to the grouped spacing and border values that ReadFormat stored
            // under state.ᜀ.
            this.state.ᜀ.ᜀ(output);
            output.ᜃ(string.Empty, this.state.ᜏ);
            output.ᜃ(string.Empty, this.state.ᜐ);
            // When key 1470 was true or the element is the Normal style, the seven hm values and
            // the csj setting are all replaced by two fixed calls.
            if (this.state.ᜑ || isNormalStyle)
            {
                output.ᜃ(string.Empty, string.Empty);
                output.ᜃ(string.Empty, string.Empty);
            }
            else
            {
                output.ᜃ(string.Empty, this.state.hmk);
                output.ᜃ(string.Empty, this.state.hml);
                output.ᜃ(string.Empty, this.state.hmm);
                output.ᜃ(string.Empty, this.state.hmn);
                output.ᜃ(string.Empty, this.state.hmp);
                output.ᜃ(string.Empty, this.state.hmq);
                output.ᜃ(string.Empty, this.state.hmr);
                // The csj setting is emitted only for forced output, and only when it is neither 0
                // nor 1134.
                if (forceOutput && this.writer.ᜡ().Settings.csj != 0f && this.writer.ᜡ().Settings.csj != 1134f)
                {
                    output.ᜃ(string.Empty, sprầ.ᜁ((object)this.writer.ᜡ().Settings.csj));
                }
                output.ᜃ(string.Empty, this.state.hms);
            }
        }
        // WriteTabs runs first, and its result or hasContent tells WriteMarker whether ᜊ was
        // already called; ᜇ then runs once if any of the three wrote. For example, with no content
        // and no tabs but a marker, WriteMarker calls ᜊ itself and returns true, so ᜇ still runs.
        if (this.WriteMarker(element, this.WriteTabs(element, hasContent) || hasContent))
        {
            output.ᜇ(string.Empty);
        }
    }

    /// <summary>
    /// Returns isOpen unchanged when neither ᜊ (key 1450) nor ᜋ (key 1500) was read; otherwise it
    /// writes one group and returns true.
    /// </summary>
    private bool WriteMarker(spr᪁ element, bool isOpen)
    {
        if (this.state.ᜊ == null && this.state.ᜋ == null)
        {
            return isOpen;
        }
        if (!isOpen)
        {
            this.writer.ova().ᜊ(string.Empty);
        }
        string length = null;
        // For a paragraph, the length is the total text length of its children, with a minimum of
        // 1. For example, runs "ab" and "cde" give "5", and a paragraph with no text gives "1".
        // For other elements the length stays null.
        if (element is Paragraph)
        {
            int textLength = 0;
            foreach (TextRange textRange in (element as Paragraph).ChildObjects)
            {
                textLength += textRange.Text.Length;
            }
            length = (textLength > 0 ? textLength : 1).ToString();
        }
        this.writer.ova().ᜀ(string.Empty, new object[]
        {
            string.Empty,
            this.state.ᜊ ?? string.Empty,
            string.Empty,
            this.state.ᜋ,
            string.Empty,
            length
        });
        return true;
    }

    /// <summary>
    /// Merges the element's own tab stops with those of the paragraph's style, in position order.
    /// Returns true only if at least one tab was written, after calling ᜇ to end the tab group.
    /// </summary>
    private bool WriteTabs(spr᪁ element, bool isOpen)
    {
        Paragraph paragraph = element as Paragraph;
        TabCollection tabs = this.state.ᜉ;
        // With no own tabs, the style's tabs are not written either.
        if (tabs == null || tabs.Count == 0)
        {
            return false;
        }
        sprℤ output = this.writer.ova();
        bool nothingWritten = true;
        TabCollection styleTabs = null;
        if (paragraph != null && paragraph.ParaStyle != null)
        {
            styleTabs = paragraph.ParaStyle.ParaPr.Tabs;
        }
        int styleIndex = 0;
        // Assumes both collections are in ascending position order. Before each own tab, style
        // tabs at smaller positions are written, a style tab at the same position is skipped, and
        // a larger one stops the scan. For example, own tabs 720 and 1440 with style tabs 360, 720
        // and 2160 write 360, 720 (own), 1440, then 2160.
        for (int index = 0; index < tabs.Count; index++)
        {
            Tab tab = tabs[index];
            if (styleTabs != null)
            {
                while (styleIndex < styleTabs.Count)
                {
                    Tab styleTab = styleTabs[styleIndex];
                    // Positions are truncated to int before comparing, so two tabs whose
                    // fractional positions differ but truncate to the same value count as equal.
                    int stylePosition = (int)styleTab.Position;
                    int position = (int)tab.Position;
                    if (stylePosition > position)
                    {
                        break;
                    }
                    if (stylePosition < position)
                    {
                        nothingWritten = this.WriteTab(styleTab, nothingWritten, isOpen);
                    }
                    styleIndex++;
                }
            }
            nothingWritten = this.WriteTab(tab, nothingWritten, isOpen);
        }
        // Style tabs beyond the last own tab are written after the loop.
        if (styleTabs != null)
        {
            while (styleIndex < styleTabs.Count)
            {
                nothingWritten = this.WriteTab(styleTabs[styleIndex++], nothingWritten, isOpen);
            }
        }
        if (nothingWritten)
        {
            return false;
        }
        output.ᜇ(string.Empty);
        return true;
    }

    /// <summary>
    /// isFirst means nothing has been written yet. The first written tab calls ᜊ once more when the
    /// caller's group is not yet open, then ᜊ for the tab group. The method returns false after
    /// writing, so later tabs skip these calls.
    /// </summary>
    private bool WriteTab(Tab tab, bool isFirst, bool isOpen)
    {
        // A tab whose justification maps to null is skipped, and isFirst is passed back unchanged
        // so the next tab still counts as first.
        if (sprᜣ.ᜀ(tab.Justification) == null)
        {
            return isFirst;
        }
        sprℤ output = this.writer.ova();
        if (isFirst)
        {
            if (!isOpen)
            {
                output.ᜊ(string.Empty);
            }
            output.ᜊ(string.Empty);
        }
        // Decimal tabs add a non-null item where others have null. The position is made relative
        // to state.ᜄ, the value read from key 1160; for example, 1440 with ᜄ at 360 gives 1080.
        output.ᜀ(string.Empty, new object[]
        {
            string.Empty,
            sprᜣ.ᜀ(tab.Justification),
            string.Empty,
            sprᜣ.ᜀ(tab.TabLeader),
            string.Empty,
            sprᜣ.ᜁ(tab.TabLeader),
            string.Empty,
            tab.Justification == TabJustification.Decimal ? string.Empty : null,
            string.Empty,
            sprầ.ᜁ((object)(tab.Position - this.state.ᜄ))
        });
        return false;
    }

    /// <summary>
    /// Fills state from one attribute collection. Every non-null value first increases state.ᜁ, and
    /// each case that stores nothing visible decreases it again. The result is that ᜁ counts only
    /// the values that will be emitted.
    /// </summary>
    private void ReadFormat(spr᪁ element, AttrCollection attributes, bool forceOutput)
    {
        AttrCollection source = this.PrepareAttributes(element, attributes, forceOutput);
        // Reset on every pass, because ᜂ may call this method twice on the same state.
        this.state.ᜀ.kkm = false;
        ParagraphFormat paragraphFormat = null;
        if (element is Paragraph)
        {
            paragraphFormat = (element as Paragraph).Format;
        }
        else if (element is Style)
        {
            paragraphFormat = (element as Style).ParaPr;
        }
        // Alignment is only recorded in the loop; it is turned into output afterwards by
        // ReadAlignment, which also needs the cell orientation.
        HorizontalAlignment alignment = HorizontalAlignment.Left;
        bool hasAlignment = false;
        for (int index = 0; index < source.Count; index++)
        {
            int key = source.kjj(index);
            object value = source.kjk(index);
            if (value == null)
            {
                continue;
            }
            this.state.ᜁ++;
            switch (key)
            {
                case 1020:
                    hasAlignment = true;
                    alignment = (HorizontalAlignment)value;
                    break;
                case 1040:
                    if ((bool)value)
                    {
                        this.state.ᜐ = string.Empty;
                    }
                    else
                    {
                        this.state.ᜁ--;
                    }
                    break;
                case 1050:
                    if ((bool)value)
                    {
                        this.state.ᜏ = string.Empty;
                    }
                    else
                    {
                        this.state.ᜁ--;
                    }
                    break;
                case 1060:
                    this.state.ᜅ = (bool)value ? string.Empty : string.Empty;
                    break;
                case 1090:
                    if ((bool)value)
                    {
                        this.state.ᜁ--;
                    }
                    else
                    {
                        this.state.hmp = string.Empty;
                    }
                    break;
                case 1130:
                    if ((bool)value)
                    {
                        this.state.ᜁ--;
                    }
                    else
                    {
                        this.state.hml = string.Empty;
                    }
                    break;
                case 1140:
                    {
                        TabCollection tabs = (TabCollection)value;
                        if (tabs.Count != 0)
                        {
                            this.state.ᜉ = tabs;
                        }
                        this.state.ᜁ--;
                        break;
                    }
                case 1150:
                    // A list paragraph whose list format carries the same key leaves that value to
                    // the list, so it is not counted. The same rule applies to key 1160.
                    if (element is Paragraph && (element as Paragraph).IsList && (element as Paragraph).ListFormat.ᜐ(1150) != null)
                    {
                        this.state.ᜁ--;
                    }
                    else
                    {
                        this.state.ᜀ.ᜅ.ᜃ = sprầ.ᜁ((object)(int)value);
                        this.MarkCellParagraph(element);
                    }
                    break;
                case 1160:
                    if (element is Paragraph && (element as Paragraph).IsList && (element as Paragraph).ListFormat.ᜐ(1160) != null)
                    {
                        this.state.ᜁ--;
                    }
                    else
                    {
                        this.state.ᜀ.ᜄ.ᜃ = sprầ.ᜁ((object)(float)value);
                        this.MarkCellParagraph(element);
                    }
                    // Stored for every element, even when the value is left to the list, because
                    // WriteTab measures tab positions from it.
                    this.state.ᜄ = (int)(float)value;
                    break;
                case 1170:
                    // A negative value on a list paragraph is dropped. On a non-list paragraph it
                    // is read as int. Every other case reads it as float.
                    if (element is Paragraph && (int)value < 0)
                    {
                        if ((element as Paragraph).IsList)
                        {
                            this.state.ᜁ--;
                        }
                        else
                        {
                            this.state.ᜌ = sprầ.ᜁ((object)(int)value);
                        }
                    }
                    else
                    {
                        this.state.ᜌ = sprầ.ᜁ((object)(float)value);
                    }
                    break;
                case 1200:
                    this.state.ᜀ.ᜂ.ᜃ = sprầ.ᜁ((object)(float)value);
                    break;
                case 1210:
                    this.state.ᜂ = (bool)value;
                    this.state.ᜁ--;
                    break;
                case 1220:
                    if (!(element is Paragraph))
                    {
                        this.state.ᜀ.ᜃ.ᜃ = sprầ.ᜁ((object)(float)value);
                    }
                    else
                    {
                        // The value is dropped when the next paragraph's key 1200 value is at
                        // least as large. An auto value on the next paragraph is taken as 280. For
                        // example, 200 against a next value of 240 is dropped, while 300 against
                        // 240 is kept.
                        Paragraph paragraph = element as Paragraph;
                        object nextSpacing = null;
                        if (paragraph.NextSibling is Paragraph)
                        {
                            Paragraph next = paragraph.NextSibling as Paragraph;
                            nextSpacing = next.Format.ᜐ(1200);
                            if (nextSpacing != null && next.Format.IsSpacingBeforeAuto)
                            {
                                nextSpacing = 280;
                            }
                        }
                        if (nextSpacing != null && (int)nextSpacing >= (int)value)
                        {
                            this.state.ᜁ--;
                        }
                        else
                        {
                            this.state.ᜀ.ᜃ.ᜃ = sprầ.ᜁ((object)(int)value);
                            this.MarkCellParagraph(element);
                        }
                    }
                    break;
                case 1230:
                    this.state.ᜃ = (bool)value;
                    this.state.ᜁ--;
                    break;
                case 1240:
                    this.state.hmo = (bool)value ? string.Empty : string.Empty;
                    break;
                case 1260:
                    if ((bool)value)
                    {
                        this.state.hmn = string.Empty;
                    }
                    else
                    {
                        this.state.ᜁ--;
                    }
                    break;
                case 1350:
                    this.state.ᜀ.ᜂ.ᜆ = (Border)value;
                    this.state.ᜁ--;
                    break;
                case 1360:
                    this.state.ᜀ.ᜄ.ᜆ = (Border)value;
                    this.state.ᜁ--;
                    break;
                case 1370:
                    this.state.ᜀ.ᜃ.ᜆ = (Border)value;
                    this.state.ᜁ--;
                    break;
                case 1380:
                    this.state.ᜀ.ᜅ.ᜆ = (Border)value;
                    this.state.ᜁ--;
                    break;
                case 1410:
                    if ((bool)value)
                    {
                        this.state.hmq = string.Empty;
                    }
                    else
                    {
                        this.state.ᜁ--;
                    }
                    break;
                case 1450:
                    this.state.ᜊ = ((int)value).ToString();
                    this.state.ᜁ--;
                    break;
                case 1460:
                    this.state.ᜆ = sprầ.ᜀ((sprᷢ)value);
                    if (this.state.ᜆ == null)
                    {
                        this.state.ᜁ--;
                    }
                    break;
                case 1470:
                    if ((bool)value)
                    {
                        this.state.ᜑ = true;
                    }
                    else
                    {
                        this.state.ᜁ--;
                    }
                    break;
                // Used only when the same collection also has key 1450. It is never counted,
                // because WriteMarker emits it separately.
                case 1500:
                    if (source.HasValue(1450))
                    {
                        this.state.ᜋ = sprầ.ᜁ(value);
                    }
                    this.state.ᜁ--;
                    break;
                case 1510:
                    this.state.hmr = sprᜣ.ᜀ((WelriTec.Fields.Shape.BaselineAlignment)value);
                    if (this.state.hmr == null)
                    {
                        this.state.ᜁ--;
                    }
                    break;
                case 1560:
                    this.state.hmk = (bool)value ? string.Empty : string.Empty;
                    break;
                // Assumes that the entry right after this one holds the LineSpacingRule.
                // Paragraphs that have key 1330 in their own format drop the value.
                case 1650:
                    {
                        float lineSpacing = (float)value;
                        object lineSpacingRule = source.kjk(index + 1);
                        this.state.ᜎ = (LineSpacingRule)lineSpacingRule;
                        bool hasExactKey = element is Paragraph && (element as Paragraph).Format.HasKey(1330);
                        if (!hasExactKey && (element is Paragraph || element is Style))
                        {
                            this.state.ᜍ = sprầ.ᜀ(lineSpacing, (LineSpacingRule)lineSpacingRule);
                        }
                        else
                        {
                            this.state.ᜁ--;
                        }
                        break;
                    }
                // Stores the second collection that ᜂ reads after this pass.
                case 10010:
                    this.state.hmt = (sprḡ)value;
                    this.state.ᜁ--;
                    break;
                default:
                    this.state.ᜁ--;
                    break;
            }
        }
        this.ReadSectionFormat(element);
        this.ReadAlignment(element, paragraphFormat, alignment, hasAlignment);
        // With the key 1210 flag set, a paragraph with no previous sibling loses its ᜂ spacing and
        // its count. Every other element gets 280 instead of the read value. The block below does
        // the same for key 1230 and paragraphs with no next sibling.
        if (this.state.ᜂ && this.state.ᜀ.ᜂ.ᜃ != null)
        {
            if (element is Paragraph && (element as Paragraph).PreviousSibling == null)
            {
                this.state.ᜀ.ᜂ.ᜃ = null;
                this.state.ᜁ--;
            }
            else
            {
                this.state.ᜀ.ᜂ.ᜃ = sprầ.ᜁ((object)280);
            }
        }
        if (this.state.ᜃ && this.state.ᜀ.ᜃ.ᜃ != null)
        {
            if (element is Paragraph && (element as Paragraph).NextSibling == null)
            {
                this.state.ᜀ.ᜃ.ᜃ = null;
                this.state.ᜁ--;
            }
            else
            {
                this.state.ᜀ.ᜃ.ᜃ = sprầ.ᜁ((object)280);
            }
        }
        // The grouped values count as one more item when state.ᜀ.ᜀ(true, false) reports true.
        if (this.state.ᜀ.ᜀ(true, false))
        {
            this.state.ᜁ++;
        }
    }

    /// <summary>
    /// Called when a spacing or indent value is stored. For paragraphs inside a table cell it calls
    /// ᜋ(true) on the writer.
    /// </summary>
    private void MarkCellParagraph(spr᪁ element)
    {
        if (element is Paragraph && (element as Paragraph).IsInCell)
        {
            this.writer.ᜋ(true);
        }
    }

    /// <summary>
    /// Only paragraphs are handled. Section keys 2180 and 2110 are read from the paragraph's
    /// section, but the first block acts only on the first paragraph of the section body.
    /// </summary>
    private void ReadSectionFormat(spr᪁ element)
    {
        Paragraph paragraph = element as Paragraph;
        if (paragraph == null)
        {
            return;
        }
        Section section = paragraph.ᝊ();
        sprᝰ sectionFormat = section.SectPr;
        object firstValue = sectionFormat.ᜐ(2180);
        object secondValue = sectionFormat.ᜐ(2110);
        if (paragraph == section.Body.Paragraphs[0])
        {
            if (firstValue != null || secondValue != null)
            {
                this.state.hml = string.Empty;
            }
            // hms is set from the section only when sectionFormat.ᜎ() is true and the element is
            // neither embedded nor nested.
            if (sectionFormat.ᜎ() && !this.embedded && !this.nested)
            {
                this.state.hms = yd.ᜍ(sectionFormat.ᜬ());
                this.state.ᜁ++;
            }
        }
        // This also applies when hml was set by key 1130 being false, not only by the section
        // check above. hmm is then taken from key 2180 through yd.ᜍ, or empty when that key is
        // absent, and counted.
        if (this.state.hml == string.Empty && !fa.ᜋ(this.state.hmm))
        {
            object value = sectionFormat.ᜐ(2180);
            this.state.hmm = value != null ? yd.ᜍ((int)value) : string.Empty;
            this.state.ᜁ++;
        }
    }

    /// <summary>
    /// Table cell paragraphs pass the cell's orientation (cell format key 3050) and its vertical
    /// alignment. Other elements use Horizontal and Top.
    /// </summary>
    private void ReadAlignment(spr᪁ element, ParagraphFormat paragraphFormat, HorizontalAlignment alignment, bool hasAlignment)
    {
        WelriTec.Fields.Shape.TextOrientation orientation = WelriTec.Fields.Shape.TextOrientation.Horizontal;
        VerticalAlignment verticalAlignment = VerticalAlignment.Top;
        if (element is Paragraph)
        {
            Paragraph paragraph = element as Paragraph;
            if (paragraph.IsInCell)
            {
                TableCell cell = (TableCell)paragraph.OwnerTextBody;
                orientation = (WelriTec.Fields.Shape.TextOrientation)cell.CellFormat.czu(3050);
                verticalAlignment = cell.CellFormat.VerticalAlignment;
            }
        }
        string alignmentStyle = sprᜣ.ᜀ(hasAlignment, alignment, orientation, verticalAlignment);
        if (fa.ᜋ(alignmentStyle))
        {
            this.state.ᜇ = alignmentStyle;
        }
        if (paragraphFormat != null && alignment == HorizontalAlignment.Distribute)
        {
            this.state.ᜈ = string.Empty;
        }
        // The alignment key was counted in the loop, so the count is corrected here in either
        // direction, depending on the fa.ᜋ result for ᜇ and on whether the key was present.
        if (fa.ᜋ(this.state.ᜇ) && hasAlignment)
        {
            this.state.ᜁ--;
        }
        if (!fa.ᜋ(this.state.ᜇ) && !hasAlignment)
        {
            this.state.ᜁ++;
        }
        this.ReadMathAlignment(element);
    }

    /// <summary>
    /// Only paragraphs reach the lookup. The justification of the first OfficeMath child (key
    /// 15010) sets ᜇ, which adds one to the count.
    /// </summary>
    private void ReadMathAlignment(spr᪁ element)
    {
        if (fa.ᜋ(this.state.ᜇ) || !(element is Paragraph))
        {
            return;
        }
        DocumentObject math = (element as Paragraph).GetChildElements(DocumentObjectType.OfficeMath, false)[0];
        if (math == null)
        {
            return;
        }
        object justification = ((sprᰁ)math).ᜄ().ᜐ(15010);
        this.state.ᜇ = string.Empty;
        if (justification != null)
        {
            WelriTec.Fields.Caculation.MathJustification mathJustification = (WelriTec.Fields.Caculation.MathJustification)justification;
            if (mathJustification == WelriTec.Fields.Caculation.MathJustification.Left)
            {
                this.state.ᜇ = string.Empty;
            }
            else if (mathJustification == WelriTec.Fields.Caculation.MathJustification.Right)
            {
                this.state.ᜇ = string.Empty;
            }
        }
        this.state.ᜁ++;
    }

    /// <summary>
    /// When the static sprṤ.ᜀ check on the element and forceOutput is true, a new CharacterFormat
    /// is passed to attributes.ᜀ and then read in place of the given collection.
    /// </summary>
    private AttrCollection PrepareAttributes(spr᪁ element, AttrCollection attributes, bool forceOutput)
    {
        AttrCollection result = attributes;
        if (sprṤ.ᜀ((object)element, forceOutput))
        {
            result = new CharacterFormat();
            attributes.ᜀ(result);
        }
        return result;
    }
}
