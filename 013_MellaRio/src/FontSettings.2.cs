/*
 * Turns a stored font description into a GDI+ Font. ToFont folds any underline setting into the
 * style and, for a plain style, moves to the first style the font family really offers. It passes
 * the char set only when one is set. Copy returns a shallow member-by-member duplicate.
 */
using System;
using System.Drawing;
using MellaRio;

internal class FontSettings : ICloneable
{
    #region Properties

    public string FontName { get; set; }

    public FontStyle Style { get; set; }

    public float Size { get; set; }

    public byte? CharSet { get; set; }

    public FontUnderlineType Underline { get; set; }

    public bool Italic { get; set; }

    public Color Color { get; set; }

    public bool Bold { get; set; }

    public bool Strikethrough { get; set; }

    #endregion

    #region Methods

    object ICloneable.Clone()
    {
        // Shallow copy: each property value is copied as it stands into a new instance.
        return this.MemberwiseClone();
    }

    public FontSettings Copy()
    {
        return (FontSettings)(this as ICloneable).Clone();
    }

    public Font ToFont()
    {
        FontStyle style = Style;

        // Any underline kind other than None sets the single Underline flag.
        if (Underline != FontUnderlineType.None)
        {
            style = style | FontStyle.Underline;
        }

        // If FontFamily cannot be created, for example for a name that is not installed, the
        // exception is swallowed and the style computed above is used as is.
        try
        {
            using (FontFamily fontFamily = new FontFamily(FontName))

            //FontFamily.Families includes some fonts that cannot be loaded, so we check for the availability of the styles
            if (style == FontStyle.Regular && !fontFamily.IsStyleAvailable(FontStyle.Regular))
            {
                // Fallbacks are tried in the order Bold, Italic, Bold|Italic; if none is
                // available, the style stays Regular.
                if (fontFamily.IsStyleAvailable(FontStyle.Bold))
                {
                    style = FontStyle.Bold;
                }
                else if (fontFamily.IsStyleAvailable(FontStyle.Italic))
                {
                    style = FontStyle.Italic;
                }
                else if (fontFamily.IsStyleAvailable(FontStyle.Bold | FontStyle.Italic))
                {
                    style = FontStyle.Bold | FontStyle.Italic;
                }
            }
        }
        catch (System.Exception)
        {
        }

        // The char set goes to the Font constructor only when one is set, so null keeps the
        // constructor's default.
        if (CharSet.HasValue)
        {
            return new Font(FontName, Size, style, GraphicsUnit.Point, CharSet.Value);
        }

        return new Font(FontName, Size, style, GraphicsUnit.Point);
    }

    #endregion
}
