/*
 * Keeps a font's name, style, size, optional character set, underline kind and display flags, and
 * turns them into a System.Drawing Font. Callers fill it through the Get/Set pairs, may copy it
 * with Duplicate, then call CreateFont. CreateFont merges the underline setting into the style,
 * swaps in a style the family offers, and builds a Font sized in points.
 */
using System;
using System.Drawing;

using MellaRio;

/// <summary>
/// Holds font settings.
/// </summary>
internal class FontSettings : ICloneable
{
    #region Fields

    private string _fontName;
    private FontStyle _fontStyle;
    private float _size;
    /// <summary>
    /// Null makes CreateFont use the Font constructor without a character set argument.
    /// </summary>
    private byte? _characterSet;
    /// <summary>
    /// Any value other than None adds FontStyle.Underline in CreateFont; the specific kind is not
    /// otherwise used there.
    /// </summary>
    private FontUnderlineType _underline;

    private bool _isEnabled;
    private Color _color;
    private bool _isLocked;
    private bool _isVisible;

    #endregion


    #region Accessors

    internal string GetName()
    {
        return _fontName;
    }

    internal void SetName(string value)
    {
        _fontName = value;
    }

    internal FontStyle GetStyle()
    {
        return _fontStyle;
    }

    internal void SetStyle(FontStyle value)
    {
        _fontStyle = value;
    }

    internal float GetSize()
    {
        return _size;
    }

    internal void SetSize(float value)
    {
        _size = value;
    }

    internal byte? GetCharSet()
    {
        return _characterSet;
    }

    internal void SetCharSet(byte? value)
    {
        _characterSet = value;
    }

    internal FontUnderlineType GetUnderline()
    {
        return _underline;
    }

    internal void SetUnderline(FontUnderlineType value)
    {
        _underline = value;
    }

    internal bool GetIsEnabled()
    {
        return _isEnabled;
    }

    internal void SetIsEnabled(bool value)
    {
        _isEnabled = value;
    }

    internal Color GetColor()
    {
        return _color;
    }

    internal void SetColor(Color value)
    {
        _color = value;
    }

    internal bool GetIsLocked()
    {
        return _isLocked;
    }

    internal void SetIsLocked(bool value)
    {
        _isLocked = value;
    }

    internal bool GetIsVisible()
    {
        return _isVisible;
    }

    internal void SetIsVisible(bool value)
    {
        _isVisible = value;
    }

    #endregion

    #region ICloneable impl

    object ICloneable.Clone()
    {
        // MemberwiseClone makes a shallow copy: each field value is copied as it stands.
        return MemberwiseClone();
    }

    #endregion

    internal FontSettings Duplicate()
    {
        // Goes through the explicit interface implementation so callers get a typed copy without
        // casting.
        return (FontSettings)((ICloneable)this).Clone();
    }

    internal Font CreateFont()
    {
        FontStyle style = GetStyle();
        // Example: Regular with a non-None underline becomes Underline, which is no longer
        // Regular, so the fallback below is skipped.
        if (GetUnderline() != FontUnderlineType.None)
            style |= FontStyle.Underline;

        try
        {
            // FontFamily throws for a name that is not installed; the empty catch then leaves the
            // style as computed above.
            using (FontFamily family = new FontFamily(GetName()))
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

        byte? charSet = GetCharSet();
        // The character set overload is used only when one was set; both branches interpret the
        // size in points.
        if (charSet.HasValue)
            return new Font(GetName(), GetSize(), style, GraphicsUnit.Point, charSet.Value);

        return new Font(GetName(), GetSize(), style, GraphicsUnit.Point);
    }

    public FontSettings()
    {
    }
}
