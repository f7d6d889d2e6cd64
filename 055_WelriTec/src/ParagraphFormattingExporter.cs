/*
 * Turns a paragraph format into XML elements in the urn:wordml namespace, all written through the
 * shared xmlWriter field. Indents go into one element and spacing into another, and tab stops go
 * into a Tabstops element that holds one Tab child per tab. Point lengths are multiplied by 20 to
 * give twips, and character-based indents are multiplied by 100. Each method opens and closes its
 * own element, so callers must invoke them while the writer is positioned inside the parent
 * paragraph element.
 */
using System;
using WelriTec;
using WelriTec.Formatting;

internal partial class ParagraphFormattingExporter : IDisposable
{
    /// <summary>
    /// Writes the paragraph indents to an indent element.
    /// </summary>
    /// <param name="paragraphFormat">The paragraph format.</param>
    private void WriteParagraphIndent(ParagraphFormat paragraphFormat)
    {
        // The element is skipped entirely unless at least one of the six keys tested below is set,
        // so a paragraph with no indent data produces no empty indent element.
        if (!paragraphFormat.HasValue(2) && !paragraphFormat.HasValue(3) && !paragraphFormat.HasValue(5)
            && !paragraphFormat.HasValue(85) && !paragraphFormat.HasValue(87) && !paragraphFormat.HasValue(86))
        {
            return;
        }

        this.xmlWriter.WriteStartElement("WfParaIndent", "urn:wordml");

        if (paragraphFormat.HasValue(85))
        {
            // Character indents are scaled by 100, so 1.5 characters becomes 150.
            this.xmlWriter.WriteAttributeString("l_ic", "urn:wordml", this.FormatWholeNumber(paragraphFormat.LeftIndentChars * 100f));
        }

        // For bidirectional paragraphs the left value comes from LeftIndentBi, and only when that
        // entry is present in Sprms; the regular LeftIndent is then ignored even if it is set.
        if (!paragraphFormat.IsBidi && paragraphFormat.HasValue(2))
        {
            // Points become twips, so a 36 pt left indent is written as 720.
            this.xmlWriter.WriteAttributeString("l_ib", "urn:wordml", this.FormatWholeNumber(paragraphFormat.LeftIndent * 20f));
        }
        else if (paragraphFormat.IsBidi && paragraphFormat.Sprms.ContainsKey(33886))
        {
            this.xmlWriter.WriteAttributeString("l_ib", "urn:wordml", this.FormatWholeNumber(paragraphFormat.LeftIndentBi * 20f));
        }

        if (paragraphFormat.HasValue(87))
        {
            this.xmlWriter.WriteAttributeString("l_ric", "urn:wordml", this.FormatWholeNumber(paragraphFormat.RightIndentChars * 100f));
        }

        if (!paragraphFormat.IsBidi && paragraphFormat.HasValue(3))
        {
            this.xmlWriter.WriteAttributeString("r_ib", "urn:wordml", this.FormatWholeNumber(paragraphFormat.RightIndent * 20f));
        }
        else if (paragraphFormat.IsBidi && paragraphFormat.Sprms.ContainsKey(33885))
        {
            this.xmlWriter.WriteAttributeString("r_ib", "urn:wordml", this.FormatWholeNumber(paragraphFormat.RightIndentBi * 20f));
        }

        // A negative first-line value means a hanging indent, so the sign is dropped and the
        // magnitude goes into the hanging attribute instead of the first-line one.
        if (paragraphFormat.HasValue(86))
        {
            if (paragraphFormat.FirstLineIndentChars < 0f)
            {
                this.xmlWriter.WriteAttributeString("h_ibcc", "urn:wordml", this.FormatWholeNumber(-1f * paragraphFormat.FirstLineIndentChars * 100f));
            }
            else
            {
                this.xmlWriter.WriteAttributeString("fl_iibcc", "urn:wordml", this.FormatWholeNumber(paragraphFormat.FirstLineIndentChars * 100f));
            }
        }

        if (paragraphFormat.HasValue(5))
        {
            if (paragraphFormat.FirstLineIndent < 0f)
            {
                // For example, a first-line indent of -18 pt is written as a hanging indent of
                // 360.
                this.xmlWriter.WriteAttributeString("h_ib", "urn:wordml", this.FormatWholeNumber(-1f * paragraphFormat.FirstLineIndent * 20f));
            }
            else
            {
                this.xmlWriter.WriteAttributeString("fl_ib", "urn:wordml", this.FormatWholeNumber(paragraphFormat.FirstLineIndent * 20f));
            }
        }

        this.xmlWriter.WriteEndElement();
    }

