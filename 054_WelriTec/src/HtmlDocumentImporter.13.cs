/*
 * Turns HTML element attributes and the resolved style state into formatting on document text
 * runs, and converts CSS-like length strings into point values. ImportElement may open a new
 * context, then writes recognised attributes into the state returned by ResolveState.
 * ApplyRunProperties later resolves that state and copies each property it holds onto a text
 * range's character format. ConvertLengthValue turns unit-suffixed strings into point strings and
 * resolves percentages against a width taken from the current cell, style state, table or section.
 * ParseDateTime reads the revision attributes as either a tick count or date text.
 */
using System;
using System.Globalization;
using System.Xml;
using System.Drawing;
using WelriTec;
using WelriTec.Documents;
using WelriTec.Interface;

internal partial class HtmlDocumentImporter : ContentWriterBase, IDisposable
{
    private void ApplyRunProperties(ITextRange textRange)
    {
        CellStyleBuilder state;
        Color color;
        char[] c_FontName;
        char[] c_FontnameFareast;
        char[] c_nameBi;
        char[] c_locale;

        // The hyperlink style goes on first, so properties from the resolved state set below
        // override it. The state is reset for every run except the first run of a paragraph inside
        // a table cell.
        ApplyHyperlinkStyle(textRange);
        if (!IsFirstRun || !currentParagraph.IsInCell)
            this.ResetState(textRange);
        state = ResolveState();
        // When the state is both suppressed and locked, the run keeps only the hyperlink styling.
        if (state.IsFormatSuppressed() && state.IsFormatLocked())
            return;

        // Each property is copied only when the state holds its key, so properties the state
        // doesn't hold stay as they are. Bold is also skipped when the paragraph style's character
        // format already holds key 60.
        if ((ParagraphStyle == null || !ParagraphStyle.CharacterFormat.HasKey(60)) && state.HasKey(2))
            textRange.CharacterFormat.Bold = state.GetBold();
        if (state.HasKey(27))
            textRange.CharacterFormat.Bidi = state.GetBidi();
        if (state.HasKey(4))
            textRange.CharacterFormat.Italic = state.GetItalic();
        if (state.HasKey(3) && state.HasUnderline())
            textRange.CharacterFormat.UnderlineStyle = UnderlineStyle.Single;
        if (state.HasKey(5) && state.HasStrikeout())
            textRange.CharacterFormat.IsStrikeout = true;
        if (state.HasKey(6) && state.GetTextColor() != Color.Empty)
            textRange.CharacterFormat.SetTextColor(state.GetTextColor());
        if (state.HasKey(1) && state.GetFontName().Length > 0)
        {
            c_FontName = new char[] { '\'' };
            // Quoted CSS family names lose their single quotes, so "'Arial'" becomes "Arial". An
            // empty name is never assigned.
            textRange.CharacterFormat.FontName = state.GetFontName().Trim(c_FontName);
        }
        // Key 42 gates both the far-east and the bidi font names; each is set only when its own
        // string is non-empty.
        if (state.HasKey(42) && !string.IsNullOrEmpty(state.GetFontNameFarEast()))
        {
            c_FontnameFareast = new char[] { '\'' };
            textRange.CharacterFormat.FontNameFarEast = state.GetFontNameFarEast().Trim(c_FontnameFareast);
        }
        if (state.HasKey(42) && !string.IsNullOrEmpty(state.GetFontNameBidi()))
        {
            c_nameBi = new char[] { '\'' };
            textRange.CharacterFormat.FontNameBidi = state.GetFontNameBidi().Trim(c_nameBi);
        }
        if (state.HasKey(44) && !string.IsNullOrEmpty(state.GetLocaleAscii()))
        {
            c_locale = new char[] { '\'' };
            // The locale text is parsed into a numeric id and narrowed to short for the character
            // format.
            textRange.CharacterFormat.LocaleIdASCII = (short)AlignmentFormatter.ParseLocaleId(state.GetLocaleAscii().Trim(c_locale));
        }
        if (state.HasKey(45) && !string.IsNullOrEmpty(state.GetLocaleFarEast()))
        {
            c_locale = new char[] { '\'' };
            textRange.CharacterFormat.LocaleIdFarEast = (short)AlignmentFormatter.ParseLocaleId(state.GetLocaleFarEast().Trim(c_locale));
        }
        if (state.HasKey(46) && !string.IsNullOrEmpty(state.GetLocaleBidi()))
        {
            c_locale = new char[] { '\'' };
            textRange.CharacterFormat.LocaleIdBi = (short)AlignmentFormatter.ParseLocaleId(state.GetLocaleBidi().Trim(c_locale));
        }
        if (state.HasKey(0))
        {
            textRange.CharacterFormat.FontSize = state.GetFontSize();
            // For a bidi run the same size is copied to the bidi font size, unless the format
            // already holds key 350, in which case that explicit value is kept.
            if (textRange.CharacterFormat.Bidi && !textRange.CharacterFormat.HasKey(350))
                textRange.CharacterFormat.FontSizeBidi = state.GetFontSize();
        }
        if (state.HasKey(7) && state.GetBackgroundColor() != Color.Empty)
        {
            color = state.GetBackgroundColor();
            // A colour with zero alpha is fully transparent, so it is left out and any existing
            // background stays.
            if (color.A != 0)
                textRange.CharacterFormat.TextBackgroundColor = state.GetBackgroundColor();
        }
        if (state.HasKey(47))
            textRange.CharacterFormat.CharacterSpacing = state.GetCharacterSpacing();
        // Unlike the other properties, sub/superscript has no key check and is applied whenever
        // its value is not None.
        if (state.GetSubSuperScript() != SubSuperScript.None)
            textRange.CharacterFormat.SubSuperScript = state.GetSubSuperScript();
        if (state.HasKey(28))
            textRange.CharacterFormat.AllCaps = state.GetAllCaps();
        if (state.HasKey(37))
            textRange.CharacterFormat.Hidden = state.GetHidden();

        // Insertion takes precedence: a state flagged for both insertion and deletion is recorded
        // only as an insertion. Date and author are attached only when present.
        if (state.IsInsertRevision())
        {
            textRange.CharacterFormat.IsInsertRevision = true;
            textRange.CharacterFormat.InsertRevision = new RevisionInfo(RevisionType.Insertion);
            if (state.HasKey(38))
                textRange.CharacterFormat.InsertRevision.SetDateTime(state.GetRevisionDate());
            if (state.HasKey(39))
                textRange.CharacterFormat.InsertRevision.SetAuthor(state.GetRevisionAuthor());
        }
        else if (state.IsDeleteRevision())
        {
            textRange.CharacterFormat.IsDeleteRevision = true;
            textRange.CharacterFormat.DeleteRevision = new RevisionInfo(RevisionType.Deletion);
            if (state.HasKey(38))
                textRange.CharacterFormat.DeleteRevision.SetDateTime(state.GetRevisionDate());
            if (state.HasKey(39))
                textRange.CharacterFormat.DeleteRevision.SetAuthor(state.GetRevisionAuthor());
        }
    }

