/*
 * Turns the current style state into character formatting on text ranges, and fills that state
 * from the attributes of HTML nodes. ReadStyleNode pushes a new level for ordinary nodes and
 * writes attribute values into the reader returned by sgv(). ApplyCharacterFormat then copies the
 * keys present in that reader onto a range. ParseRevisionDate and ConvertLength turn raw attribute
 * and CSS strings into dates and into point values held as strings.
 */
using System;
using System.Drawing;
using System.Globalization;
using System.Xml;
using WelriTec;
using WelriTec.Documents;
using WelriTec.Interface;

internal partial class HtmlTableConverter : ConverterBase, IDisposable
{
    /// <summary>
    /// Reads the current style reader once and copies each property onto the range's character
    /// format. Most properties are written only when the reader holds their key, so CSS that is
    /// absent leaves the range's existing values unchanged. Revision marks come last, and insertion
    /// wins over deletion.
    /// </summary>
    private void ApplyCharacterFormat(ITextRange textRange)
    {
        ApplyHyperlinkStyle(textRange);

        if (!inHyperlinkField || !currentParagraph.IsInCell)
        {
            ApplyDefaultFormat(textRange);
        }

        CssPropertyReader style = sgv();
        // When both checks pass, the method returns before any property is written.
        if (style.GetKeepWithNext() && style.slr())
        {
            return;
        }

        // Bold from the style is skipped when the paragraph style's character format already
        // carries key 60.
        if (paragraphStyle == null || !paragraphStyle.CharacterFormat.HasKey(60))
        {
            if (style.HasKey(2))
                textRange.CharacterFormat.Bold = style.smj();
        }

        if (style.HasKey(27))
            textRange.CharacterFormat.Bidi = style.GetHidden();

        if (style.HasKey(4))
            textRange.CharacterFormat.Italic = style.smk();

        if (style.HasKey(3) && style.smm())
            textRange.CharacterFormat.UnderlineStyle = UnderlineStyle.Single;

        if (style.HasKey(5) && style.smn())
            textRange.CharacterFormat.IsStrikeout = true;

        // Color.Empty means no colour was given, so it is not written over an existing one.
        if (style.HasKey(6) && style.smp() != Color.Empty)
            textRange.CharacterFormat.ajop(style.smp());

        // Single quotes are trimmed from font names, so a value of 'Arial' is stored as Arial.
        if (style.HasKey(1) && style.slh().Length > 0)
            textRange.CharacterFormat.FontName = style.slh().Trim('\'');

        if (style.HasKey(42) && !string.IsNullOrEmpty(style.slw()))
        {
            textRange.CharacterFormat.FontNameFarEast = style.slw().Trim('\'');
        }

        if (style.HasKey(42) && !string.IsNullOrEmpty(style.smr()))
            textRange.CharacterFormat.FontNameBidi = style.smr().Trim('\'');

        if (style.HasKey(44) && !string.IsNullOrEmpty(style.slo()))
            textRange.CharacterFormat.LocaleIdASCII = (short)AlignmentConverter.abik(style.slo().Trim('\''));

        if (style.HasKey(45) && !string.IsNullOrEmpty(style.sms()))
            textRange.CharacterFormat.LocaleIdFarEast = (short)AlignmentConverter.abik(style.slo().Trim('\''));

        if (style.HasKey(46) && !string.IsNullOrEmpty(style.smt()))
            textRange.CharacterFormat.LocaleIdBi = (short)AlignmentConverter.abik(style.slo().Trim('\''));

        // The bidi font size is copied only for bidi ranges whose format lacks key 350, so an
        // existing bidi size is kept.
        if (style.HasKey(0))
        {
            textRange.CharacterFormat.FontSize = style.sme();
            if (textRange.CharacterFormat.Bidi)
            {
                if (!textRange.CharacterFormat.HasKey(350))
                    textRange.CharacterFormat.FontSizeBidi = style.sme();
            }
        }

        if (style.HasKey(7) && style.smq() != Color.Empty)
        {
            Color backColor = style.smq();
            // A colour whose alpha is 0 is fully transparent, so it is ignored rather than written
            // as a background.
            if (backColor.A != 0)
                textRange.CharacterFormat.TextBackgroundColor = style.smq();
        }

        if (style.HasKey(47))
        {
            textRange.CharacterFormat.CharacterSpacing = style.smu();
        }

        // Sub/superscript has no key check; any value other than None is applied.
        if (style.smo() != SubSuperScript.None)
            textRange.CharacterFormat.SubSuperScript = style.smo();

        if (style.HasKey(28))
            textRange.CharacterFormat.AllCaps = style.smz();

        if (style.HasKey(37))
            textRange.CharacterFormat.Hidden = style.sln();

        // Author (key 38) and date (key 39) are attached to the new Revision only when the style
        // holds them.
        if (style.slk())
        {
            textRange.CharacterFormat.IsInsertRevision = true;
            textRange.CharacterFormat.InsertRevision = new Revision(Lighting.Insertion);
            if (style.HasKey(38))
                textRange.CharacterFormat.InsertRevision.nuo(style.slg());
            if (style.HasKey(39))
                textRange.CharacterFormat.InsertRevision.nuq(style.sli());
        }
        else if (style.sll())
        {
            textRange.CharacterFormat.IsDeleteRevision = true;
            textRange.CharacterFormat.DeleteRevision = new Revision(Lighting.Deletion);
            if (style.HasKey(38))
                textRange.CharacterFormat.DeleteRevision.nuo(style.slg());
            if (style.HasKey(39))
                textRange.CharacterFormat.DeleteRevision.nuq(style.sli());
        }
    }

