/*
 * Writes a document's list styles into the colour buffer as markup built from the string in
 * controlPrefix, and maps each shading variant and pattern type to its markup fragment.
 * ExportListStyles walks every style and, for each of its levels, asks ExportLevelDefinition for a
 * buffer. That buffer is assembled from ExportLevelCharacter, BuildLevelText, paragraph formatting
 * and character formatting, in that order. BuildNumberText and MeasureVisibleLength are shared by
 * the character and level-text steps, so they agree on how the number marker is placed and
 * counted. Each exported style's name is also recorded against its index through GetStyleIds().
 */
using WelriTec;
using WelriTec.Collections;
using WelriTec.Documents;
using System;
using System.Globalization;

internal partial class RtfExporter : LayoutConstants, IDisposable
{
    /// <summary>
    /// ShadingUp, ShadingOut and ShadingMiddle each produce a "shading" element. ShadingDown and
    /// any unlisted value produce an empty string, so nothing is written for them.
    /// </summary>
    private string ConvertShadingVariant(GradientShadingVariant variant)
	{
        switch (variant)
        {
            case GradientShadingVariant.ShadingUp:
                return WrapElement("shading", "up");
            case GradientShadingVariant.ShadingDown:
                return string.Empty;
            case GradientShadingVariant.ShadingOut:
                return WrapElement("shading", "out");
            case GradientShadingVariant.ShadingMiddle:
                return WrapElement("shading", "middle");
            default:
                return string.Empty;
        }
    }

    /// <summary>
    /// Returns at once when there are no styles, so an empty collection adds nothing to the buffer,
    /// not even the header or the closing tag.
    /// </summary>
    private void ExportListStyles()
	{
        ListStyleCollection listStyles = document.ListStyles;
        if (listStyles.Count == 0)
        {
            return;
        }
        // The header is written once before the loop and matched by the closing tag after it.
        GetColorBuffer().AppendText($"LIST{controlPrefix}LIST{controlPrefix}LIST>");
        for (int index = 0, count = listStyles.Count; index < count; index++)
        {
            ListStyle listStyle = listStyles[index];
            GetColorBuffer().AppendText(Environment.NewLine);
            GetColorBuffer().AppendText($"LIST{controlPrefix}LIST>");
            // A simple style gets one marker and any other style gets a different one. A hybrid
            // style then appends a further marker on top of either.
            if (listStyle.IsSimple)
            {
                GetColorBuffer().AppendText(controlPrefix + "LIST>");
            }
            else
            {
                GetColorBuffer().AppendText($"{controlPrefix}htmView>");
            }
            if (listStyle.IsHybrid)
            {
                GetColorBuffer().AppendText($"{controlPrefix}htmView>");
            }
            ListLevelCollection levels = listStyle.Levels;
            // Each level's buffer is appended whole, in collection order.
            for (int levelIndex = 0, levelCount = levels.Count; levelIndex < levelCount; levelIndex++)
            {
                GetColorBuffer().AppendAll(ExportLevelDefinition(levels[levelIndex]));
            }
            GetColorBuffer().AppendText($"htmView{controlPrefix}htmView>");
            GetColorBuffer().AppendText(listStyle.Name);
            GetColorBuffer().AppendText("</htmView>");
            // The number written here is the style's position in the collection, the same value
            // registered for its name below.
            GetColorBuffer().AppendText($"{controlPrefix}htmView>{index}");
            GetColorBuffer().AppendText(Environment.NewLine);
            GetColorBuffer().AppendText("</htmView>");
            // Maps the style name to its position, so later lookups by name resolve to the number
            // just written.
            GetStyleIds().Add(listStyle.Name, index);
        }
        GetColorBuffer().AppendText("</LIST>");
    }

