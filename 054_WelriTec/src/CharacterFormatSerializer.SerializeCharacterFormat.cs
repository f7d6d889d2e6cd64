/*
 * Builds XML fragments for a run's character formatting by resolving each property through a
 * cascade: the document's DefCharFormat, then the paragraph style (or activeParagraphStyle), then
 * the run's CharStyle, then the run's own format. Each later level that sets a value replaces what
 * earlier levels produced. SerializeCharacterFormat joins the font name, size and effect
 * fragments, while color and spacing have their own entry points. Every method reads the shared
 * currentParagraph and activeParagraphStyle fields, so those must describe the paragraph being
 * written before a call. A property that no level supplies yields an empty string.
 */
using System.Text;
using System.Drawing;
using WelriTec;
using WelriTec.Documents;
using WelriTec.Formatting;
using WelriTec.Fields.Shapes;
using System.Xml;
using WelriTec.Collections;

internal partial class CharacterFormatSerializer
{
    #region 字体
    /// <summary>
    /// A level replaces the color only when it has key 1 or key 89 and a non-empty color, so a
    /// level that sets only one of these keys can still be skipped. activeParagraphStyle is checked
    /// even when currentParagraph exists, and because it comes first, the paragraph's own style
    /// wins.
    /// </summary>
    private string SerializeTextColor(CharacterFormat characterFormat)
    {
        string fontColor = string.Empty;
        CharacterFormat charStyle = null;
        CharacterFormat paraStyle = null;
        CharacterFormat defaultFormat = characterFormat.Document.DefCharFormat;

        if (defaultFormat != null && (defaultFormat.HasValue(1) || defaultFormat.HasValue(89)) && defaultFormat.TextColor != Color.Empty)
            fontColor = "<TextColor>" + FormatColor(defaultFormat.TextColor) + "</TextColor>";

        if (activeParagraphStyle != null && (activeParagraphStyle.CharacterFormat.HasValue(1) || activeParagraphStyle.CharacterFormat.HasValue(89))
            && activeParagraphStyle.CharacterFormat.TextColor != Color.Empty)
            fontColor = "<TextColor>" + FormatColor(activeParagraphStyle.CharacterFormat.TextColor) + "</TextColor>";

        if (currentParagraph != null && currentParagraph.ParaStyle != null)
        {
            paraStyle = currentParagraph.ParaStyle.CharacterFormat;
            if ((paraStyle.HasValue(1) || paraStyle.HasValue(89)) && paraStyle.TextColor != Color.Empty)
                fontColor = "<TextColor>" + FormatColor(paraStyle.TextColor) + "</TextColor>";
        }

        //获取字符样式字符颜色
        if (characterFormat.CharStyle != null)
        {
            charStyle = characterFormat.CharStyle.CharacterFormat;
            if ((charStyle.HasValue(1) || charStyle.HasValue(89)) && charStyle.TextColor != Color.Empty)
                fontColor = "<TextColor>" + FormatColor(charStyle.TextColor) + "</TextColor>";
        }

        if ((characterFormat.HasValue(1) || characterFormat.HasValue(89)) && characterFormat.TextColor != Color.Empty)
            fontColor = "<TextColor>" + FormatColor(characterFormat.TextColor) + "</TextColor>";

        return fontColor;
    }

    //得到字符间距
    private string SerializeCharacterSpacing(CharacterFormat characterFormat)
    {
        string spacing = string.Empty;

        // Default, paragraph style and character style take any spacing under key 18, zero or
        // negative included, but the run's own spacing counts only when it is greater than zero.
        // No activeParagraphStyle level is checked here.
        if (characterFormat.Document.DefCharFormat != null && characterFormat.Document.DefCharFormat.HasValue(18))
            spacing = "<CharacterSpacing>" + XmlConvert.ToString(characterFormat.Document.DefCharFormat.CharacterSpacing) + "</CharacterSpacing>";

        if (currentParagraph != null && currentParagraph.ParaStyle != null && currentParagraph.ParaStyle.CharacterFormat.HasValue(18))
            spacing = "<CharacterSpacing>" + XmlConvert.ToString(currentParagraph.ParaStyle.CharacterFormat.CharacterSpacing) + "</CharacterSpacing>";

        if (characterFormat.CharStyle != null && characterFormat.CharStyle.CharacterFormat.HasValue(18))
            spacing = "<CharacterSpacing>" + XmlConvert.ToString(characterFormat.CharStyle.CharacterFormat.CharacterSpacing) + "</CharacterSpacing>";

        if (characterFormat.HasValue(18) && characterFormat.CharacterSpacing > 0)
            spacing = "<CharacterSpacing>" + XmlConvert.ToString(characterFormat.CharacterSpacing) + "</CharacterSpacing>";

        return spacing;
    }