    private void ApplyDefaultFormat(ITextRange textRange)
    {
    }

    /// <summary>
    /// The new level is pushed before the attributes are read, so their values land on that level
    /// and not on the parent. Font elements drop key 6 from the new level, and ApplyCharacterFormat
    /// reads key 6 as the text colour. The method returns the current reader after all attributes
    /// are handled.
    /// </summary>
    private CssPropertyReader ReadStyleNode(XmlNode node)
    {
        if (!IsTrackedChangeNode(node))
        {
            PushLevel();
            if (node.Name.ToLower() == "font")
            {
                sgv().RemoveKey(6);
            }
        }

        foreach (XmlAttribute item in node.Attributes)
        {
            // Attribute names are matched in lowercase, so LANG and lang behave the same.
            string attrKey = item.LocalName.ToLower();
            switch (attrKey)
            {
                case "lang":
                    sgv().slj(sid(item.Value));
                    break;
                case "border":
                    if (item.Value.ToLower() == "true")
                    {
                        sgv().SetHidden(true);
                    }
                    else if (item.Value.ToLower() == "")
                    {
                        sgv().SetHidden(false);
                    }
                    break;
                case "author":
                    // The author and the date are recorded only when the document has
                    // HTMLTrackChanges enabled.
                    if (bodyRegions.Document.HTMLTrackChanges)
                    {
                        sgv().slh(item.Value);
                    }
                    break;
                case "date":
                    if (bodyRegions.Document.HTMLTrackChanges)
                    {
                        sgv().slj(ParseRevisionDate(item.Value));
                    }
                    break;
                case "":
                    sgv().slj(ParseRevisionDate(item.Value));
                    break;
            }
        }

        return sgv();
    }

    /// <summary>
    /// Text that is not numeric goes through DateTime.TryParse with the current culture, adjusted
    /// to UTC. A numeric value is read as ticks only when it has exactly 18 characters; for
    /// example, 638000000000000000 becomes new DateTime(638000000000000000). Any other numeric
    /// value, or text that fails to parse, yields DateTime.Now.
    /// </summary>
    private DateTime ParseRevisionDate(string value)
    {
        long longdate;
        DateTime datetime;
        if (!long.TryParse(value, out longdate))
        {
            // long.MinValue marks the non-numeric case for the check that follows.
            longdate = long.MinValue;
        }

        if (longdate == long.MinValue)
        {
            if (DateTime.TryParse(value, DateTimeFormatInfo.CurrentInfo, DateTimeStyles.AdjustToUniversal,
                                  out datetime))
            {
                return datetime;
            }
            else
            {
                return DateTime.Now;
            }
        }

        if (value.Length == 18)
        {
            return new DateTime(longdate);
        }

        return DateTime.Now;
    }