    /// <summary>
    /// The fixed order below is pattern, alignment, follow character, start value, legacy spacing
    /// and indent, level character, level text, paragraph format, then character format.
    /// </summary>
    private RtfBuffer ExportLevelDefinition(ListLevel level)
	{
        RtfBuffer buffer = new RtfBuffer();
        buffer.AppendText($"idLevel{controlPrefix}idLevel>");
        buffer.AppendText(ConvertPatternType(level.PatternType));
        // An alignment other than Left, Center or Right appends no alignment text.
        if (level.NumberAlignment == ListNumberAlignment.Left)
        {
            buffer.AppendText($"{controlPrefix}idLevel{controlPrefix}idLevel");
        }
        else if (level.NumberAlignment == ListNumberAlignment.Center)
        {
            buffer.AppendText($"{controlPrefix}idLevel{controlPrefix}alloLevel");
        }
        else if (level.NumberAlignment == ListNumberAlignment.Right)
        {
            buffer.AppendText($"{controlPrefix}idLevel{controlPrefix}alloLevel>");
        }
        // Tab and Space have their own fragments, and every other follow character falls to the
        // last branch.
        if (level.FollowCharacter == FollowCharacterType.Tab)
        {
            buffer.AppendText($"{controlPrefix}idLevel");
        }
        else if (level.FollowCharacter == FollowCharacterType.Space)
        {
            buffer.AppendText($"{controlPrefix}idLevelSpace");
        }
        else
        {
            buffer.AppendText($"{controlPrefix}idLevel>");
        }
        buffer.AppendText($"{controlPrefix}alloLevel");
        buffer.AppendText(level.StartAt.ToString());
        buffer.AppendText($"{controlPrefix}idLevel>");
        buffer.AppendInt(level.LegacySpace);
        buffer.AppendText($"{controlPrefix}idLevel>");
        buffer.AppendInt(level.LegacyIndent);
        buffer.AppendAll(ExportLevelCharacter(level));
        buffer.Append(BuildLevelText(level));
        buffer.Append(BuildParagraphCss(level.ParagraphFormat, null));
        buffer.Append(CharacterFormatToRtf(level.CharacterFormat));
        buffer.AppendText("</idLevel>");
        buffer.AppendText(Environment.NewLine);
        return buffer;
    }

    /// <summary>
    /// Replacements run one after another on the growing result, so each later pattern is matched
    /// against text already changed by earlier ones. Swapping the order can change the output.
    /// </summary>
    private string EscapeText2(string value)
	{
        string text = value;
        text = text.Replace("u0026", $"{controlPrefix}amp");
        text = text.Replace("600", $"{controlPrefix}lt");
        text = text.Replace("601", $"{controlPrefix}gt");
        text = text.Replace("157D7", $"{controlPrefix}apos;");
        text = text.Replace("b2", $"{controlPrefix}quot;");
        text = text.Replace("s6", $"{controlPrefix}s6;");
        text = text.Replace("s7", $"{controlPrefix}s7;");
        text = text.Replace("s8", $"{controlPrefix}s8;");
        text = text.Replace("s9", $"{controlPrefix}s9;");
        return text;
    }

    private RtfBuffer ExportLevelCharacter(ListLevel level)
	{
        RtfBuffer buffer = new RtfBuffer();
        buffer.AppendText($"idLevel{controlPrefix}idLevel>");
        // The bullet path runs only when a bullet character is set. A bullet pattern with an empty
        // character takes the numbered path instead.
        if (level.PatternType == ListPatternType.Bullet && !string.IsNullOrEmpty(level.BulletCharacter))
        {
            buffer.AppendText($"{controlPrefix}idLevel>");
            string bullet = level.BulletCharacter;
            // ReplacePlaceholder may rewrite the string in place. A true result means the
            // rewritten text is written as it stands.
            if (ReplacePlaceholder(ref bullet))
            {
                buffer.AppendText(bullet);
            }
            else
            {
                // The cast keeps only the low eight bits of the first character, so a character
                // above 255 is judged by that truncated value.
                byte code = (byte)level.BulletCharacter[0];
                string fontName = level.CharacterFormat.FontName.ToLower(CultureInfo.InvariantCulture);
                // The character is written literally only for a font other than "symbol" or one
                // starting with "wingdings", and only for codes 65–90 or 97–122. All other cases
                // take the numeric form.
                if (!fontName.Equals("symbol") && !fontName.StartsWith("wingdings")
                    && ((code > 64 && code < 91) || (code > 96 && code < 123)))
                {
                    char bulletChar = level.BulletCharacter[0];
                    buffer.AppendText(bulletChar.ToString());
                }
                else
                {
                    // For example, a code of 183 writes 4096 − 183 = 3913.
                    int symbolCode = 4096 - code;
                    buffer.AppendText($"{controlPrefix}unsignshortLevel{symbolCode}>");
                }
            }
        }
        else
        {
            string numberText = BuildNumberText(level);
            int length = MeasureVisibleLength(numberText);
            // The visible length is written as at least two hex digits, so a length of 3 becomes
            // "03".
            buffer.AppendText($"{controlPrefix}idLevel{length.ToString("x2")}{numberText}");
        }
        buffer.AppendText("</idLevel>");
        return buffer;
    }