    //得到字体相关
    private string SerializeCharacterFormat(CharacterFormat characterFormat)
    {
        // The order fixes the element order: FontName, then FontSize, then any effect element.
        StringBuilder stringBuilder = new StringBuilder();
        stringBuilder.Append(SerializeFontName(characterFormat));
        stringBuilder.Append(SerializeFontSize(characterFormat));
        stringBuilder.Append(SerializeTextEffects(characterFormat));
        return stringBuilder.ToString();
    }

    private float HalfFontSize(CharacterFormat characterFormat)
    {
        // Returns half the stored size, for example 21 gives 10.5, and falls back to 8 when the
        // size is 1 or less.
        if (characterFormat.FontSize > 1)
            return characterFormat.FontSize / 2;
        else
            return 8;
    }

    private string SerializeFontSize(CharacterFormat characterFormat)
    {
        StringBuilder stringBuilder = new StringBuilder();
        float fontsize = 0;

        if (characterFormat.Document.DefCharFormat != null)
            fontsize = ResolveFontSize(characterFormat.Document.DefCharFormat, fontsize);

        // The walk starts from 0 so a match can be detected. It climbs BaseStyle until some style
        // yields a non-zero size, and restores the default-format size if none does. For example,
        // with default 10 and a parent style of 12, the result is 12.
        if (currentParagraph != null && currentParagraph.ParaStyle != null)
        {
            float inheritedSize = fontsize;
            fontsize = 0;
            ParagraphStyle style = currentParagraph.ParaStyle;
            while (style != null)
            {
                fontsize = ResolveFontSize(style.CharacterFormat, fontsize);
                if (fontsize != 0)
                    break;
                style = style.BaseStyle;
            }
            if (fontsize == 0)
                fontsize = inheritedSize;
        }
        else if (activeParagraphStyle != null)
        {
            // activeParagraphStyle is used only when there is no current paragraph style.
            fontsize = ResolveFontSize(activeParagraphStyle.CharacterFormat, fontsize);
        }

        if (characterFormat.CharStyle != null)
            fontsize = ResolveFontSize(characterFormat.CharStyle.CharacterFormat, fontsize);

        if (characterFormat != null)
            fontsize = ResolveFontSize(characterFormat, fontsize);

        // A size of 0 or less writes no element.
        if (fontsize > 0)
            stringBuilder.Append("<FontSize>" + XmlConvert.ToString(fontsize) + "</FontSize>");

        return stringBuilder.ToString();
    }

    //获取FontSize遍历
    private float ResolveFontSize(CharacterFormat characterFormat, float fontsize)
    {
        bool hasFontSize = false;
        FormatBase baseFormat = characterFormat;

        // Key 3 counts as set if any format along the BaseFormat chain has it, yet the size read
        // is the passed format's FontSize property.
        while (baseFormat != null && !hasFontSize)
        {
            hasFontSize = baseFormat.HasValue(3);
            baseFormat = baseFormat.BaseFormat;
        }

        // A subscript or superscript format leaves the incoming size unchanged, so its FontSize
        // never overrides an inherited one.
        if (hasFontSize && characterFormat.SubSuperScript == SubSuperScript.None)
            fontsize = characterFormat.FontSize;

        return fontsize;
    }

    private string SerializeFontName(CharacterFormat characterFormat)
    {
        StringBuilder stringBuilder = new StringBuilder();
        string fontname = string.Empty;

        if (characterFormat.Document.DefCharFormat != null)
            fontname = ResolveFontName(characterFormat.Document.DefCharFormat, fontname);

        //遍历样式的FontName,找到则返回
        if (currentParagraph != null && currentParagraph.ParaStyle != null)
        {
            // Same style walk as for size, with an empty name meaning not found. The first style
            // in the BaseStyle chain with key 2 supplies the name.
            string inheritedName = fontname;
            fontname = string.Empty;
            ParagraphStyle style = currentParagraph.ParaStyle;
            while (style != null)
            {
                fontname = ResolveFontName(style.CharacterFormat, fontname);
                if (fontname != string.Empty)
                    break;
                style = style.BaseStyle;
            }
            if (fontname == string.Empty)
                fontname = inheritedName;
        }
        else if (activeParagraphStyle != null)
        {
            fontname = ResolveFontName(activeParagraphStyle.CharacterFormat, fontname);
        }

        if (characterFormat.CharStyle != null)
            fontname = ResolveFontName(characterFormat.CharStyle.CharacterFormat, fontname);

        if (characterFormat != null)
            fontname = ResolveFontName(characterFormat, fontname);

        if (!string.IsNullOrEmpty(fontname))
            stringBuilder.Append("<FontName>" + fontname + "</FontName>");

        return stringBuilder.ToString();
    }

