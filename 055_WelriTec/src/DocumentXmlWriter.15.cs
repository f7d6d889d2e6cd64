/*
 * Builds style text for a character run by resolving each property through a cascade: the
 * document's default character format, then the paragraph style, then the run's character style,
 * then the run's own format, with each later source that sets the property overwriting the value
 * so far. The paragraph step reads the writer's currentParagraph and paragraphStyle fields, so
 * these must be set for the paragraph being written before any of these methods run.
 * BuildCharacterStyle joins the font name, size and text effect results. The small Get helpers
 * take the value found so far and return either the format's own setting or that value unchanged.
 */
using WelriTec.Collections;
using WelriTec;
using WelriTec.Documents;
using WelriTec.Fields;
using WelriTec.Formatting;
using WelriTec.Interface;
using System.Drawing;
using System.Text;
using System.Xml;

internal partial class DocumentXmlWriter
{
    /// <summary>
    /// Resolves text color with the last matching source winning. A source counts only when key 1
    /// or 89 is set and its color is not Color.Empty. Unlike the font methods, both the
    /// paragraphStyle field and the current paragraph's style are checked in turn. The result is
    /// empty when no source sets a color.
    /// </summary>
    private string GetColorCss(CharacterFormat charFormat)
    {
        string style = string.Empty;
        CharacterFormat format = null;
        CharacterFormat format1 = null;
        CharacterFormat defFormat = charFormat.Document.DefCharFormat;
        if (defFormat != null && (defFormat.HasValue(1) || defFormat.HasValue(89)) && defFormat.TextColor != Color.Empty)
        {
            style = "" + this.ColorToHex(defFormat.TextColor) + "";
        }
        if (paragraphStyle != null)
        {
            format = paragraphStyle.CharacterFormat;
            if ((format.HasValue(1) || format.HasValue(89)) && format.TextColor != Color.Empty)
            {
                style = "" + this.ColorToHex(format.TextColor) + "";
            }
        }
        if (currentParagraph != null && currentParagraph.ParaStyle != null)
        {
            format1 = currentParagraph.ParaStyle.CharacterFormat;
            if ((format1.HasValue(1) || format1.HasValue(89)) && format1.TextColor != Color.Empty)
            {
                style = "" + this.ColorToHex(format1.TextColor) + "";
            }
        }
        if (charFormat.CharStyle != null)
        {
            format1 = charFormat.CharStyle.CharacterFormat;
            if ((format1.HasValue(1) || format1.HasValue(89)) && format1.TextColor != Color.Empty)
            {
                style = "" + this.ColorToHex(format1.TextColor) + "";
            }
        }
        if ((charFormat.HasValue(1) || charFormat.HasValue(89)) && charFormat.TextColor != Color.Empty)
        {
            style = "" + this.ColorToHex(charFormat.TextColor) + "";
        }
        return style;
    }

    private string GetSpacingCss(CharacterFormat charFormat)
    {
        // The spacing cascade has no paragraphStyle field step. The run's own value is used only
        // when it is above zero, so a run with spacing 0 keeps an inherited 2.
        string str1 = string.Empty;
        if (charFormat.Document.DefCharFormat != null && charFormat.Document.DefCharFormat.HasValue(18))
        {
            str1 = "" + XmlConvert.ToString(charFormat.Document.DefCharFormat.CharacterSpacing) + "";
        }
        if (currentParagraph != null && currentParagraph.ParaStyle != null && currentParagraph.ParaStyle.CharacterFormat.HasValue(18))
        {
            str1 = "" + XmlConvert.ToString(currentParagraph.ParaStyle.CharacterFormat.CharacterSpacing) + "";
        }
        if (charFormat.CharStyle != null && charFormat.CharStyle.CharacterFormat.HasValue(18))
        {
            str1 = "" + XmlConvert.ToString(charFormat.CharStyle.CharacterFormat.CharacterSpacing) + "";
        }
        if (charFormat.HasValue(18) && charFormat.CharacterSpacing > 0)
        {
            str1 = "" + XmlConvert.ToString(charFormat.CharacterSpacing) + "";
        }
        return str1.ToString();
    }