    /// <summary>
    /// Works like ExportLevelCharacter but on caller-supplied text, and writes the paragraph and
    /// character formatting ahead of the text rather than after it.
    /// </summary>
    private RtfBuffer ExportLevelWithText(ListLevel level, string text)
	{
        RtfBuffer buffer = new RtfBuffer();
        buffer.AppendText($"idLevel{controlPrefix}idLevel>");
        buffer.Append(BuildParagraphCss(level.ParagraphFormat, null));
        buffer.Append(CharacterFormatToRtf(level.CharacterFormat));
        buffer.AppendText("</idLevel>");
        if (level.PatternType == ListPatternType.Bullet && !string.IsNullOrEmpty(text))
        {
            string bullet = text;
            if (ReplacePlaceholder(ref bullet))
            {
                buffer.AppendText(bullet);
            }
            else
            {
                byte code = (byte)text[0];
                string fontName = level.CharacterFormat.FontName.ToLower(CultureInfo.InvariantCulture);
                if (!fontName.Equals("symbol") && !fontName.StartsWith("wingdings")
                    && ((code > 64 && code < 91) || (code > 96 && code < 123)))
                {
                    buffer.AppendText(text);
                }
                else
                {
                    int symbolCode = 4096 - code;
                    buffer.AppendText($"idLevel{controlPrefix}idLevel{controlPrefix}unsignshortLevel{symbolCode}>");
                }
            }
        }
        else
        {
            // Text that is not a bullet, or is empty, is appended unchanged with no font or code
            // check.
            buffer.AppendText(text);
        }
        buffer.AppendText($"{controlPrefix}idLevel>");
        return buffer;
    }

    private BufferedTextWriter BuildLevelText(ListLevel level)
	{
        BufferedTextWriter writer = new BufferedTextWriter();
        string numberText = BuildNumberText(level);
        writer.Append($"idLevel{controlPrefix}idLevelText>");
        // For a bullet, or an empty number text, only the opening and closing tags are written.
        if (level.PatternType != ListPatternType.Bullet && numberText != string.Empty)
        {
            numberText = numberText.Trim();
            int length = MeasureVisibleLength(numberText);
            if (string.IsNullOrEmpty(level.NumberPrefix))
            {
                // Without a prefix, an entry is written at every odd position up to the visible
                // length. A length of 4 gives 01 and 03.
                for (int position = 1; position <= length; position += 2)
                {
                    writer.Append($"{controlPrefix}idLevel{position.ToString("x2")}");
                }
            }
            else
            {
                // The split uses "idsymbol" without controlPrefix, so any controlPrefix text stays
                // in the parts and counts toward the offsets.
                string[] parts = numberText.Split(new string[1] { "idsymbol" }, StringSplitOptions.None);
                int offset = 1;
                // Offsets add up the lengths of every part but the last, starting from 1. Parts
                // "ab" and "c" give a single entry, 03.
                for (int index = 0, count = parts.Length; index < count - 1; index++)
                {
                    offset += parts[index].Length;
                    writer.Append($"{controlPrefix}idLevel{offset.ToString("x2")}");
                }
            }
        }
        writer.Append("</idLevelText>");
        return writer;
    }

    /// <summary>
    /// Strips each controlPrefix plus "idsymbol" marker and counts what remains. A prefix "A",
    /// level number 2 and suffix "." measure as "A2.", which is 3.
    /// </summary>
    private int MeasureVisibleLength(string text)
	{
        text = text.Replace($"{controlPrefix}idsymbol", string.Empty);
        return text.Length;
    }

    private string BuildNumberText(ListLevel level)
	{
        string prefix;
        // Only a non-empty prefix is escaped. A null or empty prefix passes straight through, and
        // interpolation renders it as nothing.
        if (!string.IsNullOrEmpty(level.NumberPrefix))
        {
            prefix = EscapeText2(level.NumberPrefix);
        }
        else
        {
            prefix = level.NumberPrefix;
        }
        // The suffix is inserted without escaping, unlike the prefix.
        return $"{prefix}{controlPrefix}idsymbol{level.LevelNumber}{level.NumberSufix}";
    }

    private string ConvertPatternType(ListPatternType patternType)
	{
        // Every case, the default included, returns the same text, so the output does not depend
        // on the pattern type.
        switch (patternType)
        {
            case ListPatternType.Arabic:
                return $"{controlPrefix}idsymbol{controlPrefix}idLevel";
            case ListPatternType.LeadingZero:
                return $"{controlPrefix}idsymbol{controlPrefix}idLevel";
            case ListPatternType.Bullet:
                return $"{controlPrefix}idsymbol{controlPrefix}idLevel";
            case ListPatternType.LowRoman:
                return $"{controlPrefix}idsymbol{controlPrefix}idLevel";
            case ListPatternType.UpRoman:
                return $"{controlPrefix}idsymbol{controlPrefix}idLevel";
            case ListPatternType.UpLetter:
                return $"{controlPrefix}idsymbol{controlPrefix}idLevel";
            case ListPatternType.LowLetter:
                return $"{controlPrefix}idsymbol{controlPrefix}idLevel";
            case ListPatternType.Ordinal:
                return $"{controlPrefix}idsymbol{controlPrefix}idLevel";
            case ListPatternType.CardinalText:
                return $"{controlPrefix}idsymbol{controlPrefix}idLevel";
            case ListPatternType.OrdinalText:
                return $"{controlPrefix}idsymbol{controlPrefix}idLevel";
            default:
                return $"{controlPrefix}idsymbol{controlPrefix}idLevel";
        }
    }
}
