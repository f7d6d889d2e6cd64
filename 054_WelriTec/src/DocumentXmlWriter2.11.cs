/*
 * Builds an inline style string for one text run from its character format, layered over the
 * document's default format, the current paragraph style and the run's character style. ToCssStyle
 * is the entry point: it appends pieces from the spacing, color, run, background, toggle, script
 * and decoration helpers in a fixed order, then a direction piece. The script, decoration and
 * background helpers read the writer's CurrentParagraphStyle and currentParagraph fields, so these
 * must describe the paragraph being written before ToCssStyle is called.
 */
using System;
using System.Drawing;
using System.Text;
using System.Xml;
using Spire.CompoundFile.Doc;
using WelriTec.Documents;
using WelriTec.Formatting;

internal partial class DocumentXmlWriter2
{
    /// <summary>
    /// The append order fixes the order of the pieces in the result. The shown helpers return empty
    /// or null text when they have nothing to add, and StringBuilder.Append of null adds nothing,
    /// so a missing property leaves no trace.
    /// </summary>
    private string ToCssStyle(CharacterFormat characterFormat)
    {
        StringBuilder stringBuilder = new StringBuilder();
        stringBuilder.Append(BuildSpacingStyle(characterFormat));
        stringBuilder.Append(BuildColorStyle(characterFormat));
        stringBuilder.Append(BuildRunStyle(characterFormat));
        stringBuilder.Append(BuildBackgroundCss(characterFormat));
        AppendToggleTag(54, ClipboardData.CudA, ClipboardData.CudA, characterFormat, stringBuilder);
        AppendToggleTag(4, ClipboardData.CudA, ClipboardData.CudA, characterFormat, stringBuilder);
        // Six toggle keys are written through the same builder. This call, for key 53, is the only
        // one that passes an empty third text instead of the shared fixed text.
        AppendToggleTag(53, ClipboardData.CudA, string.Empty, characterFormat, stringBuilder);
        AppendToggleTag(5, ClipboardData.CudA, ClipboardData.CudA, characterFormat, stringBuilder);
        AppendToggleTag(55, ClipboardData.CudA, ClipboardData.CudA, characterFormat, stringBuilder);
        AppendToggleTag(6, ClipboardData.CudA, ClipboardData.CudA, characterFormat, stringBuilder);
        stringBuilder.Append(GetEffectiveScriptCss(characterFormat));
        stringBuilder.Append(GetEffectiveStyleCss(characterFormat));
        // Bidi is checked first, and key 58 is consulted only for runs that are not Bidi. When
        // neither holds, no direction piece is written.
        if (characterFormat.Bidi)
        {
            string direction = ClipboardData.CudA;
            stringBuilder.AppendFormat(ClipboardData.CudA, direction);
        }
        else if (characterFormat.HasValue(58))
        {
            string direction = ClipboardData.CudA;
            stringBuilder.AppendFormat(ClipboardData.CudA, direction);
        }
        return stringBuilder.ToString();
    }

    private string GetEffectiveStyleCss(CharacterFormat characterFormat)
    {
        string css = string.Empty;
        if (characterFormat.Document.DefCharFormat != null)
        {
            css = BuildFontDecorations(characterFormat.Document.DefCharFormat);
        }
        if (CurrentParagraphStyle != null)
        {
            css = BuildFontDecorations(CurrentParagraphStyle.CharacterFormat);
        }
        if (currentParagraph != null && currentParagraph.ParaStyle != null)
        {
            css = BuildFontDecorations(currentParagraph.ParaStyle.CharacterFormat);
        }
        if (characterFormat.CharStyle != null)
        {
            css = BuildFontDecorations(characterFormat.CharStyle.CharacterFormat);
        }
        // The run's own format is passed last. characterFormat is already dereferenced above, so
        // BuildFontDecorations does not take its null branch on this call.
        css = BuildFontDecorations(characterFormat);
        return css;
    }