    private void ResetState(ITextRange textRange)
    {
    }

    private CellStyleBuilder ImportElement(XmlNode node)
    {
        // ReadFlag's result decides whether a new context is entered. When it is false, a fresh
        // context is entered before any attribute is written.
        bool isXhtml = ReadFlag(node);
        if (!isXhtml)
        {
            EnterContext();
            // Only the body element gets its font size set to 6 on entry.
            if (node.Name.ToLower() == "body")
                ResolveState().SetFontSize(6);
        }
        // The node must be an element: XmlNode.Attributes is null for other node types, and the
        // loop would throw.
        foreach (XmlAttribute item in node.Attributes)
        {
            switch (item.LocalName.ToLower())
            {
                case "color":
                    ResolveState().SetValue(ConvertAttributeValue(item.Value));
                    break;
                case "border":
                    // Only the exact values "0" and "" change the enabled flag; any other border
                    // value leaves it unchanged.
                    if (item.Value.ToLower() == "0")
                        ResolveState().SetEnabled(true);
                    else if (item.Value.ToLower() == "")
                        ResolveState().SetEnabled(false);
                    break;
                case "by":
                    // Author and date from these attributes are stored only when the document has
                    // HTMLTrackChanges enabled, while "sent" always sets the date.
                    if (bodyRegions.Document.HTMLTrackChanges)
                        ResolveState().SetRevisionAuthor(item.Value);
                    break;
                case "ins":
                    if (bodyRegions.Document.HTMLTrackChanges)
                        ResolveState().SetRevisionDate(ParseDateTime(item.Value));
                    break;
                case "sent":
                    ResolveState().SetRevisionDate(ParseDateTime(item.Value));
                    break;
                default:
                    break;
            }
        }
        return ResolveState();
    }

    private DateTime ParseDateTime(string value)
    {
        long value1;
        DateTime result;
        // Text that is not an integer is marked with long.MinValue, which sends it to the
        // date-text path below.
        if (!long.TryParse(value, out value1))
            value1 = long.MinValue;
        if (value1 == long.MinValue)
        {
            // Date text is parsed with the current culture and adjusted to UTC. If it can't be
            // parsed, the current local time is used.
            if (DateTime.TryParse(value, DateTimeFormatInfo.CurrentInfo, DateTimeStyles.AdjustToUniversal, out result))
                return result;
            else
                return DateTime.Now;
        }
        else if (value.Length == 18)
            return new DateTime(value1);
        else
            return DateTime.Now;
    }

