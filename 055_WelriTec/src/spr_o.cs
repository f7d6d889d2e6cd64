/*
 * Copies style values into WelriTec formatting objects: character settings onto a CharacterFormat,
 * list numbering or bullets chosen from XML element names, and paragraph back color, indent,
 * alignment and borders. ApplyCharacterFormat, ApplyListFormat and ApplyBorders take the style as
 * a parameter. ApplyParagraphFormat and ApplyInheritedFormat instead read the fields ᜦ and ᜬ and
 * write into fls.Format. Each of the field-based methods does nothing when its source field is
 * null. ApplyParagraphFormat also consumes the ᜠ flag, so the flag has to be set before the
 * paragraph it should affect is formatted.
 */
using System.Drawing;
using System.Xml;
using WelriTec.Documents;
using WelriTec.Formatting;

internal partial class sprឺ
{
    /// <summary>
    /// Each of the eight properties is copied only when style.ᜀ returns true for its number, 0 to
    /// 7. Properties that are not copied keep their current values on format. Underline and
    /// strikeout can only be switched on here, never off, and empty colors and empty font names are
    /// skipped. Sub- and superscript have no ᜀ check and are applied whenever the value is not
    /// None.
    /// </summary>
    private void ApplyCharacterFormat(gt style, CharacterFormat format)
    {
        if (style.ᜀ(2))
            format.Bold = style.ᜍ();
        if (style.ᜀ(4))
            format.Italic = style.ᜆ();
        if (style.ᜀ(3) && style.ᜋ())
            format.UnderlineStyle = UnderlineStyle.Single;
        if (style.ᜀ(5) && style.ᜂ())
            format.IsStrikeout = true;
        if (style.ᜀ(6) && style.ᜄ() != Color.Empty)
            format.TextColor = style.ᜄ();
        if (style.ᜀ(1) && style.ᜃ().Length > 0)
            format.FontName = style.ᜃ().Trim('\'');
        if (style.ᜀ(0))
            format.FontSize = style.ᜁ();
        if (style.ᜀ(7) && style.ᜎ() != Color.Empty)
            format.TextBackgroundColor = style.ᜎ();
        if (style.fog() != SubSuperScript.None)
            format.SubSuperScript = style.fog();
    }

    /// <summary>
    /// Checks three cases in order. First, a ul directly inside an ol, when style.fnz is set, takes
    /// its pattern from the parent's type attribute. Second, a ul inside a ul, when style.foa is
    /// set, gets bullets. Otherwise an OL element gets a 35-point left indent. Only this last case
    /// writes to format; the first two pass node to ᜂ and return.
    /// </summary>
    private void ApplyListFormat(ParagraphFormat format, gt style, XmlNode node)
    {
        if (style.fnz
            && node.Name.ToUpper() != "OL"
            && node.Name.ToLower() == "ul"
            && node.ParentNode.Name.ToLower() == "ol")
        {
            bool found = false;
            // Every attribute named type, in any letter case, leads to a ᜂ call. If there is no
            // such attribute, found stays false and Arabic is used.
            foreach (XmlAttribute attribute in node.ParentNode.Attributes)
            {
                if (attribute.Name.ToLower() != "type")
                    continue;
                // Values are compared case-sensitively: "al" gives lowercase letters, "a"
                // uppercase letters, "i" lowercase Roman, "s" uppercase Roman, and anything else,
                // such as "1", gives Arabic.
                switch (attribute.Value)
                {
                    case "al":
                        ᜂ(ListPatternType.LowLetter, node);
                        break;
                    case "a":
                        ᜂ(ListPatternType.UpLetter, node);
                        break;
                    case "i":
                        ᜂ(ListPatternType.LowRoman, node);
                        break;
                    case "s":
                        ᜂ(ListPatternType.UpRoman, node);
                        break;
                    default:
                        ᜂ(ListPatternType.Arabic, node);
                        break;
                }
                found = true;
            }
            if (found)
                return;
            ᜂ(ListPatternType.Arabic, node);
            return;
        }

        if (node.ParentNode.Name.ToLower() == "ul"
            && style.foa
            && node.LocalName.ToLower() == "ul"
            && node.LocalName.ToLower() != "ol")
        {
            ᜂ(ListPatternType.Bullet, node);
            return;
        }

        // The name is uppercased first, so "ol" and "Ol" both match.
        if (node.Name.ToUpper() == "OL")
            format.LeftIndent = 35f;
    }

