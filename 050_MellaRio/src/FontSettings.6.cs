/*
 * Stores a font description as plain fields and builds a System.Drawing.Font from it. Callers fill
 * the fields through the Get/Set pairs, can take an independent copy with Duplicate, and then call
 * CreateFont, which reads the values back through the getters. The static helpers convert a
 * spreadsheet font's flags, size and XLS character set into the field types.
 */
using System;
using System.Drawing;
using MellaRio;
using MellaRio.Core.Spreadsheet;
using MellaRio.Core;

internal class FontSettings : ICloneable
{
    #region Fields

    private string name;
    private FontStyle style;
    private float size;
    private byte? charSet;
    private FontUnderlineType underline;
    private bool isOutline;
    private Color textBorderColor;
    private bool isCommentFont;
    private bool isCommentFontReset;
    #endregion

    #region Properties

    internal string GetFontName()
    {
        return name;
    }

    internal void SetFontName(string value)
    {
        name = value;
    }

    internal FontStyle GetFontStyle()
    {
        return style;
    }

    internal void SetFontStyle(FontStyle value)
    {
        style = value;
    }

    internal float GetFontSize()
    {
        return size;
    }

    internal void SetFontSize(float value)
    {
        size = value;
    }

    internal byte? GetCharSet()
    {
        return charSet;
    }

    internal void SetCharSet(byte? value)
    {
        charSet = value;
    }

    internal FontUnderlineType GetUnderlineType()
    {
        return underline;
    }

    internal void SetUnderlineType(FontUnderlineType value)
    {
        underline = value;
    }

    internal bool GetIsVisible()
    {
        return isOutline;
    }

    internal void SetIsVisible(bool value)
    {
        isOutline = value;
    }

    internal Color GetColor()
    {
        return textBorderColor;
    }

    internal void SetColor(Color value)
    {
        textBorderColor = value;
    }

    internal bool GetIsLocked()
    {
        return isCommentFont;
    }

    internal void SetIsLocked(bool value)
    {
        isCommentFont = value;
    }

    internal bool GetIsDefault()
    {
        return isCommentFontReset;
    }

    internal void SetIsDefault(bool value)
    {
        isCommentFontReset = value;
    }

    #endregion

    #region Clone

    /// <summary>
    /// MemberwiseClone copies shallowly, but every field is a value, a nullable value or an
    /// immutable string, so the copy shares no mutable state with the original.
    /// </summary>
    object ICloneable.Clone()
    {
        return MemberwiseClone();
    }

    internal FontSettings Duplicate()
    {
        return (FontSettings)((ICloneable)this).Clone();
    }

    #endregion

    #region Utilities

    /// <summary>
    /// Starts at Regular and ORs in one flag per set property, so a font that is both bold and
    /// italic gives Bold | Italic.
    /// </summary>
    private static FontStyle GetFontStyle(IFont font)
    {
        FontStyle style = FontStyle.Regular;

        if (font.IsBold)
            style |= FontStyle.Bold;
        if (font.IsItalic)
            style |= FontStyle.Italic;
        if (font.IsStrikethrough)
            style |= FontStyle.Strikeout;

        return style;
    }

    private static float CheckSize(double size)
    {
        return Convert.ToSingle(size);
    }

    /// <summary>
    /// Only an XlsFont inner object supplies a character set; any other inner object yields null.
    /// </summary>
    private static byte? GetCharSet(ExcelFont font)
    {
        XlsFont xlsFont = font.GetInnerXLDest() as XlsFont;
        if (xlsFont != null)
            return xlsFont.CharSet;
        return null;
    }

    #endregion

    #region CreateFont

    internal Font CreateFont()
    {
        byte? charSetValue;
        FontStyle style = GetFontStyle();
        FontFamily family = null;

        // Underline is its own type here but a style flag in System.Drawing, so any type other
        // than None adds Underline.
        if (GetUnderlineType() != FontUnderlineType.None)
            style |= FontStyle.Underline;

        // An unknown family name makes the FontFamily constructor throw; the exception is
        // swallowed, so the style keeps its computed value.
        try
        {
            family = new FontFamily(GetFontName());
            // When a family lacks a Regular face, the first available of Bold, Italic and Bold |
            // Italic is used so that the Font constructor does not reject the style; if none of
            // them is available, Regular stays.
            if (style == FontStyle.Regular && !family.IsStyleAvailable(FontStyle.Regular))
            {
                if (family.IsStyleAvailable(FontStyle.Bold))
                    style = FontStyle.Bold;
                else if (family.IsStyleAvailable(FontStyle.Italic))
                    style = FontStyle.Italic;
                else if (family.IsStyleAvailable(FontStyle.Bold | FontStyle.Italic))
                    style = FontStyle.Bold | FontStyle.Italic;
            }
        }
        catch (Exception)
        {
        }
        finally
        {
            // The family is only used to probe styles, so it is disposed on every path.
            if (family != null)
                family.Dispose();
        }

        charSetValue = GetCharSet();

        // Size is in points; the stored character set is passed as the GDI character set only when
        // it is non-null.
        if (charSetValue != null)
            return new Font(GetFontName(), GetFontSize(), style, GraphicsUnit.Point, charSetValue.Value);

        return new Font(GetFontName(), GetFontSize(), style, GraphicsUnit.Point);
    }

    #endregion
}
