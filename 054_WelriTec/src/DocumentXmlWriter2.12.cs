/*
 * Builds RTF keyword strings for a text run's color, spacing, font name, font size and text
 * effect. Each value is resolved through layered formats: the document's default character format,
 * then the current paragraph's style (or its base styles), the CurrentParagraphStyle field, the
 * run's character style and finally the run's own format, with each later layer replacing an
 * earlier one. BuildRunStyle joins only the name, size and effect results. The output depends on
 * the shared writer fields currentParagraph and CurrentParagraphStyle, so they must describe the
 * paragraph being written. Smaller helpers format colors, toggle flags, half font sizes and border
 * tags.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Text;
using System.Xml;
using Spire.CompoundFile.Doc;
using Spire.CompoundFile.Doc.Core.Msodoc;
using Spire.CompoundFile.Doc.Core.Rtf;
using WelriTec.Documents;
using WelriTec.Fields;
using WelriTec.Formatting;
using WelriTec.Tables;

internal partial class DocumentXmlWriter2
{
    /// <summary>
    /// Returns the color tag from the last layer that has either color key set and a non-empty
    /// TextColor, or an empty string if no layer qualifies. Here CurrentParagraphStyle and
    /// currentParagraph.ParaStyle are both checked, so the paragraph's own style overrides
    /// CurrentParagraphStyle. A layer with the key set but Color.Empty leaves the earlier result in
    /// place.
    /// </summary>
    private string BuildColorStyle(CharacterFormat fmt)
    {
        String str = string.Empty;

        if (fmt.Document.DefCharFormat != null)
        {
            if (fmt.Document.DefCharFormat.HasValue(1) || fmt.Document.DefCharFormat.HasValue(89))
            {
                if (fmt.Document.DefCharFormat.TextColor != Color.Empty)
                    str = RTFKeyWords.COLOR_START + ColorToHex(fmt.Document.DefCharFormat.TextColor) + RTFKeyWords.COLOR_END;
            }
        }

        if (CurrentParagraphStyle != null)
        {
            if (CurrentParagraphStyle.CharacterFormat.HasValue(1) || CurrentParagraphStyle.CharacterFormat.HasValue(89))
            {
                if (CurrentParagraphStyle.CharacterFormat.TextColor != Color.Empty)
                    str = RTFKeyWords.COLOR_START + ColorToHex(CurrentParagraphStyle.CharacterFormat.TextColor) + RTFKeyWords.COLOR_END;
            }
        }

        if (currentParagraph != null && currentParagraph.ParaStyle != null)
        {
            CharacterFormat parCharFormat = currentParagraph.ParaStyle.CharacterFormat;
            if (parCharFormat.HasValue(1) || parCharFormat.HasValue(89))
            {
                if (parCharFormat.TextColor != Color.Empty)
                    str = RTFKeyWords.COLOR_START + ColorToHex(parCharFormat.TextColor) + RTFKeyWords.COLOR_END;
            }
        }

        if (fmt.CharStyle != null)
        {
            CharacterFormat charFormat = fmt.CharStyle.CharacterFormat;
            if (charFormat.HasValue(1) || charFormat.HasValue(89))
            {
                if (charFormat.TextColor != Color.Empty)
                    str = RTFKeyWords.COLOR_START + ColorToHex(charFormat.TextColor) + RTFKeyWords.COLOR_END;
            }
        }

        if (fmt.HasValue(1) || fmt.HasValue(89))
        {
            if (fmt.TextColor != Color.Empty)
                str = RTFKeyWords.COLOR_START + ColorToHex(fmt.TextColor) + RTFKeyWords.COLOR_END;
        }

        return str;
    }

    /// <summary>
    /// Wraps the spacing value in CHAR_SPACING on both sides. Unlike the color builder,
    /// CurrentParagraphStyle is not consulted here.
    /// </summary>
    private string BuildSpacingStyle(CharacterFormat fmt)
    {
        String str = String.Empty;
        if (fmt.Document.DefCharFormat != null)
            if (fmt.Document.DefCharFormat.HasValue(18))
                str = RTFKeyWords.CHAR_SPACING + XmlConvert.ToString(fmt.Document.DefCharFormat.CharacterSpacing) + RTFKeyWords.CHAR_SPACING;
        if (currentParagraph != null && currentParagraph.ParaStyle != null
            && currentParagraph.ParaStyle.CharacterFormat.HasValue(18))
        {
            str = RTFKeyWords.CHAR_SPACING + XmlConvert.ToString(currentParagraph.ParaStyle.CharacterFormat.CharacterSpacing) + RTFKeyWords.CHAR_SPACING;
        }
        if (fmt != null && fmt.CharStyle != null && fmt.CharStyle.CharacterFormat.HasValue(18))
        {
            str = RTFKeyWords.CHAR_SPACING + XmlConvert.ToString(fmt.CharStyle.CharacterFormat.CharacterSpacing) + RTFKeyWords.CHAR_SPACING;
        }
        // The run's own spacing replaces inherited values only when it is positive, so an explicit
        // zero or negative value on the run keeps the style's spacing.
        if (fmt.HasValue(18) && fmt.CharacterSpacing > 0)
            str = RTFKeyWords.CHAR_SPACING + XmlConvert.ToString(fmt.CharacterSpacing) + RTFKeyWords.CHAR_SPACING;

        return str;
    }

    /// <summary>
    /// Tags are concatenated in the fixed order name, size, effect; color and spacing are not part
    /// of this string.
    /// </summary>
    private string BuildRunStyle(CharacterFormat fmt)
    {
        StringBuilder str = new StringBuilder();
        str.Append(BuildFontNameStyle(fmt));
        str.Append(BuildFontSizeStyle(fmt));
        str.Append(BuildTextEffectStyle(fmt));
        return str.ToString();
    }

    /// <summary>
    /// Resolves the size as document default, then paragraph style chain (or
    /// CurrentParagraphStyle), then character style, then the run. For example, a default of 11, a
    /// paragraph style whose base supplies 14 and a run with its own 12 produce a tag holding 12.
    /// No tag is emitted when the result is zero.
    /// </summary>
    private string BuildFontSizeStyle(CharacterFormat fmt)
    {
        StringBuilder docTag = new StringBuilder();
        float val = 0;
        if (fmt.Document.DefCharFormat != null)
        {
            val = GetFontSize(fmt.Document.DefCharFormat, val);
        }
        if (currentParagraph != null && currentParagraph.ParaStyle != null)
        {
            // val is cleared so the loop stops at the first style in the base chain that yields a
            // non-zero size; the document default is kept aside to restore if none does.
            float savedVal = val;
            val = 0;
            for (ParagraphStyle style = currentParagraph.ParaStyle; style != null; style = style.BaseStyle)
            {
                val = GetFontSize(style.CharacterFormat, val);
                if (val != 0)
                    break;
            }
            if (val == 0)
                val = savedVal;
        }
        else if (CurrentParagraphStyle != null)
        {
            val = GetFontSize(CurrentParagraphStyle.CharacterFormat, val);
        }
        if (fmt.CharStyle != null)
        {
            val = GetFontSize(fmt.CharStyle.CharacterFormat, val);
        }
        if (fmt != null)
        {
            val = GetFontSize(fmt, val);
        }
        if (val > 0)
        {
            docTag.Append(RTFKeyWords.FONT_SIZE + XmlConvert.ToString(val) + RTFKeyWords.FONT_SIZE);
        }
        return docTag.ToString();
    }

    /// <summary>
    /// Returns fmt.FontSize if the size key is set on fmt or on any format in its BaseFormat chain;
    /// otherwise, or when the run is subscript or superscript, the incoming val is passed through
    /// unchanged.
    /// </summary>
    private float GetFontSize(CharacterFormat fmt, float val)
    {
        bool hasSize = false;
        FormatBase baseFmt = fmt;
        // The loop stops as soon as one level reports the key, so deeper base formats are not
        // visited.
        while (baseFmt != null && !hasSize)
        {
            hasSize = baseFmt.HasValue(3);
            baseFmt = baseFmt.BaseFormat;
        }
        if (hasSize && fmt.SubSuperScript == SubSuperScriptType.None)
            val = fmt.FontSize;
        return val;
    }

    /// <summary>
    /// Same layering as the size builder; the paragraph loop stops at the first style with a font
    /// name key, and an empty name anywhere means no tag.
    /// </summary>
    private string BuildFontNameStyle(CharacterFormat fmt)
    {
        StringBuilder str = new StringBuilder();
        string docTag = string.Empty;

        if (fmt.Document.DefCharFormat != null)
        {
            docTag = GetFontName(fmt.Document.DefCharFormat, docTag);
        }

        if (currentParagraph != null && currentParagraph.ParaStyle != null)
        {
            string savedTag = docTag;
            docTag = string.Empty;
            for (ParagraphStyle style = currentParagraph.ParaStyle; style != null; style = style.BaseStyle)
            {
                docTag = GetFontName(style.CharacterFormat, docTag);
                if (docTag != string.Empty)
                    break;
            }
            if (docTag == string.Empty)
                docTag = savedTag;
        }
        else if (CurrentParagraphStyle != null)
        {
            docTag = GetFontName(CurrentParagraphStyle.CharacterFormat, docTag);
        }

        if (fmt.CharStyle != null)
        {
            docTag = GetFontName(fmt.CharStyle.CharacterFormat, docTag);
        }

        if (fmt != null)
        {
            docTag = GetFontName(fmt, docTag);
        }

        if (!String.IsNullOrEmpty(docTag))
        {
            str.Append(RTFKeyWords.FONT_NAME + docTag + RTFKeyWords.FONT_NAME);
        }

        return str.ToString();
    }

    /// <summary>
    /// Overrides the running name only where this format sets the name key, so layers without it
    /// keep the earlier name.
    /// </summary>
    private string GetFontName(CharacterFormat fmt, string docTag)
    {
        if (fmt.HasValue(2))
        {
            docTag = fmt.FontName;
        }
        return docTag;
    }

    /// <summary>
    /// Same layering again, applied to the emboss and outline flags resolved by GetTextEffect.
    /// </summary>
    private String BuildTextEffectStyle(CharacterFormat fmt)
    {
        StringBuilder str = new StringBuilder();
        String tempStr = String.Empty;

        if (fmt.Document.DefCharFormat != null)
        {
            tempStr = GetTextEffect(fmt.Document.DefCharFormat, tempStr);
        }

        if (currentParagraph != null && currentParagraph.ParaStyle != null)
        {
            String savedStr = tempStr;
            tempStr = String.Empty;
            for (ParagraphStyle style = currentParagraph.ParaStyle; style != null; style = style.BaseStyle)
            {
                tempStr = GetTextEffect(style.CharacterFormat, tempStr);
                // An explicit "off" on a derived style also yields an empty string, so the loop
                // keeps walking to base styles and may end up restoring the document default.
                if (tempStr != String.Empty)
                    break;
            }
            if (tempStr == String.Empty)
                tempStr = savedStr;
        }
        else if (CurrentParagraphStyle != null)
        {
            tempStr = GetTextEffect(CurrentParagraphStyle.CharacterFormat, tempStr);
        }

        if (fmt.CharStyle != null)
        {
            tempStr = GetTextEffect(fmt.CharStyle.CharacterFormat, tempStr);
        }

        if (fmt != null)
        {
            tempStr = GetTextEffect(fmt, tempStr);
        }

        if (tempStr != String.Empty)
        {
            str.Append(tempStr);
        }
        return str.ToString();
    }

    /// <summary>
    /// Where either effect key is set, the result becomes HIGHTLIGHT_COLOR_START if Emboss or
    /// IsOutLine is true and empty otherwise, so an explicit off clears an inherited effect.
    /// Without either key, s passes through.
    /// </summary>
    private String GetTextEffect(CharacterFormat fmt, string s)
    {
        if (fmt.HasValue(51) || fmt.HasValue(71))
        {
            if (fmt.Emboss || fmt.IsOutLine)
            {
                s = RTFKeyWords.HIGHTLIGHT_COLOR_START;
            }
            else
            {
                s = string.Empty;
            }
        }
        return s;
    }

    /// <summary>
    /// Masks the ARGB value before formatting it with RTF_COLOR and prefixing RTF_COLOR.
    /// </summary>
    private string ColorToHex(System.Drawing.Color color)
    {
        return RTFKeyWords.RTF_COLOR + ((color.ToArgb() & 16777215)).ToString(RTFKeyWords.RTF_COLOR);
    }

    /// <summary>
    /// Writes onValue when the flag is true. When it is false, offValue is written only if the key
    /// is explicitly present, so an inherited or unset flag adds nothing.
    /// </summary>
    private void AppendToggleTag(short switchType, string onValue, string offValue, CharacterFormat charFormat, StringBuilder docTags)
    {
        bool value = charFormat.GetBoolValue(switchType);
        if (value)
        {
            docTags.Append(onValue);
            return;
        }

        if (charFormat.HasKey(switchType))
            docTags.Append(offValue);
    }

    /// <summary>
    /// Returns half the font size, for example 24 gives 12, and falls back to 8 when the size is 1
    /// or less.
    /// </summary>
    private float GetHalfFontSize(CharacterFormat fmt)
    {
        if (fmt.FontSize > 1)
        {
            return fmt.FontSize / 2;
        }
        return 8;
    }

    /// <summary>
    /// Appends the four sides in the order top, left, right, bottom into the caller's builder.
    /// </summary>
    private string BuildBorders(Borders borders, StringBuilder docTags, bool isClipboard)
    {
        //top
        AppendBorderAttributes(RTFKeyWords.TOP_BORDER, borders.Top, docTags, isClipboard);

        //left
        AppendBorderAttributes(RTFKeyWords.LEFT_BORDER, borders.Left, docTags, isClipboard);

        //right
        AppendBorderAttributes(RTFKeyWords.RIGHT_BORDER, borders.Right, docTags, isClipboard);

        //bottom
        AppendBorderAttributes(RTFKeyWords.BOTTOM_BORDER, borders.Bottom, docTags, isClipboard);

        // The returned string is the whole builder, including any tags the caller had already
        // appended.
        return docTags.ToString();
    }
}
