using System;
using System.Collections;
using System.Drawing;
using System.Drawing.Text;
using LanvoDex.Actions;

internal class FontFactory
{
    private static readonly Hashtable installedFamilies;

    /// <summary>
    /// Static constructor that builds the Font Family Hashtable
    /// </summary>
    static FontFactory()
    {
        InstalledFontCollection fonts = new InstalledFontCollection();
        installedFamilies = new Hashtable();

        FontFamily[] families = fonts.Families;
        foreach (FontFamily font in families)
            installedFamilies[font.Name] = font;
    }

    /// <summary>
    /// Prevent construction of FontFactory objects
    /// </summary>
    private FontFactory()
    {
    }

    /// <summary>
    /// Create a Font object from a font source, resolving the family when it is not installed.
    /// </summary>
    public static Font CreateFont(IFontSource fontSource, IFontResolver resolver)
    {
        FontStyle fontStyle = fontSource.GetStyle();

        if (fontSource.IsItalicInverted())
        {
            fontStyle = fontStyle ^ FontStyle.Italic;
        }

        if (!IsInstalledFamily(fontSource))
        {
            try
            {
                // The platform fails on some styles due to missing metrics information - so select a font family / style combination that works
                FontFamily family = resolver.ResolveFamily(fontSource);
                if (family != null)
                {
                    return new Font(family, fontSource.GetSize(), SelectFontStyle(family, fontStyle), GraphicsUnit.Point);
                }
            }
            catch (Exception)
            {
            }
        }

        return CreateFont(fontSource.GetFamilyName(), fontSource.GetSize(), fontStyle);
    }


    public static Font CreateFont(string font, float size, FontStyle style)
    {
        try
        {
            Font result = new Font(font, size, style, GraphicsUnit.Point);
            return result;
        }
        catch (Exception)
        {
            var fontFamily = GetFontFamily(font);
            var fontStyle = SelectFontStyle(fontFamily, style);
            if (size == 0)
                size = (float)1;
            Font result = new Font(fontFamily.Name, size, fontStyle, GraphicsUnit.Point);
            return result;
        }
    }

    private static FontFamily GetFontFamily(string fName)
    {
        FontFamily fontFamily = GetSpecificFontFamily(fName);

        if (fontFamily == null)
        {
            fontFamily = GetSpecificFontFamily(PdfNamedAction.DecodeString("", 3));
        }

        if (fontFamily == null)
        {
            fontFamily = DefaultFontFamily();
        }

        if (fontFamily == null)
        {
            throw new InvalidOperationException(PdfNamedAction.DecodeString("\u0018\u0006\u0016\u0001ᨶ\u001e\u0006\u0006\u0019\u0015\u001c\u0015\u0006ᨸᨪ\u0015\u001d\u001b\u0001\u0016\u001d\u0017\u0016\u001c\u0001\u0002ᨠᨩ\u001c\u0019\u0015\u0001᩠ᨯ\u0015\u0004\u001c\u0001\u0019\u001c\u0015\u0001\u001f\u0019\u0016᩠ᨪᨨᨱᨩᨠ", 3));
        }

        return fontFamily;
    }

    /// <summary>
    /// Select an appropriate FontStyle when the specified style is not available
    /// </summary>
    private static FontStyle SelectFontStyle(FontFamily family, FontStyle style)
    {
        // Return the specified style if available
        if (family.IsStyleAvailable(style))
            return style;

        switch (style)
        {
            case FontStyle.Bold:
            case FontStyle.Italic:
                if (family.IsStyleAvailable(FontStyle.Bold | FontStyle.Italic))
                    return FontStyle.Italic | FontStyle.Bold;
                break;
            case FontStyle.Italic | FontStyle.Bold:
                if (family.IsStyleAvailable(FontStyle.Italic))
                    return FontStyle.Italic;
                if (family.IsStyleAvailable(FontStyle.Bold))
                    return FontStyle.Bold;
                break;
        }

        if (family.IsStyleAvailable(FontStyle.Regular))
            return FontStyle.Regular;
        if (family.IsStyleAvailable(FontStyle.Bold))
            return FontStyle.Bold;
        if (family.IsStyleAvailable(FontStyle.Italic))
            return FontStyle.Italic;
        if (family.IsStyleAvailable(FontStyle.Bold | FontStyle.Italic))
            return FontStyle.Italic | FontStyle.Bold;

        throw new InvalidOperationException(PdfNamedAction.DecodeString("", 19));
    }

    /// <summary>
    /// Retrieve FontFamily from Hashtable based on requested name
    /// </summary>
    private static FontFamily GetSpecificFontFamily(string name)
    {
        return (FontFamily)installedFamilies[name];
    }

    /// <summary>
    /// Returns the first FontFamily stored
    /// </summary>
    private static FontFamily DefaultFontFamily()
    {
        ICollection faces = installedFamilies.Values;

        foreach (FontFamily face in faces)
        {
            return face;
        }
        return null;
    }

    /// <summary>
    /// Check whether the font's family is among the installed families
    /// </summary>
    private static bool IsInstalledFamily(IFontSource fontSource)
    {
        return installedFamilies.ContainsKey(fontSource.GetDescriptor().GetName());
    }
}