    private string ResolveFontName(CharacterFormat characterFormat, string fontname)
    {
        if (characterFormat.HasValue(2))
            fontname = characterFormat.FontName;
        return fontname;
    }

    private string SerializeTextEffects(CharacterFormat characterFormat)
    {
        StringBuilder strbulider = new StringBuilder();
        string fontstyle = string.Empty;

        if (characterFormat.Document.DefCharFormat != null)
            fontstyle = ResolveTextEffect(characterFormat.Document.DefCharFormat, fontstyle);

        // Same cascade as for size and name. An empty string from ResolveTextEffect counts as no
        // effect, so the walk continues to the base style.
        if (currentParagraph != null && currentParagraph.ParaStyle != null)
        {
            string inheritedStyle = fontstyle;
            fontstyle = string.Empty;
            ParagraphStyle style = currentParagraph.ParaStyle;
            while (style != null)
            {
                fontstyle = ResolveTextEffect(style.CharacterFormat, fontstyle);
                if (fontstyle != string.Empty)
                    break;
                style = style.BaseStyle;
            }
            if (fontstyle == string.Empty)
                fontstyle = inheritedStyle;
        }
        else if (activeParagraphStyle != null)
        {
            fontstyle = ResolveTextEffect(activeParagraphStyle.CharacterFormat, fontstyle);
        }

        if (characterFormat.CharStyle != null)
            fontstyle = ResolveTextEffect(characterFormat.CharStyle.CharacterFormat, fontstyle);

        if (characterFormat != null)
            fontstyle = ResolveTextEffect(characterFormat, fontstyle);

        if (fontstyle != string.Empty)
            strbulider.Append(fontstyle);

        return strbulider.ToString();
    }

    private string ResolveTextEffect(CharacterFormat characterFormat, string fontstyle)
    {
        if (characterFormat.HasValue(51) || characterFormat.HasValue(71))
        {
            // If key 51 or 71 is set, the level decides the effect outright. Emboss or outline
            // gives an Emboss element, and otherwise the string is cleared, which cancels an
            // effect inherited from earlier levels. Without either key, the incoming value passes
            // through.
            if (characterFormat.Emboss || characterFormat.IsOutLine)
                fontstyle = "<Emboss></Emboss>";
            else
                fontstyle = string.Empty;
        }
        return fontstyle;
    }

    private void AppendToggleMarkup(short format, string strStart, string strEnd, CharacterFormat characterFormat, StringBuilder strbulider)
    {
        // Writes strStart when the value is true. It writes strEnd only when the value is false
        // but the key is explicitly present, and nothing when the key is absent, so an unset
        // toggle emits no markup.
        bool value = characterFormat.GetBoolValue(format);
        if (value)
            strbulider.Append(strStart);
        else if (characterFormat.HasKey(format))
            strbulider.Append(strEnd);
    }

    //得到字符颜色
    private string FormatColor(System.Drawing.Color color)
    {
        string prefix = "<RGBColor>";
        // Masking drops the alpha byte and "X6" pads to six hex digits. For example, ARGB
        // 0xFF123456 becomes "<RGBColor>123456", and pure blue gives "0000FF".
        int getrgb = color.ToArgb() & 0x00FFFFFF;
        return prefix + getrgb.ToString("X6");
    }
    #endregion

    #region borders
    //得到字符的边框
    private string AppendBorders(Borders borders, StringBuilder stringBulider, bool value)
    {
        // Borders are written in the order top, left, right, bottom, each with the same flag. The
        // return value is the builder's entire contents, including anything it held before the
        // call.
        WriteBorder("<borderTop>", borders.Top, stringBulider, value);
        WriteBorder("<borderLeft>", borders.Left, stringBulider, value);
        WriteBorder("<borderRight>", borders.Right, stringBulider, value);
        WriteBorder("<boder>Bottom", borders.Bottom, stringBulider, value);
        return stringBulider.ToString();
    }
    #endregion
}
