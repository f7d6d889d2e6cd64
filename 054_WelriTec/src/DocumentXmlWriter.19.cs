/*
 * Builds style text for a character format by resolving font, locale and text-effect settings
 * through layers: document defaults, then either the paragraph's style chain or the default
 * paragraph style, then the character style, then the direct format. A later layer replaces the
 * whole accumulated record only when it sets something; otherwise the earlier result passes
 * through. The resolution reads the shared currentParagraph and DefaultParagraphStyle fields, so
 * the caller must set them before these methods run. Border helpers write sides in top, left,
 * right, bottom order.
 */
using WelriTec;
using WelriTec.Documents;
using WelriTec.Formatting;
using System;
using System.Drawing;
using System.Text;
using System.Xml;

internal partial class DocumentXmlWriter
{
    /// <summary>
    /// Replacement is whole-record, not per field. If the document default sets an ASCII font and
    /// locale and the character style sets only a far-east font, the result holds only the far-east
    /// font.
    /// </summary>
    private string BuildCharacterStyle(CharacterFormat charFormat)
    {
        FontInfo2 fontInfo = default(FontInfo2);
        if (charFormat.Document.DefCharFormat != null)
        {
            fontInfo = FillFontInfo(charFormat.Document.DefCharFormat, fontInfo);
        }
        if (currentParagraph != null && currentParagraph.ParaStyle != null)
        {
            // The document default is set aside and the record cleared so the loop can tell
            // whether any style in the chain set values.
            FontInfo2 defaultInfo = fontInfo;
            fontInfo = default(FontInfo2);
            ParagraphStyle paraStyle = currentParagraph.ParaStyle;
            // Walks from the paragraph style up through BaseStyle and stops at the first style
            // that yields values. Every base style is cast to ParagraphStyle.
            while (paraStyle != null)
            {
                fontInfo = FillFontInfo(paraStyle.CharacterFormat, fontInfo);
                if (fontInfo.HasValues())
                {
                    break;
                }
                paraStyle = (ParagraphStyle)paraStyle.BaseStyle;
            }
            // Falls back to the document default only when no style in the chain set anything.
            if (!fontInfo.HasValues())
            {
                fontInfo = defaultInfo;
            }
        }
        else if (DefaultParagraphStyle != null)
        {
            // Applies only when there is no current paragraph style.
            fontInfo = FillFontInfo(DefaultParagraphStyle.CharacterFormat, fontInfo);
        }
        if (charFormat.CharStyle != null)
        {
            fontInfo = FillFontInfo(charFormat.CharStyle.CharacterFormat, fontInfo);
        }
        if (charFormat != null)
        {
            fontInfo = FillFontInfo(charFormat, fontInfo);
        }
        return BuildFontAttributes(fontInfo);
    }

    /// <summary>
    /// The primary name is chosen by priority: ASCII, then far-east, then bidi. Far-east and bidi
    /// are then appended again on their own, so a record with only a far-east font contributes that
    /// name twice. Empty fields add nothing, and an empty record gives an empty string.
    /// </summary>
    private string BuildFontAttributes(FontInfo2 fontInfo)
    {
        StringBuilder stringBuilder = new StringBuilder();
        string fontName;
        if (!string.IsNullOrEmpty(fontInfo.AsciiFont))
        {
            fontName = fontInfo.AsciiFont;
        }
        else if (!string.IsNullOrEmpty(fontInfo.FarEastFont))
        {
            fontName = fontInfo.FarEastFont;
        }
        else if (!string.IsNullOrEmpty(fontInfo.BidiFont))
        {
            fontName = fontInfo.BidiFont;
        }
        else
        {
            fontName = string.Empty;
        }
        if (!string.IsNullOrEmpty(fontName))
        {
            stringBuilder.Append(";" + fontName + ";");
        }
        if (!string.IsNullOrEmpty(fontInfo.FarEastFont))
        {
            stringBuilder.Append(";" + fontInfo.FarEastFont + ";");
        }
        if (!string.IsNullOrEmpty(fontInfo.BidiFont))
        {
            stringBuilder.Append(";" + fontInfo.BidiFont + ";");
        }
        if (!string.IsNullOrEmpty(fontInfo.AsciiLocale))
        {
            stringBuilder.Append(";" + fontInfo.AsciiLocale + ";");
        }
        if (!string.IsNullOrEmpty(fontInfo.FarEastLocale))
        {
            stringBuilder.Append(";" + fontInfo.FarEastLocale + ";");
        }
        if (!string.IsNullOrEmpty(fontInfo.BidiLocale))
        {
            stringBuilder.Append(";" + fontInfo.BidiLocale + ";");
        }
        return stringBuilder.ToString();
    }

