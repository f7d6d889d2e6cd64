/*
 * Builds System.Drawing fonts from a format description, falling back step by step when a family
 * or style is missing. A static constructor takes one snapshot of the installed font families into
 * a hashtable keyed by family name, and every later lookup reads that snapshot. The format-based
 * CreateFont uses the installed family by name when present, otherwise asks the loader for a
 * family, and if that fails or returns null it falls back to the name-based overload. That
 * overload tries the name directly and, if constructing the font throws, resolves a substitute
 * family and a style that family supports.
 */
using System;
using System.Drawing;
using System.Drawing.Text;
using System.Collections;

internal class FontCache
{
    // Fields
    private static readonly Hashtable installedFamilies;

    // Methods
    static FontCache()
    {
        // A default Hashtable compares string keys case-sensitively, so lookups must match the
        // installed family name's exact case.
        installedFamilies = new Hashtable();
        FontFamily[] families = new InstalledFontCollection().Families;
        for (int index = 0; index < families.Length; index++)
        {
            FontFamily family = families[index];
            // Families sharing a name overwrite each other, so the last one enumerated wins.
            installedFamilies[family.Name] = family;
        }
    }

    private FontCache()
    {
    }

    public static Font CreateFont(BorderFlags format, FontLoader loader)
    {
        FontStyle style = format.yil();
        if (format.yip())
        {
            // XOR toggles rather than sets italic: for example, Bold|Italic with the flag true
            // becomes Bold.
            style ^= FontStyle.Italic;
        }

        if (IsInstalled(format))
        {
            return CreateFont(format.yiq(), format.yir(), style);
        }

        // Loader exceptions are swallowed and a null family is treated the same way, so both reach
        // the name-based fallback below.
        try
        {
            FontFamily family = loader.__n5feceb66ffc86f38d952786c(format);
            if (family != null)
            {
                // The style is narrowed to one the family supports so the Font constructor accepts
                // it.
                return new Font(family, format.yir(), GetAvailableStyle(family, style), GraphicsUnit.Point);
            }
        }
        catch (Exception)
        {
        }

        return CreateFont(format.yiq(), format.yir(), style);
    }

    public static Font CreateFont(string name, float size, FontStyle style)
    {
        Font font;
        try
        {
            font = new Font(name, size, style, GraphicsUnit.Point);
        }
        catch (Exception)
        {
            FontFamily family = ResolveFamily(name);
            FontStyle availableStyle = GetAvailableStyle(family, style);
            // Font rejects a non-positive size, so zero becomes one point; a negative size is left
            // as is and still throws here.
            if (size == 0f)
            {
                size = 1f;
            }

            font = new Font(family.Name, size, availableStyle, GraphicsUnit.Point);
        }

        return font;
    }

    private static FontFamily ResolveFamily(string name)
    {
        // Tries the exact name, then a second fixed candidate, then any installed family, and
        // throws only when none are installed.
        FontFamily family = FindFamily(name);
        if (family == null)
        {
            family = FindFamily(LanvoDex.Actions.PdfNamedAction.b("\u001d´~", 9));
        }

        if (family == null)
        {
            family = GetFirstFamily();
        }

        if (family == null)
        {
            throw new InvalidOperationException(LanvoDex.Actions.PdfNamedAction.b("â\u007f \u001c", 9));
        }

        return family;
    }

    /// <summary>
    /// For example, a Bold request on a family offering only Regular and Bold|Italic returns
    /// Bold|Italic, because the switch runs before the generic order. Styles with Underline or
    /// Strikeout skip the switch. If no style is available at all, this throws.
    /// </summary>
    private static FontStyle GetAvailableStyle(FontFamily family, FontStyle style)
    {
        if (family.IsStyleAvailable(style))
        {
            return style;
        }

        switch (style)
        {
            case FontStyle.Bold:
            case FontStyle.Italic:
                if (family.IsStyleAvailable(FontStyle.Bold | FontStyle.Italic))
                {
                    return FontStyle.Bold | FontStyle.Italic;
                }
                break;
            case FontStyle.Bold | FontStyle.Italic:
                if (family.IsStyleAvailable(FontStyle.Italic))
                {
                    return FontStyle.Italic;
                }
                if (family.IsStyleAvailable(FontStyle.Bold))
                {
                    return FontStyle.Bold;
                }
                break;
        }

        if (family.IsStyleAvailable(FontStyle.Regular))
        {
            return FontStyle.Regular;
        }

        if (family.IsStyleAvailable(FontStyle.Bold))
        {
            return FontStyle.Bold;
        }

        if (family.IsStyleAvailable(FontStyle.Italic))
        {
            return FontStyle.Italic;
        }

        if (family.IsStyleAvailable(FontStyle.Bold | FontStyle.Italic))
        {
            return FontStyle.Bold | FontStyle.Italic;
        }

        throw new InvalidOperationException(LanvoDex.Actions.PdfNamedAction.b("â\u007f \u001cN³/\u001c0\u0083\u0002\u001f?©>\u0019n»y\u0017*ºx\u0019xºt\u0016p\u0084uRMÅ+\f>ªM\u001b*®+N#§\u0003N5© \u0003<ª8O-\u007f4\u0010*¡+\u0016.®8N7\u0083(3", 15));
    }

    private static FontFamily FindFamily(string name)
    {
        return (FontFamily)installedFamilies[name];
    }

    private static FontFamily GetFirstFamily()
    {
        // Returns whichever family the hashtable enumerates first; that order follows neither
        // insertion nor name.
        foreach (FontFamily family in installedFamilies.Values)
        {
            return family;
        }

        return null;
    }

    private static bool IsInstalled(BorderFlags format)
    {
        return installedFamilies.ContainsKey(format.yij().wfi());
    }
}