    /// <summary>
    /// Returns null only for a null format. Otherwise it returns empty text unless key 7 is set,
    /// some underline or strike is on, and the current paragraph is not empty text.
    /// </summary>
    private string BuildFontDecorations(CharacterFormat characterFormat)
    {
        if (characterFormat == null)
        {
            return null;
        }
        StringBuilder stringBuilder = new StringBuilder();
        if (!characterFormat.HasValue(7))
        {
            return stringBuilder.ToString();
        }
        if (characterFormat.UnderlineStyle == UnderlineStyle.None && !characterFormat.DoubleStrike && !characterFormat.IsStrikeout)
        {
            return stringBuilder.ToString();
        }
        // A current paragraph whose Text is exactly "" gets no decoration. With no current
        // paragraph, this check is skipped.
        if (currentParagraph != null && currentParagraph.Text == "")
        {
            return stringBuilder.ToString();
        }
        // Opening and closing texts wrap the underline part and the strike part. For example,
        // underline with DoubleStrike appends the opening text, underline part, strike part and
        // closing text. DoubleStrike and IsStrikeout share one part, so having both on appends
        // that part once.
        stringBuilder.Append(ClipboardData.CudA);
        if (characterFormat.UnderlineStyle != UnderlineStyle.None)
        {
            stringBuilder.Append(ClipboardData.CudA);
        }
        if (characterFormat.DoubleStrike || characterFormat.IsStrikeout)
        {
            stringBuilder.Append(ClipboardData.CudA);
        }
        stringBuilder.Append(ClipboardData.CudA);
        return stringBuilder.ToString();
    }

    private string GetEffectiveScriptCss(CharacterFormat characterFormat)
    {
        string css = string.Empty;
        if (characterFormat.Document.DefCharFormat != null)
        {
            css = BuildVerticalAlignCss(characterFormat.Document.DefCharFormat);
        }
        if (CurrentParagraphStyle != null)
        {
            css = BuildVerticalAlignCss(CurrentParagraphStyle.CharacterFormat);
        }
        if (currentParagraph != null && currentParagraph.ParaStyle != null)
        {
            css = BuildVerticalAlignCss(currentParagraph.ParaStyle.CharacterFormat);
        }
        if (characterFormat.CharStyle != null)
        {
            css = BuildVerticalAlignCss(characterFormat.CharStyle.CharacterFormat);
        }
        // The run's own format is passed last. As with the decorations, characterFormat is
        // non-null here because it was dereferenced above.
        css = BuildVerticalAlignCss(characterFormat);
        return css;
    }

    private string BuildVerticalAlignCss(CharacterFormat characterFormat)
    {
        if (characterFormat == null)
        {
            return string.Empty;
        }
        StringBuilder stringBuilder = new StringBuilder();
        // Key 10 must be set on the format. Otherwise the result is empty, as it is for a null
        // format or a script value that is neither SubScript nor SuperScript.
        if (!characterFormat.HasValue(10))
        {
            return string.Empty;
        }
        if (characterFormat.SubSuperScript == SubSuperScript.SubScript)
        {
            stringBuilder.Append(ClipboardData.CudA);
            // The number is GetHalfFontSize divided by 12, rounded to two decimals and written by
            // XmlConvert in invariant form. For example, 21 gives 1.75 and 24 gives 2. The
            // superscript branch uses the same formula with its own fixed texts.
            stringBuilder.Append(ClipboardData.CudA + XmlConvert.ToString(Math.Round(GetHalfFontSize(characterFormat) / 12f, 2)) + ClipboardData.CudA);
        }
        else if (characterFormat.SubSuperScript == SubSuperScript.SuperScript)
        {
            stringBuilder.Append(ClipboardData.CudA);
            stringBuilder.Append(ClipboardData.CudA + XmlConvert.ToString(Math.Round(GetHalfFontSize(characterFormat) / 12f, 2)) + ClipboardData.CudA);
        }
        return stringBuilder.ToString();
    }