    /// <summary>
    /// When ᜟ.ᜂ is nonzero, all four sides get colors (Silver if ᜟ.fol is empty), widths and types.
    /// After that, each side's color and type are set again unconditionally from its own ᜟ value,
    /// which replaces the earlier color choice, Silver included. A side's width is replaced only
    /// when its value is zero or more, so a negative width keeps the one set before.
    /// </summary>
    private void ApplyBorders(ParagraphFormat format, gt style)
    {
        if ((int)style.ᜟ.ᜂ != 0)
        {
            if (style.ᜟ.fol != Color.Empty)
            {
                format.Borders.Bottom.Color = style.ᜟ.ᜄ;
                format.Borders.Top.Color = style.ᜟ.ᜃ;
                format.Borders.Left.Color = style.ᜟ.ᜅ;
                format.Borders.Right.Color = style.ᜟ.ᜆ;
            }
            else
            {
                format.Borders.Right.Color = Color.Silver;
                format.Borders.Left.Color = Color.Silver;
                format.Borders.Top.Color = Color.Silver;
                format.Borders.Bottom.Color = Color.Silver;
            }
            // A value of -1 in ᜟ.ᜁ selects a uniform 1-point width in place of the per-side
            // widths.
            if (style.ᜟ.ᜁ == -1f)
            {
                format.Borders.Bottom.LineWidth = 1f;
                format.Borders.Top.LineWidth = 1f;
                format.Borders.Left.LineWidth = 1f;
                format.Borders.Right.LineWidth = 1f;
            }
            else
            {
                format.Borders.Bottom.LineWidth = style.ᜟ.ᜌ;
                format.Borders.Top.LineWidth = style.ᜟ.ᜋ;
                format.Borders.Left.LineWidth = style.ᜟ.ᜍ;
                format.Borders.Right.LineWidth = style.ᜟ.ᜎ;
            }
            format.Borders.Bottom.BorderType = style.ᜟ.ᜈ;
            format.Borders.Top.BorderType = style.ᜟ.ᜇ;
            format.Borders.Left.BorderType = style.ᜟ.ᜉ;
            format.Borders.Right.BorderType = style.ᜟ.ᜊ;
        }

        if (style.ᜟ.ᜌ >= 0f)
            format.Borders.Bottom.LineWidth = style.ᜟ.ᜌ;
        format.Borders.Bottom.Color = style.ᜟ.ᜄ;
        format.Borders.Bottom.BorderType = style.ᜟ.ᜈ;

        if (style.ᜟ.ᜋ >= 0f)
            format.Borders.Top.LineWidth = style.ᜟ.ᜋ;
        format.Borders.Top.Color = style.ᜟ.ᜃ;
        format.Borders.Top.BorderType = style.ᜟ.ᜇ;

        if (style.ᜟ.ᜍ >= 0f)
            format.Borders.Left.LineWidth = style.ᜟ.ᜍ;
        format.Borders.Left.Color = style.ᜟ.ᜅ;
        format.Borders.Left.BorderType = style.ᜟ.ᜉ;

        if (style.ᜟ.ᜎ >= 0f)
            format.Borders.Right.LineWidth = style.ᜟ.ᜎ;
        format.Borders.Right.Color = style.ᜟ.ᜆ;
        format.Borders.Right.BorderType = style.ᜟ.ᜊ;
    }

    /// <summary>
    /// Writes into fls.Format, so fls must not be null once ᜦ is set. Back color, left indent and
    /// alignment are copied only when ᜦ.ᜀ returns true for 7, 12 and 10 respectively.
    /// </summary>
    private void ApplyParagraphFormat()
    {
        if (ᜦ == null)
            return;

        ParagraphFormat format = fls.Format;
        if (ᜦ.ᜀ(7))
            format.BackColor = ᜦ.ᜎ();
        if (ᜦ.ᜀ(12))
            format.LeftIndent = ᜦ.ᜇ();
        if (ᜦ.ᜀ(10))
            format.HorizontalAlignment = ᜦ.ᜉ();

        // Sets up all four sides as in ApplyBorders, but there is no later pass over every side.
        // Afterwards only the bottom and top are set again, and only when their style is not None.
        // For example, a bottom style of Single with width 2 sets the bottom's type, width and
        // color from ᜟ.
        if ((int)ᜦ.ᜟ.ᜂ != 0)
        {
            format.Borders.Bottom.BorderType = ᜦ.ᜟ.ᜈ;
            format.Borders.Top.BorderType = ᜦ.ᜟ.ᜇ;
            format.Borders.Left.BorderType = ᜦ.ᜟ.ᜉ;
            format.Borders.Right.BorderType = ᜦ.ᜟ.ᜊ;
            if (ᜦ.ᜟ.fol != Color.Empty)
            {
                format.Borders.Bottom.Color = ᜦ.ᜟ.ᜄ;
                format.Borders.Top.Color = ᜦ.ᜟ.ᜃ;
                format.Borders.Left.Color = ᜦ.ᜟ.ᜅ;
                format.Borders.Right.Color = ᜦ.ᜟ.ᜆ;
            }
            else
            {
                format.Borders.Right.Color = Color.Silver;
                format.Borders.Left.Color = Color.Silver;
                format.Borders.Top.Color = Color.Silver;
                format.Borders.Bottom.Color = Color.Silver;
            }
            if (ᜦ.ᜟ.ᜁ == -1f)
            {
                format.Borders.Bottom.LineWidth = 1f;
                format.Borders.Top.LineWidth = 1f;
                format.Borders.Left.LineWidth = 1f;
                format.Borders.Right.LineWidth = 1f;
            }
            else
            {
                format.Borders.Bottom.LineWidth = ᜦ.ᜟ.ᜌ;
                format.Borders.Top.LineWidth = ᜦ.ᜟ.ᜋ;
                format.Borders.Left.LineWidth = ᜦ.ᜟ.ᜍ;
                format.Borders.Right.LineWidth = ᜦ.ᜟ.ᜎ;
            }
        }

        if (ᜦ.ᜟ.ᜈ != BorderStyle.None)
        {
            format.Borders.Bottom.BorderType = ᜦ.ᜟ.ᜈ;
            format.Borders.Bottom.LineWidth = ᜦ.ᜟ.ᜌ;
            format.Borders.Bottom.Color = ᜦ.ᜟ.ᜄ;
        }
        if (ᜦ.ᜟ.ᜇ != BorderStyle.None)
        {
            format.Borders.Top.BorderType = ᜦ.ᜟ.ᜇ;
            format.Borders.Top.LineWidth = ᜦ.ᜟ.ᜋ;
            format.Borders.Top.Color = ᜦ.ᜟ.ᜃ;
        }

        // ᜠ is cleared after use, so the page break is placed before only the next paragraph
        // formatted here.
        if (ᜠ)
        {
            format.PageBreakBefore = true;
            ᜠ = false;
        }
    }