    private string GetFontSizeCss(CharacterFormat charFormat)
    {
        // When the current paragraph has a style, its BaseStyle chain is walked until one level
        // yields a nonzero size. Example: the paragraph style sets no size and its base sets 12,
        // so the result is 12.
        StringBuilder builder = new StringBuilder();
        float fontSize = 0f;
        if (charFormat.Document.DefCharFormat != null)
        {
            fontSize = this.GetFontSize(charFormat.Document.DefCharFormat, fontSize);
        }
        if (currentParagraph != null && currentParagraph.ParaStyle != null)
        {
            float previousSize = fontSize;
            // Resetting to zero lets the loop tell a style that sets a size from the carried-in
            // default. The default is restored below if no level in the chain sets one.
            fontSize = 0f;
            ParagraphStyle style = currentParagraph.ParaStyle;
            while (style != null)
            {
                fontSize = this.GetFontSize(style.CharacterFormat, fontSize);
                if (fontSize != 0f)
                {
                    break;
                }
                style = style.BaseStyle;
            }
            if (fontSize == 0f)
            {
                fontSize = previousSize;
            }
        }
        else if (paragraphStyle != null)
        {
            fontSize = this.GetFontSize(paragraphStyle.CharacterFormat, fontSize);
        }
        if (charFormat.CharStyle != null)
        {
            fontSize = this.GetFontSize(charFormat.CharStyle.CharacterFormat, fontSize);
        }
        if (charFormat != null)
        {
            fontSize = this.GetFontSize(charFormat, fontSize);
        }
        // A size that is still zero after every source emits nothing.
        if (fontSize > 0f)
        {
            builder.Append("" + XmlConvert.ToString(fontSize) + "");
        }
        return builder.ToString();
    }

    /// <summary>
    /// Key 3 is looked for on this format and then up its BaseFormat chain, but the size is always
    /// read from this format. Sub- and superscript runs keep the size passed in, as does any format
    /// without the key.
    /// </summary>
    private float GetFontSize(CharacterFormat characterFormat, float fontsize)
    {
        bool flag = false;
        FormatBase format = characterFormat;
        while (format != null && !flag)
        {
            flag = format.HasValue(3);
            format = format.BaseFormat;
        }
        if (flag && characterFormat.SubSuperScript == SubSuperScript.None)
        {
            fontsize = characterFormat.FontSize;
        }
        return fontsize;
    }

    private string GetFontNameCss(CharacterFormat charFormat)
    {
        // Follows the same cascade and BaseStyle walk as GetFontSizeCss, with string.Empty
        // standing for "no name found yet."
        StringBuilder builder = new StringBuilder();
        string fontName = string.Empty;
        if (charFormat.Document.DefCharFormat != null)
        {
            fontName = this.GetFontName(charFormat.Document.DefCharFormat, fontName);
        }
        if (currentParagraph != null && currentParagraph.ParaStyle != null)
        {
            string previousName = fontName;
            fontName = string.Empty;
            ParagraphStyle style = currentParagraph.ParaStyle;
            while (style != null)
            {
                fontName = this.GetFontName(style.CharacterFormat, fontName);
                if (fontName != string.Empty)
                {
                    break;
                }
                style = style.BaseStyle;
            }
            if (fontName == string.Empty)
            {
                fontName = previousName;
            }
        }
        else if (paragraphStyle != null)
        {
            fontName = this.GetFontName(paragraphStyle.CharacterFormat, fontName);
        }
        if (charFormat.CharStyle != null)
        {
            fontName = this.GetFontName(charFormat.CharStyle.CharacterFormat, fontName);
        }
        if (charFormat != null)
        {
            fontName = this.GetFontName(charFormat, fontName);
        }
        if (!string.IsNullOrEmpty(fontName))
        {
            builder.Append("" + fontName + "");
        }
        return builder.ToString();
    }

    /// <summary>
    /// Concatenates font name, size and text effect in that order. Color and spacing are not part
    /// of this result.
    /// </summary>
    private string BuildCharacterStyle(CharacterFormat A_0)
    {
        StringBuilder builder = new StringBuilder();
        builder.Append(this.GetFontNameCss(A_0));
        builder.Append(this.GetFontSizeCss(A_0));
        builder.Append(this.GetTextEffectCss(A_0));
        return builder.ToString();
    }

