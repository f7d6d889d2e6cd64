/*
 * Turns a FontHandle into a System.Drawing.Font, falling back step by step instead of failing. A
 * static table of installed families, keyed by name, is filled once and read by the lookup
 * methods. CreateFont builds by name when the handle's family is in the table. Otherwise it asks
 * the factory for a family, and goes back to the name path if the factory returns null or anything
 * throws. CreateFontWithFallback handles a failed constructor by swapping in a resolved family and
 * a style that family supports.
 */
using System.Drawing;
using System.Collections;


internal class FontResolver2
{
    /// <summary>
    /// Uses Hashtable's default comparer, so family name lookups are case-sensitive; it is written
    /// only in the static constructor.
    /// </summary>
    private static readonly Hashtable fontFamilies;

    static FontResolver2()
    {
        fontFamilies = new Hashtable();
        System.Drawing.FontFamily[] installed = (new System.Drawing.Text.InstalledFontCollection()).Families;
        System.Drawing.FontFamily[] families = installed;
        for (int i = 0; i < families.Length; i++)
        {
            System.Drawing.FontFamily family = families[i];
            // Indexer assignment rather than Add, so a repeated name overwrites the earlier entry
            // instead of throwing.
            fontFamilies[family.Name] = family;
        }
    }

    private FontResolver2()
    {
    }

    public static System.Drawing.Font CreateFont(FontHandle handle, FontFactory factory)
    {
        System.Drawing.Font font = default(System.Drawing.Font);
        System.Drawing.FontStyle style = handle.yhb();
        if (handle.yhf())
        {
            // XOR toggles the flag: if yhb() already had Italic it is removed, e.g. Bold|Italic ^
            // Italic gives Bold.
            style ^= System.Drawing.FontStyle.Italic;
        }
        // The check keys on handle.ygz().wdy(), while the font below is built from the name yhg().
        if (IsFamilyInstalled(handle))
        {
            return CreateFontWithFallback(handle.yhg(), handle.yhh(), style);
        }
        try
        {
            System.Drawing.FontFamily family = factory.__n5feceb66ffc86f38d952786c(handle);
            if (family == null)
            {
                return CreateFontWithFallback(handle.yhg(), handle.yhh(), style);
            }
            // GetAvailableStyle may downgrade the requested style to one the family has, so the
            // constructor gets a style the family supports.
            font = new System.Drawing.Font(family, handle.yhh(), GetAvailableStyle(family, style), System.Drawing.GraphicsUnit.Point);
        }
        catch (System.Exception)
        {
            // Any exception from the factory or the Font constructor lands here and goes to the
            // name-based path.
            return CreateFontWithFallback(handle.yhg(), handle.yhh(), style);
        }
        return font;
    }

    public static System.Drawing.Font CreateFontWithFallback(string familyName, float size, System.Drawing.FontStyle style)
    {
        try
        {
            return new System.Drawing.Font(familyName, size, style, System.Drawing.GraphicsUnit.Point);
        }
        catch (System.Exception)
        {
            // Reached when the name constructor throws; the family is resolved from the cached
            // table instead.
            System.Drawing.FontFamily family = ResolveFamily(familyName);
            System.Drawing.FontStyle availableStyle = GetAvailableStyle(family, style);
            // The Font constructor rejects an em size of zero, so 0 is raised to 1; negative sizes
            // are passed on unchanged.
            if (size == 0)
            {
                size = 1;
            }
            return new System.Drawing.Font(family.Name, size, availableStyle, System.Drawing.GraphicsUnit.Point);
        }
    }

    private static System.Drawing.FontFamily ResolveFamily(string familyName)
    {
        // Tries the exact name, then a fixed name, then whatever family the table yields first; it
        // throws only when all three give null, i.e. the table is empty.
        System.Drawing.FontFamily family = FindFamily(familyName);
        if (family == null)
        {
            family = FindFamily(LanvoDex.Actions.PdfNamedAction.b("", 18));
            if (family == null)
            {
                family = GetFirstFamily();
                if (family == null)
                {
                    throw new System.InvalidOperationException(LanvoDex.Actions.PdfNamedAction.b("", 18));
                }
            }
        }
        return family;
    }

    private static System.Drawing.FontStyle GetAvailableStyle(System.Drawing.FontFamily family, System.Drawing.FontStyle style)
    {
        if (family.IsStyleAvailable(style))
        {
            return style;
        }
        // For a missing Bold or Italic, it tries Bold|Italic; for a missing Bold|Italic, it tries
        // Italic, then Bold. Every other case, including styles with Underline or Strikeout, falls
        // through to the generic order below. Example: Italic on a family with only Regular and
        // Bold fails Bold|Italic and returns Regular.
        switch (style)
        {
            case System.Drawing.FontStyle.Bold:
            case System.Drawing.FontStyle.Italic:
                if (family.IsStyleAvailable(System.Drawing.FontStyle.Bold | System.Drawing.FontStyle.Italic))
                {
                    return System.Drawing.FontStyle.Bold | System.Drawing.FontStyle.Italic;
                }
                break;
            case System.Drawing.FontStyle.Bold | System.Drawing.FontStyle.Italic:
                if (family.IsStyleAvailable(System.Drawing.FontStyle.Italic))
                {
                    return System.Drawing.FontStyle.Italic;
                }
                if (family.IsStyleAvailable(System.Drawing.FontStyle.Bold))
                {
                    return System.Drawing.FontStyle.Bold;
                }
                break;
        }
        if (family.IsStyleAvailable(System.Drawing.FontStyle.Regular))
        {
            return System.Drawing.FontStyle.Regular;
        }
        if (family.IsStyleAvailable(System.Drawing.FontStyle.Bold))
        {
            return System.Drawing.FontStyle.Bold;
        }
        if (family.IsStyleAvailable(System.Drawing.FontStyle.Italic))
        {
            return System.Drawing.FontStyle.Italic;
        }
        if (family.IsStyleAvailable(System.Drawing.FontStyle.Bold | System.Drawing.FontStyle.Italic))
        {
            return System.Drawing.FontStyle.Bold | System.Drawing.FontStyle.Italic;
        }
        // Reached only when none of the four basic styles is available in the family.
        throw new System.InvalidOperationException(LanvoDex.Actions.PdfNamedAction.b("", 1));
    }

    private static System.Drawing.FontFamily FindFamily(string familyName)
    {
        // The Hashtable indexer returns null for a missing key, so callers treat null as not
        // found.
        return (System.Drawing.FontFamily)fontFamilies[familyName];
    }

    private static System.Drawing.FontFamily GetFirstFamily()
    {
        System.Drawing.FontFamily first = default(System.Drawing.FontFamily);
        // Hashtable enumeration order is unspecified, so "first" is whichever entry comes out
        // first; the result is null for an empty table.
        foreach (System.Drawing.FontFamily family in fontFamilies.Values)
        {
            first = family;
            break;
        }
        return first;
    }

    private static bool IsFamilyInstalled(FontHandle handle)
    {
        return fontFamilies.ContainsKey(handle.ygz().wdy());
    }
}