    /// <summary>
    /// Targets fls.Format, or the Format of what ᜍ() returns when fls is null. Unlike
    /// ApplyParagraphFormat, back color, indent and alignment are copied without any ᜀ check, so
    /// they are always overwritten.
    /// </summary>
    private void ApplyInheritedFormat()
    {
        if (ᜬ == null)
            return;

        ParagraphFormat paragraphFormat = fls != null ? fls.Format : ᜍ().Format;
        paragraphFormat.BackColor = ᜬ.ᜎ();
        paragraphFormat.LeftIndent = ᜬ.ᜇ();
        paragraphFormat.HorizontalAlignment = ᜬ.ᜉ();

        if ((int)ᜬ.ᜟ.ᜂ != 0)
        {
            paragraphFormat.Borders.Bottom.BorderType = ᜬ.ᜟ.ᜈ;
            paragraphFormat.Borders.Top.BorderType = ᜬ.ᜟ.ᜇ;
            paragraphFormat.Borders.Left.BorderType = ᜬ.ᜟ.ᜉ;
            paragraphFormat.Borders.Right.BorderType = ᜬ.ᜟ.ᜊ;
            if (ᜦ.ᜟ.fol != Color.Empty)
            {
                paragraphFormat.Borders.Bottom.Color = ᜬ.ᜟ.ᜄ;
                paragraphFormat.Borders.Top.Color = ᜬ.ᜟ.ᜃ;
                paragraphFormat.Borders.Left.Color = ᜬ.ᜟ.ᜅ;
                paragraphFormat.Borders.Right.Color = ᜬ.ᜟ.ᜆ;
            }
            else
            {
                paragraphFormat.Borders.Right.Color = Color.Silver;
                paragraphFormat.Borders.Left.Color = Color.Silver;
                paragraphFormat.Borders.Top.Color = Color.Silver;
                paragraphFormat.Borders.Bottom.Color = Color.Silver;
            }
            if (ᜦ.ᜟ.ᜁ == -1f)
            {
                paragraphFormat.Borders.Bottom.LineWidth = 1f;
                paragraphFormat.Borders.Top.LineWidth = 1f;
                paragraphFormat.Borders.Left.LineWidth = 1f;
                paragraphFormat.Borders.Right.LineWidth = 1f;
            }
            else
            {
                paragraphFormat.Borders.Bottom.LineWidth = ᜬ.ᜟ.ᜌ;
                paragraphFormat.Borders.Top.LineWidth = ᜬ.ᜟ.ᜋ;
                paragraphFormat.Borders.Left.LineWidth = ᜬ.ᜟ.ᜍ;
                paragraphFormat.Borders.Right.LineWidth = ᜬ.ᜟ.ᜎ;
            }
        }

        // As in ApplyParagraphFormat, only the bottom and top sides are set again, and only when
        // their border style is not None.
        if (ᜬ.ᜟ.ᜈ != BorderStyle.None)
        {
            paragraphFormat.Borders.Bottom.BorderType = ᜬ.ᜟ.ᜈ;
            paragraphFormat.Borders.Bottom.LineWidth = ᜬ.ᜟ.ᜌ;
            paragraphFormat.Borders.Bottom.Color = ᜬ.ᜟ.ᜄ;
        }
        if (ᜬ.ᜟ.ᜇ != BorderStyle.None)
        {
            paragraphFormat.Borders.Top.BorderType = ᜬ.ᜟ.ᜇ;
            paragraphFormat.Borders.Top.LineWidth = ᜬ.ᜟ.ᜋ;
            paragraphFormat.Borders.Top.Color = ᜬ.ᜟ.ᜃ;
        }
    }
}
