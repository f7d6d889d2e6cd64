/*
 * Reads font data from a resource dictionary and turns it into names the renderer can use.
 * GetResourceFonts walks a nested array into a map from numeric codes to names. ResolveFontName
 * takes the stored font name, may replace it with a Type0 descendant's name from GetBaseFontName,
 * cleans it, and maps it to an installed family. LoadInstalledFonts fills the shared FontNameMap
 * and KnownFonts under SyncRoot, and it must run before the lookup at the end of ResolveFontName.
 */
using LanvoDex.Actions;
using LanvoDex.General.Render.Font;
using System;
using System.Collections.Generic;

internal partial class FontLoader2
{
    /// <summary>
    /// Builds a map from code strings to names using an array found inside a dictionary inside
    /// resources. It returns an empty map when either key is missing. A number in the array sets
    /// the next code, and each name takes the current code and then advances it. For example, [5,
    /// A, B, 9, C] gives "5"→A, "6"→B and "9"→C, with each value passed through
    /// ConfigDefaults.aegj.
    /// </summary>
    private Dictionary<string, string> GetResourceFonts()
    {
        PdfArray2 items;
        int num;
        int num2;
        Dictionary<string, string> dictionary;
        string text;
        PdfObjectDictionary fontDictionary;
        dictionary = new Dictionary<string, string>();
        fontDictionary = null;
        if (!resources.ContainsName(PdfNamedAction.b("", 16)))
        {
            return dictionary;
        }
        // The entry may be stored inline or as an indirect reference, so both forms resolve to the
        // same dictionary. Any other type leaves fontDictionary null, which ends the method at the
        // next check.
        if (resources.izy(PdfNamedAction.b("", 16)) is IndirectObjectEntry)
        {
            fontDictionary = (resources.izy(PdfNamedAction.b("", 16)) as IndirectObjectEntry).GetOrCreateObject() as PdfObjectDictionary;
        }
        else if (resources.izy(PdfNamedAction.b("", 16)) is PdfObjectDictionary)
        {
            fontDictionary = resources.izy(PdfNamedAction.b("", 16)) as PdfObjectDictionary;
        }
        if (fontDictionary == null || !fontDictionary.ContainsName(PdfNamedAction.b("", 16)))
        {
            return dictionary;
        }
        if (fontDictionary.izy(PdfNamedAction.b("", 16)) is IndirectObjectEntry)
        {
            items = (fontDictionary.izy(PdfNamedAction.b("", 16)) as IndirectObjectEntry).GetOrCreateObject() as PdfArray2;
        }
        else
        {
            items = fontDictionary.izy(PdfNamedAction.b("", 16)) as PdfArray2;
        }
        // num is the running code and starts at 0, so names before any number are numbered from 0.
        // num2 is only the array position.
        num = 0;
        num2 = 0;
        while (num2 < items.ItemCount())
        {
            text = string.Empty;
            // Entries that are neither numbers nor names are skipped and leave the code unchanged.
            if (items.akro(num2) is PdfNumber)
            {
                num = (items.akro(num2) as PdfNumber).IntValue();
            }
            else if (items.akro(num2) is PdfName)
            {
                text = (items.akro(num2) as PdfName).Encoded();
                dictionary.Add(num.ToString(), ConfigDefaults.aegj(text));
                num++;
            }
            num2++;
        }
        return dictionary;
    }

    /// <summary>
    /// Fills FontNameMap from the installed font families only while it is null, so later calls do
    /// nothing. The Enter overload with lockTaken makes the finally block release the lock only if
    /// it was acquired.
    /// </summary>
    private void LoadInstalledFonts()
    {
        bool lockTaken = false;
        try
        {
            System.Threading.Monitor.Enter(SyncRoot, ref lockTaken);
            if (FontNameMap == null)
            {
                System.Drawing.Text.InstalledFontCollection installedFontCollection = new System.Drawing.Text.InstalledFontCollection();
                int num = installedFontCollection.Families.Length;
                FontNameMap = new Dictionary<string, string>();
                for (int i = 0; i < num; i++)
                {
                    string name = installedFontCollection.Families[i].Name;
                    // The key is the family name with a substring removed, and the value is the
                    // unmodified family name, which ResolveFontName returns when its cleaned name
                    // matches a key.
                    FontNameMap.Add(name.Replace(PdfNamedAction.b("", 19), ""), name);
                    KnownFonts.Add(name.Trim());
                }
            }
        }
        finally
        {
            if (lockTaken)
            {
                System.Threading.Monitor.Exit(SyncRoot);
            }
        }
    }