    /// <summary>
    /// Starts from an empty record, not from baseInfo, so only fields set on this format survive.
    /// Key 230 is checked after key 2 and overrides AsciiFont when both are present. Returns
    /// baseInfo unchanged when HasValues reports nothing set.
    /// </summary>
    private FontInfo2 FillFontInfo(CharacterFormat charFormat, FontInfo2 baseInfo)
    {
        FontInfo2 fontInfo = default(FontInfo2);
        if (charFormat.HasValue(2))
        {
            fontInfo.AsciiFont = WrapFontName(charFormat.FontName);
        }
        if (charFormat.HasValue(230))
        {
            fontInfo.AsciiFont = WrapFontName(charFormat.FontNameAscii);
        }
        if (charFormat.HasValue(235))
        {
            fontInfo.FarEastFont = WrapFontName(charFormat.FontNameFarEast);
        }
        if (charFormat.HasValue(270))
        {
            fontInfo.BidiFont = WrapFontName(charFormat.FontNameBidi);
        }
        if (charFormat.HasValue(240))
        {
            fontInfo.NonFarEastFont = WrapFontName(charFormat.FontNameNonFarEast);
        }
        if (charFormat.HasValue(380))
        {
            fontInfo.AsciiLocale = LocaleIdToName((int)charFormat.LocaleIdASCII);
        }
        if (charFormat.HasValue(390))
        {
            fontInfo.FarEastLocale = LocaleIdToName((int)charFormat.LocaleIdFarEast);
        }
        if (charFormat.HasValue(340))
        {
            fontInfo.BidiLocale = LocaleIdToName((int)charFormat.LocaleIdBi);
        }
        if (!fontInfo.HasValues())
        {
            return baseInfo;
        }
        return fontInfo;
    }

    /// <summary>
    /// Converts the ID through the LocaleIDs enum name, with underscores turned into hyphens and
    /// the result upper-cased. ID 1034 yields an empty string, which BuildFontAttributes then
    /// skips. An ID with no enum member comes out as its decimal digits, so 9999 gives "9999".
    /// </summary>
    private string LocaleIdToName(int localID)
    {
        if (localID == 1034)
        {
            return string.Empty;
        }
        return ((LocaleIDs)localID).ToString().Replace('_', '-').ToUpperInvariant();
    }

    /// <summary>
    /// Duplicate detection is a substring test. For example, adding "b" to "ab" leaves "ab"
    /// unchanged, because "b" already occurs inside it.
    /// </summary>
    private string MergeStyleValue(string baseValue, string valueToAdd)
    {
        if (string.IsNullOrEmpty(baseValue))
        {
            baseValue = valueToAdd;
        }
        else if (!baseValue.Contains(valueToAdd))
        {
            baseValue = baseValue + ';' + valueToAdd;
        }
        return baseValue;
    }

    /// <summary>
    /// A null or empty name becomes empty. Other names are trimmed, and only those containing the
    /// separator are wrapped.
    /// </summary>
    private string WrapFontName(string fontName)
    {
        if (!string.IsNullOrEmpty(fontName))
        {
            fontName = fontName.Trim();
            if (fontName.Contains(";"))
            {
                return ";" + fontName + ";";
            }
            return fontName;
        }
        return string.Empty;
    }