    private string BuildBackgroundCss(CharacterFormat characterFormat)
    {
        // Five layers are applied from broadest to narrowest: document default,
        // CurrentParagraphStyle, the current paragraph's ParaStyle, the run's CharStyle, then the
        // run itself. A later layer replaces css only when it yields a color, so a layer without
        // one keeps the earlier value.
        string css = string.Empty;
        if (characterFormat.Document.DefCharFormat != null)
        {
            CharacterFormat defaultFormat = characterFormat.Document.DefCharFormat;
            // A layer is considered only if key 63, 9 or 100 is set on it. HighlightColor wins
            // over TextBackgroundColor, and Color.Empty or Color.White counts as no color, so a
            // white highlight falls through to the background color.
            if (defaultFormat.HasValue(63) || defaultFormat.HasValue(9) || defaultFormat.HasValue(100))
            {
                if (defaultFormat.HighlightColor != Color.Empty && defaultFormat.HighlightColor != Color.White)
                {
                    css = ClipboardData.CudA + ColorToHex(defaultFormat.HighlightColor) + ClipboardData.CudA;
                }
                else if (defaultFormat.TextBackgroundColor != Color.Empty && defaultFormat.TextBackgroundColor != Color.White)
                {
                    css = ClipboardData.CudA + ColorToHex(defaultFormat.TextBackgroundColor) + ClipboardData.CudA;
                }
            }
        }
        if (CurrentParagraphStyle != null)
        {
            CharacterFormat styleFormat = CurrentParagraphStyle.CharacterFormat;
            if (styleFormat.HasValue(63) || styleFormat.HasValue(9) || styleFormat.HasValue(100))
            {
                if (styleFormat.HighlightColor != Color.Empty && styleFormat.HighlightColor != Color.White)
                {
                    css = ClipboardData.CudA + ColorToHex(styleFormat.HighlightColor) + ClipboardData.CudA;
                }
                else if (styleFormat.TextBackgroundColor != Color.Empty && styleFormat.TextBackgroundColor != Color.White)
                {
                    css = ClipboardData.CudA + ColorToHex(styleFormat.TextBackgroundColor) + ClipboardData.CudA;
                }
            }
        }
        // CurrentParagraphStyle and currentParagraph.ParaStyle are separate layers. When both give
        // a color, this one wins because it comes later.
        if (currentParagraph != null && currentParagraph.ParaStyle != null)
        {
            CharacterFormat paragraphFormat = currentParagraph.ParaStyle.CharacterFormat;
            if (paragraphFormat.HasValue(63) || paragraphFormat.HasValue(9) || paragraphFormat.HasValue(100))
            {
                if (paragraphFormat.HighlightColor != Color.Empty && paragraphFormat.HighlightColor != Color.White)
                {
                    css = ClipboardData.CudA + ColorToHex(paragraphFormat.HighlightColor) + ClipboardData.CudA;
                }
                else if (paragraphFormat.TextBackgroundColor != Color.Empty && paragraphFormat.TextBackgroundColor != Color.White)
                {
                    css = ClipboardData.CudA + ColorToHex(paragraphFormat.TextBackgroundColor) + ClipboardData.CudA;
                }
            }
        }
        if (characterFormat.CharStyle != null)
        {
            CharacterFormat charStyleFormat = characterFormat.CharStyle.CharacterFormat;
            if (charStyleFormat.HasValue(63) || charStyleFormat.HasValue(9) || charStyleFormat.HasValue(100))
            {
                if (charStyleFormat.HighlightColor != Color.Empty && charStyleFormat.HighlightColor != Color.White)
                {
                    css = ClipboardData.CudA + ColorToHex(charStyleFormat.HighlightColor) + ClipboardData.CudA;
                }
                else if (charStyleFormat.TextBackgroundColor != Color.Empty && charStyleFormat.TextBackgroundColor != Color.White)
                {
                    css = ClipboardData.CudA + ColorToHex(charStyleFormat.TextBackgroundColor) + ClipboardData.CudA;
                }
            }
        }
        // The run's own flags are read last, so any qualifying color set directly on the run
        // overrides every style layer.
        if (characterFormat.HasValue(63) || characterFormat.HasValue(9) || characterFormat.HasValue(100))
        {
            if (characterFormat.HighlightColor != Color.Empty && characterFormat.HighlightColor != Color.White)
            {
                css = ClipboardData.CudA + ColorToHex(characterFormat.HighlightColor) + ClipboardData.CudA;
            }
            else if (characterFormat.TextBackgroundColor != Color.Empty && characterFormat.TextBackgroundColor != Color.White)
            {
                css = ClipboardData.CudA + ColorToHex(characterFormat.TextBackgroundColor) + ClipboardData.CudA;
            }
        }
        // Returns empty text when no layer supplies a color other than Empty or White.
        return css;
    }
}