    private string ResolveFontName()
    {
        // Runs first so that FontNameMap is ready for the checks near the end.
        LoadInstalledFonts();
        string text = string.Empty;
        if (!resources.ContainsName(PdfNamedAction.b("", 4)))
        {
            return text;
        }
        PdfName fontName = PathHelper.ExtractDestination(resources.izy(PdfNamedAction.b("", 4)));
        text = fontName.Encoded();
        // baseFontName keeps the name as stored, before any substitution or cleanup below.
        baseFontName = text;
        string text2 = GetBaseFontName();
        // The descendant font's name wins only when it is non-empty and differs from the stored
        // name.
        if (text2 != "" && text2 != fontName.Encoded())
        {
            text = text2;
        }
        text = PathHelper.DecodeHexEscapes(text);
        if (text.Contains(PdfNamedAction.b("", 4)) && !IsSymbolic())
        {
            // Keeps the part after the first '+', so "ABC+Name" becomes "Name". The symbolic
            // branch below does not take this step.
            text = text.Split('+')[1];
        }
        // Symbolic fonts return early after light cleanup and a 30-character limit, and they skip
        // the family matching below.
        if (IsSymbolic())
        {
            if (text.Contains(PdfNamedAction.b("", 4)))
            {
                text = text.Replace(PdfNamedAction.b("", 4), PdfNamedAction.b("", 4));
            }
            if (text.Contains(PdfNamedAction.b("", 4)))
            {
                text = text.Replace(PdfNamedAction.b("", 4), PdfNamedAction.b("", 4));
            }
            if (text.Length <= 30)
            {
                return text;
            }
            // The truncated name may equal one already known. It is checked against the document's
            // font cache, or against the global resolver's map when no cache is reachable. On an
            // exact match, its last five characters are replaced with random text.
            text = text.Substring(0, 30);
            FontCache3 fontCache = null;
            if (currentPage != null && currentPage.Document != null)
            {
                fontCache = currentPage.Document.DocumentFontCache;
            }
            if (fontCache != null)
            {
                foreach (string key in fontCache.GetNameMap().Keys)
                {
                    if (text == key)
                    {
                        string random = "";
                        int num3 = 5;
                        Random random2 = new Random();
                        int num4 = 0;
                        while (num4 < num3)
                        {
                            // Each Next(65, 90) gives a number from 65 to 89, appended as two
                            // digits. Five draws therefore add ten characters, and a 30-character
                            // name becomes 25 + 10 = 35 characters.
                            random += random2.Next(65, 90);
                            num4++;
                        }
                        text = text.Substring(0, text.Length - 5);
                        text += random;
                        break;
                    }
                }
            }
            else
            {
                foreach (string key2 in FontResolver.GetInstance().NameMap().Keys)
                {
                    if (text == key2)
                    {
                        string random = "";
                        int num3 = 5;
                        Random random2 = new Random();
                        int num4 = 0;
                        while (num4 < num3)
                        {
                            random += random2.Next(65, 90);
                            num4++;
                        }
                        text = text.Substring(0, text.Length - 5);
                        text += random;
                        break;
                    }
                }
            }
            return text;
        }
        // For non-symbolic names, only the first matching test in this chain applies its
        // substitution.
        if (text.Contains(PdfNamedAction.b("", 4)))
        {
            text = PdfNamedAction.b("", 4);
        }
        else if (text.Contains(PdfNamedAction.b("", 4)))
        {
            text = PdfNamedAction.b("", 4);
        }
        else if (text.Contains(PdfNamedAction.b("", 4)))
        {
            text = PdfNamedAction.b("", 4);
        }
        else if (text.Contains(PdfNamedAction.b("", 4)))
        {
            text = PdfNamedAction.b("", 4);
        }
        else if (text == PdfNamedAction.b("", 4))
        {
            text = PdfNamedAction.b("", 4);
        }
        else if (text.Contains(PdfNamedAction.b("", 4)))
        {
            text = PdfNamedAction.b("", 4);
        }
        else if (text.Equals(PdfNamedAction.b("", 4)))
        {
            text = PdfNamedAction.b("", 4);
        }
        // fallbackApplied is set only when both tests match, but the name is replaced whenever the
        // outer test matches.
        if (text.Contains(PdfNamedAction.b("", 4)))
        {
            if (text.Contains(PdfNamedAction.b("", 4)))
            {
                fallbackApplied = true;
            }
            text = PdfNamedAction.b("", 4);
        }
        // One of two tests decides whether the name is cut at its first '-' or at its first ','.
        // Only the leading part is kept, so "Family-Bold" becomes "Family".
        if (text.Contains(PdfNamedAction.b("", 4)))
        {
            text = text.Split('-')[0];
        }
        else if (text.Contains(PdfNamedAction.b("", 4)))
        {
            text = text.Split(',')[0];
        }
        text = text.Replace(PdfNamedAction.b("", 4), PdfNamedAction.b("", 4));
        if (text == PdfNamedAction.b("", 4))
        {
            text = PdfNamedAction.b("", 4);
        }
        else if (text == PdfNamedAction.b("", 4))
        {
            text = PdfNamedAction.b("", 4);
        }
        // The substring is removed only when the name is not already a FontNameMap key, so an
        // exact installed match stays as it is.
        if (text.Contains(PdfNamedAction.b("", 4)) && FontNameMap != null && !FontNameMap.ContainsKey(text))
        {
            text = text.Replace(PdfNamedAction.b("", 4), "");
        }
        // A matching name is swapped for the installed family name, and an unmatched name is
        // returned as it stands. Exceptions from the lookup are ignored and leave text unchanged.
        try
        {
            if (FontNameMap != null && FontNameMap.ContainsKey(text))
            {
                text = FontNameMap[text];
            }
        }
        catch
        {
        }
        return text;
    }

    /// <summary>
    /// Returns the BaseFont of descendant 0 when FontViewer is a Type0Font. It returns an empty
    /// string otherwise, including when FontViewer is null, and ResolveFontName treats that empty
    /// string as no override.
    /// </summary>
    private string GetBaseFontName()
    {
        string result = "";
        if (FontViewer == null)
        {
            return result;
        }

        if (FontViewer is Type0Font)
        {
            result = ((Type0Font)FontViewer).GetDescendantFont(0).BaseFont;
            return result;
        }

        return result;
    }
}