    /// <summary>
    /// Uses the same layering as BuildCharacterStyle. ApplyTextEffect returns its input untouched
    /// when a format sets neither of its keys, so untouched layers keep the earlier result.
    /// </summary>
    private string BuildInheritedStyle(CharacterFormat charFormat)
    {
        StringBuilder stringBuilder = new StringBuilder();
        string text = string.Empty;
        if (charFormat.Document.DefCharFormat != null)
        {
            text = ApplyTextEffect(charFormat.Document.DefCharFormat, text);
        }
        if (currentParagraph != null && currentParagraph.ParaStyle != null)
        {
            string defaultText = text;
            text = string.Empty;
            ParagraphStyle paragraphStyle = currentParagraph.ParaStyle;
            while (paragraphStyle != null)
            {
                text = ApplyTextEffect(paragraphStyle.CharacterFormat, text);
                // A style that sets the keys but enables neither effect also yields empty, so the
                // walk continues to its base style.
                if (text != string.Empty)
                {
                    break;
                }
                paragraphStyle = (ParagraphStyle)paragraphStyle.BaseStyle;
            }
            if (text == string.Empty)
            {
                text = defaultText;
            }
        }
        else if (DefaultParagraphStyle != null)
        {
            text = ApplyTextEffect(DefaultParagraphStyle.CharacterFormat, text);
        }
        if (charFormat.CharStyle != null)
        {
            text = ApplyTextEffect(charFormat.CharStyle.CharacterFormat, text);
        }
        if (charFormat != null)
        {
            text = ApplyTextEffect(charFormat, text);
        }
        if (text != string.Empty)
        {
            stringBuilder.Append(text);
        }
        return stringBuilder.ToString();
    }

    private string ApplyTextEffect(CharacterFormat charFormat, string textEffect)
    {
        // If either key is present, the result is recomputed from Emboss and IsOutLine. This can
        // clear an effect inherited from an earlier layer.
        if (charFormat.HasValue(170) || charFormat.HasValue(90))
        {
            if (charFormat.Emboss || charFormat.IsOutLine)
            {
                textEffect = ";";
            }
            else
            {
                textEffect = string.Empty;
            }
        }
        return textEffect;
    }

    private string ColorToHex(System.Drawing.Color color)
    {
        // The mask drops the alpha byte and keeps the 24 RGB bits.
        return ";" + (color.ToArgb() & 0xFFFFFF).ToString(";");
    }

    private void AppendFlagProperty(short propertyCode, string elementNameForDirectFormatting, string elementNameForIndirectFormatting, CharacterFormat charFormat, StringBuilder style)
    {
        // A key stored on this format counts as direct formatting and is checked first. A value
        // that HasValue finds without the key counts as indirect.
        if (charFormat.HasKey(propertyCode))
        {
            style.Append(elementNameForDirectFormatting);
        }
        else if (charFormat.HasValue(propertyCode))
        {
            style.Append(elementNameForIndirectFormatting);
        }
    }

    private float GetHalfFontSize(CharacterFormat charFormat)
    {
        // Halves the size, so 24 gives 12. Sizes of 1 or below return 8.
        if (charFormat.FontSize > 1f)
        {
            return charFormat.FontSize / 2f;
        }
        return 8f;
    }

    private string BuildBordersStyle(Borders borders, StringBuilder builder, bool borderWhole)
    {
        AppendBorderSide(";", borders.Top, builder, borderWhole);
        AppendBorderSide(";", borders.Left, builder, borderWhole);
        AppendBorderSide(";", borders.Right, builder, borderWhole);
        AppendBorderSide(";", borders.Bottom, builder, borderWhole);
        // Returns everything in the builder, including any text that was there before the call.
        return builder.ToString();
    }

    private void AppendBorderDifferences(Borders borders, Borders baseStyleBorders, StringBuilder builder)
    {
        AppendBorderChange(";", borders.Top, baseStyleBorders.Top, builder);
        AppendBorderChange(";", borders.Left, baseStyleBorders.Left, builder);
        AppendBorderChange(";", borders.Right, baseStyleBorders.Right, builder);
        AppendBorderChange(";", borders.Bottom, baseStyleBorders.Bottom, builder);
    }

    private void AppendBorderChange(string element, Border border, Border borderOfBase, StringBuilder builder)
    {
        // When the two borders differ, the output depends only on ComparerBorder, and the three
        // checks below are skipped.
        if (borderOfBase != border)
        {
            if (ComparerBorder(borderOfBase, border))
            {
                AppendBorderSide(element, borderOfBase, builder, needCompareBorder: true);
            }
            return;
        }
        // These checks are independent, so one border can append the element up to three times.
        if (border.BorderType == 0 && !border.HasNoneStyle)
        {
            builder.Append(";" + element + ";");
        }
        if (border.LineWidth == 0f)
        {
            builder.Append(";" + element + ";");
        }
        if (border.Color == System.Drawing.Color.Empty)
        {
            builder.Append(";" + element + ";");
        }
    }
}
