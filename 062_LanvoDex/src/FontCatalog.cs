/*
 * Turns a scaled font description into a GDI+ Font, falling back to looser choices when the exact
 * family or style cannot be built. A static table of installed family names is filled once from
 * the system's installed font collection. That table serves both the installation check and the
 * fallback lookups. ResolveFont tries the loader for installed fonts; otherwise, or on failure, it
 * hands off to CreateFontWithFallback, which relies on FindFamily and GetAvailableStyle.
 */
using System.Drawing;
using System.Collections;
using System;
using System.Drawing.Text;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;

internal class FontCatalog
{
    /// <summary>
    /// Keyed by family name with the Hashtable default comparer, so lookups are case-sensitive; a
    /// repeated name keeps the last family enumerated.
    /// </summary>
    private static readonly Hashtable installedFamilies;

    static FontCatalog()
    {
        installedFamilies = new Hashtable();
        FontFamily[] families = new InstalledFontCollection().Families;
        foreach (FontFamily family in families)
        {
            installedFamilies[family.Name] = family;
        }
    }

    private FontCatalog()
    {
    }

    public static Font ResolveFont(ScaledFont A_0, PrivateFontLoader A_1)
    {
        FontStyle style = A_0.Style;
        FontFamily family = null;

        // XOR toggles the italic bit: Regular becomes Italic, and a style that is already italic
        // loses it.
        if (A_0.SyntheticItalic)
        {
            style ^= FontStyle.Italic;
        }

        if (IsInstalled(A_0))
        {
            try
            {
                // An exception from the loader is treated like a null result: both fall through to
                // building the font by name below.
                family = A_1.LoadFamily(A_0);
                if (family != null)
                {
                    return new Font(family, A_0.Size, GetAvailableStyle(family, style), GraphicsUnit.Point);
                }
            } catch (Exception)
            {
            }
            return CreateFontWithFallback(A_0.FamilyName, A_0.Size, style);
        }
        else
        {
            return CreateFontWithFallback(A_0.FamilyName, A_0.Size, style);
        }
    }

    /// <summary>
    /// If the name-based constructor throws, a substitute family and the nearest available style
    /// are used instead, and a size of zero becomes 1 point for that retry.
    /// </summary>
    public static Font CreateFontWithFallback(string A_0, float A_1, FontStyle A_2)
    {
        try
        {
            return new Font(A_0, A_1, A_2, GraphicsUnit.Point);
        }
        catch (Exception)
        {
            FontFamily family = FindFamily(A_0);
            FontStyle style = GetAvailableStyle(family, A_2);
            if (A_1 == 0f)
            {
                A_1 = 1f;
            }
            return new Font(family.Name, A_1, style, GraphicsUnit.Point);
        }
    }

    /// <summary>
    /// Tries the requested name, then a second name from PdfNamedAction.DecryptString, then
    /// whichever installed family enumerates first; it throws only when the table is empty.
    /// </summary>
    private static FontFamily FindFamily(string A_0)
    {
        FontFamily family;
        family = LookupFamily(A_0);
        if (family != null)
        {
            return family;
        }
        family = LookupFamily(LanvoDex.Actions.PdfNamedAction.DecryptString("", 1));
        if (family != null)
        {
            return family;
        }
        family = FirstFamily();
        if (family != null)
        {
            return family;
        }
        throw new InvalidOperationException(LanvoDex.Actions.PdfNamedAction.DecryptString("", 1));
    }

    /// <summary>
    /// Returns the requested style if the family has it, otherwise a near substitute. For example,
    /// Bold|Italic on a family offering only Regular and Bold finds no Italic and returns Bold.
    /// Values that carry Underline or Strikeout match no case and drop to the Regular-first chain.
    /// </summary>
    private static FontStyle GetAvailableStyle(FontFamily A_0, FontStyle A_1)
    {
        if (A_0.IsStyleAvailable(A_1))
        {
            return A_1;
        }
        switch (A_1)
        {
            case FontStyle.Bold:
            case FontStyle.Italic:
                if (A_0.IsStyleAvailable(FontStyle.Bold | FontStyle.Italic))
                {
                    return FontStyle.Bold | FontStyle.Italic;
                }
                break;

            case FontStyle.Bold | FontStyle.Italic:
                if (A_0.IsStyleAvailable(FontStyle.Italic))
                {
                    return FontStyle.Italic;
                }
                if (A_0.IsStyleAvailable(FontStyle.Bold))
                {
                    return FontStyle.Bold;
                }
                break;
        }
        if (A_0.IsStyleAvailable(FontStyle.Regular))
        {
            return FontStyle.Regular;
        }
        if (A_0.IsStyleAvailable(FontStyle.Bold))
        {
            return FontStyle.Bold;
        }
        if (A_0.IsStyleAvailable(FontStyle.Italic))
        {
            return FontStyle.Italic;
        }
        if (A_0.IsStyleAvailable(FontStyle.Bold | FontStyle.Italic))
        {
            return FontStyle.Bold | FontStyle.Italic;
        }
        throw new InvalidOperationException(LanvoDex.Actions.PdfNamedAction.DecryptString("", 7));
    }

    private static FontFamily LookupFamily(string A_0)
    {
        return (FontFamily)installedFamilies[A_0];
    }

    /// <summary>
    /// Hashtable enumeration order is unspecified, so the family returned is arbitrary; null means
    /// the table is empty.
    /// </summary>
    private static FontFamily FirstFamily()
    {
        IEnumerator enumerator;
        FontFamily current;
        enumerator = installedFamilies.Values.GetEnumerator();
        try
        {
            while (enumerator.MoveNext())
            {
                current = (FontFamily)enumerator.Current;
                return current;
            }
        }
        finally
        {
            if (enumerator is IDisposable)
            {
                ((IDisposable)enumerator).Dispose();
            }
        }
        return null;
    }

    /// <summary>
    /// Checks the name reported by the font program, not FamilyName, against the installed table.
    /// </summary>
    private static bool IsInstalled(ScaledFont A_0)
    {
        return installedFamilies.ContainsKey(A_0.FontProgram.Name());
    }
}