    private string GetFontName(CharacterFormat charFormat, string fontName)
    {
        // Only this format's own key 2 is checked. Unlike GetFontSize, there is no walk up
        // BaseFormat.
        if (charFormat.HasValue(2))
        {
            fontName = charFormat.FontName;
        }
        return fontName;
    }

    private string GetTextEffectCss(CharacterFormat charFormat)
    {
        // Uses the same cascade and BaseStyle walk as GetFontSizeCss and GetFontNameCss.
        StringBuilder builder = new StringBuilder();
        string textEffect = string.Empty;
        if (charFormat.Document.DefCharFormat != null)
        {
            textEffect = this.GetTextEffect(charFormat.Document.DefCharFormat, textEffect);
        }
        if (currentParagraph != null && currentParagraph.ParaStyle != null)
        {
            string previousEffect = textEffect;
            textEffect = string.Empty;
            ParagraphStyle style = currentParagraph.ParaStyle;
            while (style != null)
            {
                textEffect = this.GetTextEffect(style.CharacterFormat, textEffect);
                if (textEffect != string.Empty)
                {
                    break;
                }
                style = style.BaseStyle;
            }
            if (textEffect == string.Empty)
            {
                textEffect = previousEffect;
            }
        }
        else if (paragraphStyle != null)
        {
            textEffect = this.GetTextEffect(paragraphStyle.CharacterFormat, textEffect);
        }
        if (charFormat.CharStyle != null)
        {
            textEffect = this.GetTextEffect(charFormat.CharStyle.CharacterFormat, textEffect);
        }
        if (charFormat != null)
        {
            textEffect = this.GetTextEffect(charFormat, textEffect);
        }
        if (textEffect != string.Empty)
        {
            builder.Append(textEffect);
        }
        return builder.ToString();
    }

    private string GetTextEffect(CharacterFormat charFormat, string textEffect)
    {
        // A format with key 51 or 71 decides the effect itself. Emboss or outline sets the effect,
        // and otherwise the value is reset to string.Empty so that a format turning both off
        // overrides an inherited effect.
        if (charFormat.HasValue(51) || charFormat.HasValue(71))
        {
            if (charFormat.Emboss || charFormat.IsOutLine)
            {
                textEffect = "";
            }
            else
            {
                textEffect = string.Empty;
            }
        }
        return textEffect;
    }

    private string ColorToHex(Color color)
    {
        string prefix = "";
        // Masking with 0xFFFFFF drops the alpha byte and keeps red, green and blue. Opaque red,
        // ARGB 0xFFFF0000, becomes 0xFF0000.
        int rgb = color.ToArgb() & 0xFFFFFF;
        return prefix + rgb.ToString("");
    }

    private void AppendStyleProperty(short A_0, string A_1, string A_2, CharacterFormat A_3, StringBuilder A_4)
    {
        // A_1 is appended when key A_0 is set directly on A_3. Otherwise A_2 is appended when
        // ContainsKeyInDocument finds the key. When neither finds it, nothing is appended.
        if (A_3.ContainsKey(A_0))
        {
            A_4.Append(A_1);
        }
        else if (A_3.ContainsKeyInDocument(A_0))
        {
            A_4.Append(A_2);
        }
    }

    private float GetScriptFontSize(CharacterFormat charFormat)
    {
        // Script text gets half the run's size, so 12 gives 6. Sizes of 1 or less fall back to 8.
        if (charFormat.FontSize > 1f)
        {
            return charFormat.FontSize / 2f;
        }
        return 8f;
    }

    private string AppendBorderStyles(Borders A_0, StringBuilder A_1, bool A_2)
    {
        // The four sides go into the same builder in the order top, left, right, bottom, and A_2
        // is passed through to each call.
        this.AppendBorderProperty("", A_0.Top, A_1, A_2);
        this.AppendBorderProperty("", A_0.Left, A_1, A_2);
        this.AppendBorderProperty("", A_0.Right, A_1, A_2);
        this.AppendBorderProperty("", A_0.Bottom, A_1, A_2);
        // The builder's entire contents are returned, including anything it held before this call.
        return A_1.ToString();
    }
}