    internal string ConvertLength(string sourcevalue)
    {
        bool isrelative = true;
        // This is a vertical (non-x-axis) conversion; the relative flag it produces is not
        // returned.
        return this.ConvertLengthValue(sourcevalue, false, ref isrelative);
    }

    internal string ConvertLengthValue(string source, bool isXaxis, ref bool isrelative)
    {
        float value = 0, sec = 0, percent = 0;
        Table table;
        // An empty string returns at once and leaves isrelative as the caller passed it.
        if (source == "")
            return "";
        isrelative = true;
        value = float.MinValue;
        if (source.EndsWith("pt"))
        {
            // Point values are already in the target unit, so only the suffix is removed; "12pt"
            // returns "12".
            return source.Replace("pt", string.Empty);
        }
        else if (source.EndsWith("%"))
        {
            isrelative = false;
            percent = Convert.ToSingle(source.Replace("%", string.Empty));
            sec = float.MinValue;
            // On the x-axis a percentage becomes a fraction rather than a width: "50%" returns
            // "0.5".
            if (isXaxis)
            {
                value = percent / 100f;
                return value.ToString();
            }
            if (tableStack.Count > 0)
                table = tableStack.Peek();
            else
                table = null;
            // The reference width is chosen in this order: a point-width cell owning the
            // paragraph, a positive width in the current state, or the client width of the first
            // section's page. Without a paragraph, the table's first section, the current state,
            // then the body section are tried, with 0 when there is none. Example: "50%" in a
            // 200pt cell gives 100.
            if (currentParagraph != null)
            {
                if (currentParagraph.IsInCell && ((currentParagraph.Owner) as TableCell).WidthType == WidthType2.Point)
                    sec = ((currentParagraph.Owner) as TableCell).Width;
                else if (ResolveState().GetWidth() > 0)
                    sec = currentState.GetWidth();
                else
                    sec = currentParagraph.Document.Sections[0].PageSetup.ClientWidth;
            }
            else if (table != null)
            {
                sec = table.Document.Sections[0].PageSetup.ClientWidth;
            }
            else if (currentState != null)
            {
                sec = currentState.GetWidth();
            }
            else
            {
                sec = bodyRegions.GetSection() != null ? bodyRegions.GetSection().PageSetup.ClientWidth : 0f;
            }
            value = percent / 100f * sec;
            return value.ToString();
        }
        else if (source.EndsWith("em"))
        {
            float value1 = Convert.ToSingle(source.Replace("em", string.Empty));
            // Em and pica both use a fixed factor of 12, so "2em" gives 24.
            value = value1 * 12f;
        }
        else if (source.EndsWith("in"))
        {
            float value1 = Convert.ToSingle(source.Replace("in", string.Empty));
            value = PointsConverter.FromInch(value1);
        }
        else if (source.EndsWith("cm"))
        {
            float value1 = Convert.ToSingle(source.Replace("cm", string.Empty));
            value = PointsConverter.FromCm(value1);
        }
        else if (source.EndsWith("pc"))
        {
            float value1 = Convert.ToSingle(source.Replace("pc", string.Empty));
            value = value1 * 12f;
        }
        else if (source.EndsWith("mm"))
        {
            // Millimetres are divided by 10 and reuse the centimetre conversion, so "25mm"
            // converts as 2.5cm.
            float value1 = Convert.ToSingle(source.Replace("mm", string.Empty)) / 10f;
            value = PointsConverter.FromCm(value1);
        }
        else if (source.EndsWith("px"))
        {
            float value1 = Convert.ToSingle(source.Replace("px", string.Empty));
            value = PointsConverter.FromPixel(value1);
        }
        else if (!isXaxis)
        {
            value = Convert.ToSingle(source);
            value = PointsConverter.FromPixel(value);
        }
        else
        {
            isrelative = false;
            value = Convert.ToSingle(source);
        }
        // Convert.ToSingle and ToString both use the current culture, so the decimal separator in
        // input and output follows that culture.
        return value.ToString();
    }

    private bool ReadFlag(XmlNode node)
    {
        bool isXhtml = false;
        // The result of ApplyStyleAttributes is returned as the flag, and the ref value it sets is
        // not read afterwards.
        return this.ApplyStyleAttributes(node, ref isXhtml);
    }
}