    /// <summary>
    /// Writes the paragraph spacing before, after and between lines to a spacing element.
    /// </summary>
    /// <param name="paragraphFormat">The paragraph format.</param>
    private void WriteParagraphSpacing(ParagraphFormat paragraphFormat)
    {
        // Unlike the indent element, this element is always written, even when none of the
        // attributes below apply.
        this.xmlWriter.WriteStartElement("WfSpaAfterBef", "urn:wordml");

        if (paragraphFormat.HasValue(8))
        {
            this.xmlWriter.WriteAttributeString("s_s_b", "urn:wordml", this.FormatWholeNumber(paragraphFormat.BeforeSpacing * 20f));
        }

        if (paragraphFormat.HasValue(54))
        {
            // Whenever the auto-spacing key is set, the attribute is written explicitly as on or
            // off, so both states are carried through.
            if (paragraphFormat.IsSpacingBeforeAuto)
            {
                this.xmlWriter.WriteAttributeString("b_aspk", "urn:wordml", "on");
            }
            else
            {
                this.xmlWriter.WriteAttributeString("b_aspk", "urn:wordml", "off");
            }
        }

        if (paragraphFormat.HasValue(9))
        {
            this.xmlWriter.WriteAttributeString("s_s_a", "urn:wordml", this.FormatWholeNumber(paragraphFormat.AfterSpacing * 20f));
        }

        if (paragraphFormat.HasValue(55))
        {
            if (paragraphFormat.IsSpacingAfterAuto)
            {
                this.xmlWriter.WriteAttributeString("a_aspk", "urn:wordml", "on");
            }
            else
            {
                this.xmlWriter.WriteAttributeString("a_aspk", "urn:wordml", "off");
            }
        }

        if (paragraphFormat.HasValue(52))
        {
            // The absolute value is used, so a line spacing of -12 and one of 12 both give 240.
            this.xmlWriter.WriteAttributeString("l_spe", "urn:wordml", this.FormatWholeNumber(Math.Abs(paragraphFormat.LineSpacing) * 20f));
            LineSpacingRule lineSpacingRule = paragraphFormat.LineSpacingRule;
            switch (lineSpacingRule)
            {
                case LineSpacingRule.AtLeast:
                    this.xmlWriter.WriteAttributeString("l_rule", "urn:wordml", "f_he_s");
                    break;
                case LineSpacingRule.Exactly:
                    this.xmlWriter.WriteAttributeString("l_rule", "urn:wordml", "b_he_s");
                    break;
                // Any rule other than AtLeast or Exactly falls through to the same value.
                default:
                    this.xmlWriter.WriteAttributeString("l_rule", "urn:wordml", "a_he_s");
                    break;
            }
        }

        this.xmlWriter.WriteEndElement();
    }

    /// <summary>
    /// Writes the paragraph tabs to a Tabstops element.
    /// </summary>
    /// <param name="paragraphFormat">The paragraph format.</param>
    private void WriteTabStops(ParagraphFormat paragraphFormat)
    {
        // With no tabs, no Tabstops element is written at all.
        if (paragraphFormat.Tabs.Count <= 0)
        {
            return;
        }

        this.xmlWriter.WriteStartElement("Tabstops", "urn:wordml");
        foreach (Tab pfTab in paragraphFormat.Tabs)
        {
            this.WriteTab(pfTab);
        }
        this.xmlWriter.WriteEndElement();
    }

    /// <summary>
    /// Writes the tab to a Tab element.
    /// </summary>
    /// <param name="tabFormat">The tab format.</param>
    private void WriteTab(Tab tabFormat)
    {
        int position;
        this.xmlWriter.WriteStartElement("Tab", "urn:wordml");

        // A tab is treated as a deletion only when its Position is zero and its DeletePosition is
        // nonzero. Every other combination, including both values being zero, is written as a
        // normal tab at Position.
        if (tabFormat.Position != 0f || tabFormat.DeletePosition == 0f)
        {
            // Math.Round uses round-half-to-even by default, so a midpoint is rounded toward the
            // even twip value; for example, 1.5 pt gives 30.
            position = (int)Math.Round(tabFormat.Position * 20f);
            this.xmlWriter.WriteAttributeString("dxpos_twips", "urn:wordml", position.ToString());
            this.xmlWriter.WriteAttributeString("w", "iclbtype", "urn:wordml", this.GetStringRepresentation(tabFormat.Justification));
        }
        else
        {
            // Unlike Position above, DeletePosition is rounded without being multiplied by 20.
            position = (int)Math.Round(tabFormat.DeletePosition);
            this.xmlWriter.WriteAttributeString("dxpos_twips", "urn:wordml", position.ToString());
            this.xmlWriter.WriteAttributeString("w", "wmode", "urn:wordml", "isDel");
        }

        // A leader attribute is added only for leaders other than NoLeader, and this applies to
        // deleted tabs as well as normal ones.
        if (tabFormat.TabLeader != TabLeader.NoLeader)
        {
            this.xmlWriter.WriteAttributeString("iclbpos", "urn:wordml", this.GetStringRepresentation(tabFormat.TabLeader));
        }

        this.xmlWriter.WriteEndElement();
    }
}
