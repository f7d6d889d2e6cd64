/*
 * Keeps one shared, case-insensitive map from font family names to FontFamily objects.
 * RegisterFontFamily takes the name after the first '#' in a source string as the key and stores a
 * FontFamily built from the whole source. FindTypeface looks that name up in the current shared
 * instance and asks TypefaceFactory for a typeface in the requested style, returning null when the
 * name is absent.
 */
using System;
using System.Collections.Generic;
using System.Windows.Media;
using Spire.PdfViewer.SL.SLSystem.Text;
using Spire.PdfViewer.SL.Graphics;

/// <summary>
/// Represents a singleton instance of a font management class.
/// </summary>
internal sealed class FontFamilyCache : IDisposable
{
    internal static FontFamilyCache Instance = new FontFamilyCache();

    /// <summary>
    /// The comparer makes "Arial" and "arial" the same key.
    /// </summary>
    readonly Dictionary<string, FontFamily> _fontCache = new Dictionary<string, FontFamily>(StringComparer.InvariantCultureIgnoreCase);

    public static FontFamilyCache GetInstance()
    {
        return Instance;
    }

    /// <summary>
    /// Changes the singleton and returns the previous one.
    /// </summary>
    public static FontFamilyCache SetInstance(FontFamilyCache newFontManager)
    {
        if (newFontManager == null)
            throw new ArgumentNullException("newFontManager");
        FontFamilyCache oldFontManager = Instance;
        Instance = newFontManager;
        return oldFontManager;
    }

    /// <summary>
    /// Registers a font family whose source ends with '#' followed by the family name.
    /// </summary>
    public void RegisterFontFamily(Uri uri, string familySource)
    {
        if (string.IsNullOrEmpty(familySource))
            throw new ArgumentNullException("<unreadable string 1>");

        if (familySource.Contains("<unreadable string 2>"))
            throw new NotImplementedException("<unreadable string 3>");

        // IndexOf finds the first '#', so "fonts/a.ttf#My Font" yields the key "My Font" and
        // "x#a#b" yields "a#b".
        int pound = familySource.IndexOf('#');
        if (pound < 0)
            throw new ArgumentException("<unreadable string 4>", "<unreadable string 5>");

        string family = familySource.Substring(pound + 1);
        if (string.IsNullOrEmpty(family))
            throw new ArgumentException("<unreadable string 6>");

        // The duplicate check comes before the FontFamily is built, so a rejected registration
        // leaves the cache unchanged.
        if (_fontCache.ContainsKey(family))
            throw new ArgumentException("<unreadable string 7>");

        FontFamily fontFamily = new FontFamily(familySource);
        _fontCache.Add(family, fontFamily);
    }

    internal static Typeface FindTypeface(string faceName, WPFFontStyle wpfFontStyle, out FontFamily actualFamily)
    {
        // Lookup goes through the static Instance, not through any particular object.
        if (Instance._fontCache.TryGetValue(faceName, out actualFamily))
        {
            Typeface typeFace = TypefaceFactory.GetTypeface(actualFamily, wpfFontStyle);
            return typeFace;
        }

        return null;
    }

    public void Dispose()
    {
        // Only the shared reference is cleared; the dictionary's entries are not removed.
        Instance = null;
    }
}
