/*
 * Turns the parser's current font name into fonts and font files. GetFontsForSize parses that name
 * into a family and builds a one-entry Font dictionary for a given size. LoadFont maps a path or a
 * font name to a render font and stores it in CurrentFont and CurrentFontReader. When given a
 * name, LoadFont goes through FindFontEntry, which uses ResolveFontName to pick a group from
 * GetFileGroups() and then one entry inside it, taking Style's bold and italic flags into account.
 * IndexFontFiles builds the static FileGroups table once, from the .otf and .ttf files in
 * FontDirectory.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using System.IO;

internal partial class TextOperandParser
{
    /// <summary>
    /// Returns a dictionary holding exactly one entry keyed by A_0, with Style applied. Label() is
    /// used as the family when it is registered in both tables, then the parsed name if it is
    /// known, otherwise the name from ResolveFontName(fontName). The third branch scales the size
    /// by 0.9, so a size of 1 becomes 0.9.
    /// </summary>
    private Dictionary<float, Font> GetFontsForSize(float A_0)
    {
        Dictionary<float, Font> dictFonts = new Dictionary<float, Font>();

        // FontFiles is filled lazily on the first call, because the lookups below dereference it
        // without a null check.
        if (FontFiles == null)
            CacheInstalledFontFamilies();

        if (!string.IsNullOrEmpty(GetFontName()) && GetFontName().Contains("")
            && !FontFiles.ContainsKey(GetFontName().Replace("", "")))
            FontFiles.Add(GetFontName().Replace("", ""), GetFontName());

        string fontName = GetFontName();
        // Cuts the name at its first dot, so "Arial.ttf" becomes "Arial".
        int indexOfDot = fontName.IndexOf(@".");
        if (indexOfDot >= 0)
            fontName = fontName.Substring(0, indexOfDot);

        int indexOfSeparator = fontName.IndexOf("");
        if (indexOfSeparator >= 0)
            fontName = fontName.Substring(0, indexOfSeparator);

        if (fontName.Contains("") && !FontFiles.ContainsKey(fontName))
            fontName = fontName.Replace("", "");
        if (fontName.Contains(""))
            fontName = fontName.Replace("", "");
        if (fontName.Contains(""))
            fontName = fontName.Replace("", "");
        fontName = fontName.Trim();

        if (GetFontName() == "")
            fontName = "";

        // Label() takes priority only when it is a FontFiles value and also a group key, either as
        // is or in its altered form.
        if (FontFiles.ContainsValue(Label())
            && (GetFileGroups().ContainsKey(Label()) || GetFileGroups().ContainsKey(Label().Replace("", ""))))
        {
            dictFonts.Add(A_0, new Font(Label(), A_0, Style));
        }
        else if (FontFiles.ContainsValue(fontName) || GetFileGroups().ContainsKey(fontName))
        {
            if (fontName == "")
                fontName = "";
            dictFonts.Add(A_0, new Font(fontName, A_0, Style));
        }
        else if (Label() == "" && A_0 == 1f)
        {
            dictFonts.Add(A_0, new Font(ResolveFontName(fontName), (float)(A_0 * 0.9), Style));
        }
        else
        {
            dictFonts.Add(A_0, new Font(ResolveFontName(fontName), A_0, Style));
        }

        return dictFonts;
    }

    public TrueTypeRenderFont LoadFont(string A_0)
    {
        TrueTypeRenderFont empty = null;
        string text;
        DictionaryEntry dictionaryEntry;
        // A font is loaded only while CurrentFont is null; otherwise the method returns null and
        // leaves the cached font unchanged.
        if (CurrentFont == null)
        {
            if (File.Exists(A_0))
            {
                text = A_0;
            }
            else
            {
                // A_0 is not an existing file, so it is treated as a font name, and the matched
                // entry's Value is used as the file path.
                dictionaryEntry = FindFontEntry(A_0);
                text = (string)dictionaryEntry.Value;
            }
            // The three extension checks run in sequence, so when more than one matches, the later
            // assignment replaces the earlier result.
            string extension = Path.GetExtension(text);
            if (extension.ToLower() == "" && text != A_0)
                empty = FindRenderFont(text, A_0);
            if (extension.ToLower() == "" && text != A_0)
                empty = GetRenderFontAt(text, 0);
            if (extension.ToLower() == "")
                empty = CreateRenderFont(text);
            CurrentFont = empty;
            // The "as" cast leaves CurrentFontReader null when the loaded font is not of that
            // type, while CurrentFont still holds it.
            CurrentFontReader = empty as sprᜳ;
        }
        return empty;
    }

    /// <summary>
    /// Strips brackets, slashes and '@' and trims trailing spaces, so "[Arial Bold] " becomes
    /// "Arial Bold"; IndexFontFiles keys its groups with the same function.
    /// </summary>
    private static string NormalizeFontName(string A_0)
    {
        return A_0.Replace("]", "").Replace("[", "").Replace("/", "").Replace("@", "")
            .TrimEnd(new char[1] { ' ' });
    }

    /// <summary>
    /// Finds the group by its normalized name, then by a key equal to the resolved base name, then
    /// by the first key containing it. Within the chosen group it picks the entry whose key equals
    /// the resolved variant once underscores are ignored. Both fallbacks read arrayList[0], so the
    /// group found must hold at least one entry.
    /// </summary>
    private DictionaryEntry FindFontEntry(string A_0)
    {
        string text = NormalizeFontName(A_0);
        ArrayList arrayList = null;

        if (GetFileGroups().ContainsKey(text))
        {
            arrayList = GetFileGroups()[text] as ArrayList;
        }
        else
        {
            string baseName = ResolveFontName(A_0);
            string text2 = string.Empty;
            foreach (object key in GetFileGroups().Keys)
            {
                if (key.ToString().Equals(baseName))
                {
                    text2 = key.ToString();
                    break;
                }
            }
            if (text2 == string.Empty)
            {
                // Hashtable enumeration order is unspecified, so when several keys contain the
                // base name, which one wins is not fixed.
                foreach (object key in GetFileGroups().Keys)
                {
                    if (key.ToString().Contains(baseName))
                    {
                        text2 = key.ToString();
                        break;
                    }
                }
            }
            arrayList = GetFileGroups()[text2] as ArrayList;
        }

        if (arrayList == null)
        {
            string text3 = ResolveFontName(A_0).Replace("_", "");
            arrayList = GetFileGroups()[text3] as ArrayList;
        }

        string text4 = ResolveFontName(arrayList, A_0);
        // An empty result from ResolveFontName means no variant matched, so the group's first
        // entry is used.
        if (string.IsNullOrEmpty(text4))
            return (DictionaryEntry)arrayList[0];

        if ((Style & FontStyle.Bold) == FontStyle.Bold && !PdfResolver.EndsWithText(text4, ""))
            text4 = text4 + "_";
        if ((Style & FontStyle.Italic) == FontStyle.Italic && !PdfResolver.EndsWithText(text4, ""))
            text4 = text4 + "_";

        for (int i = 0; i < arrayList.Count; i++)
        {
            DictionaryEntry result = (DictionaryEntry)arrayList[i];
            string text5 = (string)result.Key;
            text4 = text4.Replace("_", "");
            text5 = text5.Replace("_", "");
            if (text4.Equals(text5))
                return result;
        }
        return (DictionaryEntry)arrayList[0];
    }

    /// <summary>
    /// Compares keys with underscores removed, and on an exact match returns the key without its
    /// underscores. Returns string.Empty when no pass finds a match.
    /// </summary>
    private string ResolveFontName(ArrayList A_0, string A_1)
    {
        string text;
        DictionaryEntry dictionaryEntry;
        for (int k = 0; k < A_0.Count; k++)
        {
            dictionaryEntry = (DictionaryEntry)A_0[k];
            text = (string)dictionaryEntry.Key;
            text = text.Replace("_", "");
            A_1 = A_1.Replace("_", "");
            if (A_1.Equals(text))
                return text;
        }

        List<string> list = new List<string>();
        for (int l = 0; l < A_0.Count; l++)
        {
            DictionaryEntry dictionaryEntry2 = (DictionaryEntry)A_0[l];
            list.Add(dictionaryEntry2.Key.ToString());
        }

        for (int f = 0; f < A_0.Count; f++)
        {
            string fontName = (string)((DictionaryEntry)A_0[f]).Key;
            if (PdfResolver.ContainsText(A_1, ""))
                return fontName;
            list.Remove(fontName);
        }

        for (int pass = 0; pass < 2; pass++)
        {
            foreach (string text2 in list)
            {
                if (!PdfResolver.ContainsText(text2, ""))
                    continue;
                for (int num = 0; num < A_0.Count; num++)
                {
                    dictionaryEntry = (DictionaryEntry)A_0[num];
                    text = (string)dictionaryEntry.Key;
                    if (text.Equals(text2))
                        return text2;
                }
            }
        }
        return string.Empty;
    }

    /// <summary>
    /// Runs once per process: after FileGroups is set, later calls return at once. A missing folder
    /// throws InvalidOperationException.
    /// </summary>
    private static void IndexFontFiles()
    {
        if (FileGroups != null)
            return;

        string text = FontDirectory;
        if (!Directory.Exists(text))
        {
            throw new InvalidOperationException("Cannot find fonts in folder '");
        }
        Hashtable hashtable = new Hashtable();
        string[] array = Directory.GetFiles(text, "*.ttf");
        string[] array2 = Directory.GetFiles(text, "*.otf");
        // The .otf files are read before the .ttf files, and both feed the same table.
        for (int num2 = 0; num2 < array2.Length; num2++)
        {
            ReadFontNames(hashtable, array2[num2]);
        }
        for (int num = 0; num < array.Length; num++)
        {
            CollectFontNames(hashtable, array[num]);
        }
        // FileGroups is only assigned after every file has been read, so an exception while
        // reading leaves it null and the next call scans again.
        FileGroups = new Hashtable();
        foreach (DictionaryEntry dictionaryEntry in hashtable)
        {
            string text2 = (string)dictionaryEntry.Key;
            // Names that differ only in the characters NormalizeFontName removes share a group:
            // "[Arial]" and "Arial " both go under "Arial".
            string key = NormalizeFontName(text2);
            ArrayList arrayList;
            if (!FileGroups.ContainsKey(key))
            {
                arrayList = new ArrayList();
                FileGroups.Add(key, arrayList);
            }
            else
            {
                arrayList = (ArrayList)FileGroups[key];
            }
            // The whole entry is stored in the group, because FindFontEntry matches on its Key and
            // LoadFont uses its Value as the file path.
            arrayList.Add(dictionaryEntry);
        }
    }
}
