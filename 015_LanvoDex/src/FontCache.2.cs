/*
 * Builds Font objects from metrics or a family name, preferring installed families, then a family
 * from the private loader, and swapping in a substitute family and style when construction fails.
 * The static constructor fills a name-keyed table of installed families once, and every later
 * lookup reads only that table. The metrics overload falls back to the name overload on each
 * failure path, and both use GetAvailableStyle to replace a style the family lacks.
 */
#region

using System;
using System.Collections;
using System.Drawing;
using System.Drawing.Text;
using System.Linq;

#endregion

internal static class FontCache
{
    static readonly Hashtable fontFamilies;

    static FontCache()
    {
        fontFamilies = new Hashtable();

        // Families that share a Name overwrite earlier entries, and the table never changes after
        // this.
        foreach (FontFamily allX in new InstalledFontCollection().Families) fontFamilies[allX.Name] = allX;
    }

    public static Font CreateFont(FontMetrics2 metrics, PrivateFontLoader loader)
    {
        FontStyle fontStyle = metrics.Style;
        if (metrics.IsStrikeout) fontStyle ^= FontStyle.Italic;

        // Installed families skip the loader entirely; the check uses the udu() key while creation
        // uses FamilyName.
        if (IsInstalled(metrics)) return CreateFont(metrics.FamilyName, metrics.Size, fontStyle);

        Font result;
        try
        {
            FontFamily fontFamily = loader.LoadFamily(metrics);
            result = fontFamily == null
                ? CreateFont(metrics.FamilyName, metrics.Size, fontStyle)
                : new Font(fontFamily, metrics.Size, GetAvailableStyle(fontFamily, fontStyle), GraphicsUnit.Point);
        }
        catch (Exception)
        {
            // Any loader failure falls back to name-based creation instead of propagating.
            result = CreateFont(metrics.FamilyName, metrics.Size, fontStyle);
        }

        return result;
    }

    public static Font CreateFont(string familyName, float size, FontStyle style)
    {
        Font result;

        try
        {
            result = new Font(familyName, size, style, GraphicsUnit.Point);
        }
        catch (Exception)
        {
            // Construction threw, so the name is resolved through the table's fallback chain and
            // the style is reduced to one the family supports.
            FontFamily fontFamily = FindFontFamily(familyName);
            FontStyle fontStyle = GetAvailableStyle(fontFamily, style);
            if (size == 0.0f)
                //Windows 不支持大小为 0 的字体。
                size = 1f;

            result = new Font(fontFamily.Name, size, fontStyle, GraphicsUnit.Point);
        }

        return result;
    }

    static FontFamily FindFontFamily(string familyName)
    {
        return GetFontFamily(familyName) ?? GetFontFamily("") ?? GetFirstFontFamily() ?? throw new InvalidOperationException("");
    }

    static FontStyle GetAvailableStyle(FontFamily fontFamily, FontStyle style)
    {
        if (fontFamily.IsStyleAvailable(style))
            return style;

        // A lone Bold or Italic first tries Bold|Italic, and Bold|Italic tries Italic then Bold;
        // for example, Italic on a Bold|Italic-only family yields Bold|Italic.
        switch (style)
        {
            case FontStyle.Bold:
            case FontStyle.Italic:
                if (fontFamily.IsStyleAvailable(FontStyle.Bold | FontStyle.Italic))
                    return FontStyle.Bold | FontStyle.Italic;
                break;
            case FontStyle.Bold | FontStyle.Italic:
                if (fontFamily.IsStyleAvailable(FontStyle.Italic))
                    return FontStyle.Italic;
                if (fontFamily.IsStyleAvailable(FontStyle.Bold))
                    return FontStyle.Bold;
                break;
        }

        FontStyle result;

        // Otherwise the first available of Regular, Bold, Italic and Bold|Italic is used.
        if (fontFamily.IsStyleAvailable(FontStyle.Regular))
            result = FontStyle.Regular;
        else if (fontFamily.IsStyleAvailable(FontStyle.Bold))
            result = FontStyle.Bold;
        else if (fontFamily.IsStyleAvailable(FontStyle.Italic))
            result = FontStyle.Italic;
        else if (fontFamily.IsStyleAvailable(FontStyle.Bold | FontStyle.Italic))
            result = FontStyle.Bold | FontStyle.Italic;
        else
            //未找到基本字体样式。
            throw new InvalidOperationException("");

        return result;
    }

    static FontFamily GetFontFamily(string familyName)
    {
        return (FontFamily)fontFamilies[familyName];
    }

    static FontFamily GetFirstFontFamily()
    {
        // Hashtable order is unspecified, so this returns any installed family.
        using var enumerator = fontFamilies.Values.Cast<FontFamily>().GetEnumerator();

        if (!enumerator.MoveNext()) return null;

        return enumerator.Current;
    }

    static bool IsInstalled(FontMetrics2 metrics)
    {
        return fontFamilies.ContainsKey(metrics.Family.udu());
    }
}
