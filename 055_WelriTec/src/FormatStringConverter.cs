/*
 * Turns formatting values into text and simple results: underline styles and known colors become
 * strings, colors become their red, green and blue parts, floats become rounded invariant-culture
 * integers. It also answers two questions: whether a paragraph is right-to-left, and what font
 * size the "Normal" style sets. DecodeColorName relies on COMPARE to match colors. StyleIsBidi
 * walks a paragraph format and then its style's chain of base formats. The methods keep no shared
 * state, so they can be called in any order.
 */
using System;
using System.Drawing;
using System.Globalization;
using WelriTec;
using WelriTec.Collections;
using WelriTec.Documents;
using WelriTec.Formatting;
using WelriTec.Interface;

/// <summary>
/// Translates character and paragraph formatting into text values.
/// </summary>
internal partial class FormatStringConverter : IDisposable
{
    /// <summary>
    /// Gets the style name for an underline style.
    /// </summary>
    private string DecodeLineStyle(UnderlineStyle underlineStyle)
    {
        // Each named underline style has its own branch; any style not listed falls through to the
        // return after the switch.
        switch (underlineStyle)
        {
            case UnderlineStyle.Single:
                return ColumnCollection.b("", 0);
            case UnderlineStyle.Words:
                return ColumnCollection.b("", 0);
            case UnderlineStyle.Double:
                return ColumnCollection.b("", 0);
            case UnderlineStyle.Thick:
                return ColumnCollection.b("", 0);
            case UnderlineStyle.Dotted:
                return ColumnCollection.b("", 0);
            case UnderlineStyle.DottedHeavy:
                return ColumnCollection.b("", 0);
            case UnderlineStyle.Dash:
                return ColumnCollection.b("", 0);
            case UnderlineStyle.DashHeavy:
                return ColumnCollection.b("", 0);
            case UnderlineStyle.DashLong:
                return ColumnCollection.b("", 0);
            case UnderlineStyle.DashLongHeavy:
                return ColumnCollection.b("", 0);
            case UnderlineStyle.DotDash:
                return ColumnCollection.b("", 0);
            case UnderlineStyle.DotDashHeavy:
                return ColumnCollection.b("", 0);
            case UnderlineStyle.DotDotDash:
                return ColumnCollection.b("", 0);
            case UnderlineStyle.DotDotDashHeavy:
                return ColumnCollection.b("", 0);
            case UnderlineStyle.Wavy:
                return ColumnCollection.b("", 0);
            case UnderlineStyle.WavyDouble:
                return ColumnCollection.b("", 0);
            case UnderlineStyle.WavyHeavy:
                return ColumnCollection.b("", 0);
        }
        return ColumnCollection.b("", 0);
    }

    // Compares two colors by their red, green and blue components.
    private bool COMPARE(Color first, Color second)
    {

        // Only red, green and blue are compared and alpha is ignored, so Color.FromArgb(128, 0, 0,
        // 0) still counts as equal to Color.Black.
        if (first.R != second.R)
            return false;
        if (first.G != second.G)
            return false;
        if (first.B != second.B)
            return false;

        return true;
    }

    // Maps a known color to its name.
    private string DecodeColorName(Color color)
    {
        string colorName;
        // The colors are tested in order and the first match wins; a color that matches none of
        // them takes the final else branch.
        if (COMPARE(color, Color.Black))
            colorName = ColumnCollection.b("", 6);
        else if (COMPARE(color, Color.Blue))
            colorName = ColumnCollection.b("", 6);
        else if (COMPARE(color, Color.Cyan))
            colorName = ColumnCollection.b("", 6);
        else if (COMPARE(color, Color.DarkBlue))
            colorName = ColumnCollection.b("", 6);
        else if (COMPARE(color, Color.DarkCyan))
            colorName = ColumnCollection.b("", 6);
        else if (COMPARE(color, Color.DarkGray))
            colorName = ColumnCollection.b("", 6);
        else if (COMPARE(color, Color.DarkGreen))
            colorName = ColumnCollection.b("", 6);
        else if (COMPARE(color, Color.DarkMagenta))
            colorName = ColumnCollection.b("", 6);
        else if (COMPARE(color, Color.DarkRed))
            colorName = ColumnCollection.b("", 6);
        else if (COMPARE(color, Color.Green))
            colorName = ColumnCollection.b("", 6);
        else if (COMPARE(color, Color.Gold))
            colorName = ColumnCollection.b("", 6);
        else if (COMPARE(color, Color.YellowGreen))
            colorName = ColumnCollection.b("", 6);
        else if (COMPARE(color, Color.LightGray))
            colorName = ColumnCollection.b("", 6);
        else if (COMPARE(color, Color.Magenta))
            colorName = ColumnCollection.b("", 6);
        else if (COMPARE(color, Color.Red))
            colorName = ColumnCollection.b("", 6);
        else if (COMPARE(color, Color.White))
            colorName = ColumnCollection.b("", 6);
        else if (COMPARE(color, Color.Yellow))
            colorName = ColumnCollection.b("", 6);
        else
            colorName = ColumnCollection.b("", 6);
        return colorName;
    }