    /// <summary>
    /// Converts in absolute mode and discards whether the result was absolute.
    /// </summary>
    internal string NormalizeLength(string value)
    {
        bool flag = true;
        return ConvertLength(value, false, ref flag);
    }

    /// <summary>
    /// Returns the length in points as a string. An input of auto becomes -1 and leaves flag
    /// untouched. In every other case flag starts true and becomes false for percentages and for
    /// relative unitless numbers. Points are returned with only the unit removed, so 12pt becomes
    /// 12.
    /// </summary>
    internal string ConvertLength(string value, bool isRelative, ref bool flag)
    {
        if (value == "auto")
        {
            return "-1";
        }

        flag = true;
        float result = float.MinValue;
        if (value.EndsWith("pt"))
        {
            return value.Replace("pt", string.Empty);
        }
        else if (value.EndsWith("%"))
        {
            flag = false;
            float percentage = Convert.ToSingle(value.Replace("%", string.Empty));
            // In relative mode a percentage becomes a fraction, so 50% returns 0.5.
            if (isRelative)
            {
                return (percentage / 100f).ToString();
            }

            Table parentTable;
            if (tableStack.Count > 0)
            {
                parentTable = tableStack.Peek();
            }
            else
            {
                parentTable = null;
            }

            // The reference width is found in order. First comes a percent-width cell's width,
            // then the style width, then the first section's client width, then the body regions'
            // page setup. For example, 50% of a 400-point width gives 200.
            float tableWidth;
            if (currentParagraph != null)
            {
                if (currentParagraph.IsInCell && (currentParagraph.Owner as TableCell).WidthType == ImageKind.Percent)
                {
                    tableWidth = (currentParagraph.Owner as TableCell).Width;
                }
                else if (sgv().smc() > 0)
                {
                    tableWidth = currentStyle.smc();
                }
                else
                {
                    tableWidth = currentParagraph.Document.Sections[0].PageSetup.ClientWidth;
                }
            }
            else if (parentTable != null)
            {
                tableWidth = parentTable.Document.Sections[0].PageSetup.ClientWidth;
            }
            else if (currentStyle != null)
            {
                tableWidth = currentStyle.smc();
            }
            else if (bodyRegions.clu() != null)
            {
                tableWidth = bodyRegions.clu().PageSetup.ClientWidth;
            }
            else
            {
                // With no reference available the width is 0, so any percentage converts to 0.
                tableWidth = 0f;
            }

            return (percentage / 100f * tableWidth).ToString();
        }
        else if (value.EndsWith(""))
        {
            result = Convert.ToSingle(value.Replace("", string.Empty)) * 12f;
        }
        else if (value.EndsWith("in"))
        {
            float inches = Convert.ToSingle(value.Replace("in", string.Empty));
            result = PointsConverter.FromInch(inches);
        }
        else if (value.EndsWith("cm"))
        {
            float cm = Convert.ToSingle(value.Replace("cm", string.Empty));
            result = PointsConverter.FromCm(cm);
        }
        else if (value.EndsWith(""))
        {
            result = Convert.ToSingle(value.Replace("", string.Empty)) * 12f;
        }
        else if (value.EndsWith(""))
        {
            float cm = Convert.ToSingle(value.Replace("", string.Empty)) / 10f;
            result = PointsConverter.FromCm(cm);
        }
        else if (value.EndsWith("px"))
        {
            float pix = Convert.ToSingle(value.Replace("px", string.Empty));
            result = PointsConverter.FromPixel(pix);
        }
        else if (isRelative)
        {
            flag = false;
            result = Convert.ToSingle(value);
        }
        else
        {
            result = PointsConverter.FromPixel(Convert.ToSingle(value));
        }

        return result.ToString();
    }

    /// <summary>
    /// Delegates to ParseStyleNode and discards the flag it sets through ref.
    /// </summary>
    private bool IsTrackedChangeNode(XmlNode node)
    {
        bool flag = false;
        return ParseStyleNode(node, ref flag);
    }
}