    /// <summary>
    /// Rounds a value and writes it with the invariant culture.
    /// </summary>
    public string FormatRounded(float value)
    {
        // Math.Round with no mode rounds halves to even, so 2.5f gives "2" and 3.5f gives "4"; the
        // invariant culture keeps the digits and minus sign the same whatever the current culture
        // is.
        return ((int)Math.Round((double)value)).ToString(CultureInfo.InvariantCulture);
    }

    // Writes the red, green and blue components of a color.
    private string DecodeColorInformation(Color A_0)
    {
        // IsEmpty is true only for Color.Empty, so an explicit black from FromArgb(0, 0, 0) is
        // still written out.
        if (A_0.IsEmpty)
            return string.Empty;

        // Each component is a byte, written with the same format string, in the order red, green,
        // blue.
        var value
             = A_0.R.ToString(ColumnCollection.b("", 16))
             + A_0.G.ToString(ColumnCollection.b("", 16))
             + A_0.B.ToString(ColumnCollection.b("", 16));
        return value;
    }

    // Checks whether the paragraph format or its style chain is right-to-left.
    private bool StyleIsBidi(IParagraphStyle style, ParagraphFormat format)
    {
        // IsBidi is read only at a level where key 1560 is set, and the nearest such level wins:
        // first the paragraph's own format, then its style, then the style's base formats.
        if (format.HasValue(1560))
        {
            return format.IsBidi;
        }

        // With no style to fall back on, an unset direct format means left-to-right.
        if (style == null)
        {
            return false;
        }

        if (style.ParagraphFormat.HasValue(1560))
        {
            return style.ParagraphFormat.IsBidi;
        }

        // The as cast yields null for a base that is not a ParagraphFormat, which ends the walk
        // the same way a missing base does.
        ParagraphFormat paragraphFormat = style.ParagraphFormat.BaseFormat as ParagraphFormat;
        while (paragraphFormat != null)
        {
            if (paragraphFormat.HasValue(1560))
            {
                return paragraphFormat.IsBidi;
            }
            paragraphFormat = paragraphFormat.BaseFormat as ParagraphFormat;
        }
        // No level in the chain set key 1560, so the result is left-to-right; for example, an
        // unset format, an unset style and bases that all lack the key return false.
        return false;
    }

    /// <summary>
    /// Gets the font size of the default style when it is set there.
    /// </summary>
    /// <param name="document">The document<see cref="Document" /></param>
    /// <param name="fontStyle">The fontStyle<see cref="short" /></param>
    /// <returns>The <see cref="float" /></returns>
    private float ComputeHeightOfADocument(Document document, short fontStyle)
    {
        // The style is looked up by its literal name, so a document with no style of that name
        // gives the default result.
        Style style = document.Styles.FindByName("Normal");

        float heightOfADocument = 0f;
        // The key tested is the caller's fontStyle, but the value read is always FontSize.
        if (style != null && style.CharacterFormat.HasValue(fontStyle))
        {
            heightOfADocument = style.CharacterFormat.FontSize;
        }

        // A result of 0 covers both a missing style and an unset key, and callers cannot tell
        // these apart.
        return heightOfADocument;
    }
}
