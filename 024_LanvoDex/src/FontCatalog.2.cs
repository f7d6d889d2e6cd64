/*
 * Turns a font name into a System.Drawing Font and loads font programs from font files.
 * BuildFontsBySize cleans EncodedName with a series of cuts and replacements. It then builds the
 * Font from BaseName, from the cleaned name, or from the string GetFilePath returns. LoadFont
 * stores its result in CharMap and resolves names that are not file paths through FindFontEntry.
 * FindFontEntry searches the index from GetFontIndex for a group of entries and uses MatchFontKey
 * to pick one entry in it. InitializeFontIndex builds the static FontGroups grouping once from the
 * files in DefaultDirectory.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using LanvoDex.Actions;

internal partial class FontCatalog
{
    /// <summary>
    /// Every branch below adds exactly one entry keyed by emSize, so the returned table holds a
    /// single Font unless a Font constructor throws.
    /// </summary>
    private Dictionary<float, Font> BuildFontsBySize(float emSize)
    {
        Dictionary<float, Font> drawingFontTable = new Dictionary<float, Font>();
        // FontFileNames is filled lazily here because the ContainsKey and ContainsValue calls
        // below need it.
        if (FontFileNames == null)
        {
            LoadInstalledFonts();
        }

        // Registers the marker-free form of EncodedName as a key that maps back to the full
        // EncodedName; the ContainsKey check keeps Add from being given a key that is already
        // present.
        if (!string.IsNullOrEmpty(EncodedName)
            && EncodedName.Contains(PdfNamedAction.DecodeString(string.Empty, 1))
            && !FontFileNames.ContainsKey(EncodedName.Replace(PdfNamedAction.DecodeString(string.Empty, 1), "")))
        {
            FontFileNames.Add(EncodedName.Replace(PdfNamedAction.DecodeString(string.Empty, 1), ""), EncodedName);
        }

        // Each IndexOf cut keeps only the text before the first marker, so a name made of X, the
        // marker and Y becomes X.
        string name = EncodedName;
        int index = name.IndexOf(PdfNamedAction.DecodeString(string.Empty, 1));
        if (index >= 0)
        {
            name = name.Substring(0, index);
        }
        index = name.IndexOf(PdfNamedAction.DecodeString(string.Empty, 1));
        if (index >= 0)
        {
            name = name.Substring(0, index);
        }
        // The marker is removed only when the marked form is not already a key in FontFileNames,
        // so a registered name keeps its marker.
        if (name.Contains(PdfNamedAction.DecodeString(string.Empty, 1)) && !FontFileNames.ContainsKey(name))
        {
            name = name.Replace(PdfNamedAction.DecodeString(string.Empty, 1), "");
        }
        if (name.Contains(PdfNamedAction.DecodeString(string.Empty, 1)))
        {
            name = name.Replace(PdfNamedAction.DecodeString(string.Empty, 1), PdfNamedAction.DecodeString(string.Empty, 1));
        }
        if (name.Contains(PdfNamedAction.DecodeString(string.Empty, 1)))
        {
            name = name.Replace(PdfNamedAction.DecodeString(string.Empty, 1), "");
        }
        name = name.Trim();
        // A match on this one EncodedName value sets the name directly, no matter what the steps
        // above produced.
        if (EncodedName == PdfNamedAction.DecodeString(string.Empty, 1))
        {
            name = PdfNamedAction.DecodeString(string.Empty, 1);
        }

        // Order of preference: BaseName, when FontFileNames holds it as a value and the font index
        // knows it with or without the marker; then the cleaned name; then a name from
        // GetFilePath.
        if (FontFileNames.ContainsValue(BaseName)
            && (GetFontIndex().ContainsKey(BaseName)
                || GetFontIndex().ContainsKey(BaseName.Replace(PdfNamedAction.DecodeString(string.Empty, 1), ""))))
        {
            drawingFontTable.Add(emSize, new Font(BaseName, emSize, Style()));
        }
        else if (FontFileNames.ContainsValue(name) || GetFontIndex().ContainsKey(name))
        {
            if (name == PdfNamedAction.DecodeString(string.Empty, 1))
            {
                name = PdfNamedAction.DecodeString(string.Empty, 1);
            }
            drawingFontTable.Add(emSize, new Font(name, emSize, Style()));
        }
        else if (BaseName == PdfNamedAction.DecodeString(string.Empty, 1) && emSize == 1)
        {
            drawingFontTable.Add(emSize, new Font(GetFilePath(name), (float)(emSize * 0.9), Style()));
        }
        else
        {
            // The string returned by GetFilePath is passed as the Font family name.
            drawingFontTable.Add(emSize, new Font(GetFilePath(name), emSize, Style()));
        }
        return drawingFontTable;
    }

    /// <summary>
    /// When CharMap is already set, this returns null without loading anything. Otherwise it loads
    /// a font once and stores it in CharMap and LastFontFace.
    /// </summary>
    public FontProgram3 LoadFont(string path)
    {
        FontProgram3 font = null;
        if (CharMap != null)
        {
            return font;
        }

        string fileName;
        // A path that names an existing file is used as it is; any other value goes through
        // FindFontEntry, whose entry Value holds the file name.
        if (File.Exists(path))
        {
            fileName = path;
        }
        else
        {
            DictionaryEntry fontEntry = FindFontEntry(path);
            fileName = (string)fontEntry.Value;
        }

        string ext = Path.GetExtension(fileName);
        // The first two branches run only when the file name came from the index lookup (fileName
        // differs from path). Each later matching branch overwrites font, so the last branch that
        // matches decides the result.
        if (ext.ToLower() == PdfNamedAction.DecodeString(string.Empty, 7) && fileName != path)
        {
            font = LoadFont(fileName, path);
        }
        if (ext.ToLower() == PdfNamedAction.DecodeString(string.Empty, 7) && fileName != path)
        {
            font = LoadFontAt(fileName, 0);
        }
        if (ext.ToLower() == PdfNamedAction.DecodeString(string.Empty, 7))
        {
            font = LoadFontFromFile(fileName);
        }

        // When no extension matches, font is null and CharMap stays null, so the next call tries
        // the load again.
        CharMap = font;
        // The as cast leaves LastFontFace null when the loaded font is not an EmbeddedFont.
        LastFontFace = font as EmbeddedFont;
        return font;
    }

    /// <summary>
    /// Strips the decoded substrings and any trailing spaces. FontGroups keys are built and looked
    /// up with this same method, so both sides normalize alike.
    /// </summary>
    private static string NormalizeName(string name)
    {
        return name.Replace(PdfNamedAction.DecodeString(string.Empty, 0), "").Replace(PdfNamedAction.DecodeString(string.Empty, 0), "").Replace(PdfNamedAction.DecodeString(string.Empty, 0), "").Replace(PdfNamedAction.DecodeString(string.Empty, 0), "").TrimEnd(new char[] { ' ' });
    }

    /// <summary>
    /// Lookup order is the exact normalized key, then a key equal to the GetFilePath result, then
    /// the first key that contains it, then the marker-free GetFilePath result; the entry is then
    /// chosen by style.
    /// </summary>
    private DictionaryEntry FindFontEntry(string fontName)
    {
        string name = NormalizeName(fontName);
        ArrayList arrayList = null;
        if (GetFontIndex().ContainsKey(name))
        {
            arrayList = GetFontIndex()[name] as ArrayList;
        }
        else
        {
            string familyName = GetFilePath(fontName);
            string matchedKey = string.Empty;
            foreach (object key in GetFontIndex().Keys)
            {
                if (key.ToString().Equals(familyName))
                {
                    matchedKey = key.ToString();
                    break;
                }
            }
            // The Contains search runs only when no key is equal. Hashtable key order is not
            // fixed, so when several keys partly match, which one wins is not defined.
            if (matchedKey == string.Empty)
            {
                foreach (object key in GetFontIndex().Keys)
                {
                    if (key.ToString().Contains(familyName))
                    {
                        matchedKey = key.ToString();
                        break;
                    }
                }
            }
            // The as cast gives null when the stored value is not an ArrayList, and the check
            // below then retries with another key.
            arrayList = GetFontIndex()[matchedKey] as ArrayList;
        }

        if (arrayList == null)
        {
            string familyKey = GetFilePath(fontName).Replace(PdfNamedAction.DecodeString(string.Empty, 9), "");
            arrayList = GetFontIndex()[familyKey] as ArrayList;
        }

        string matched = MatchFontKey(arrayList, fontName);
        if (!string.IsNullOrEmpty(matched))
        {
            // Adds the style suffix when Style() has Bold or Italic set and the matched key does
            // not already end with that suffix.
            if ((Style() & FontStyle.Bold) == FontStyle.Bold
                && !TransformHelper.HasSuffix(matched, PdfNamedAction.DecodeString(string.Empty, 9)))
            {
                matched += PdfNamedAction.DecodeString(string.Empty, 9);
            }
            if ((Style() & FontStyle.Italic) == FontStyle.Italic
                && !TransformHelper.HasSuffix(matched, PdfNamedAction.DecodeString(string.Empty, 9)))
            {
                matched += PdfNamedAction.DecodeString(string.Empty, 9);
            }
            // Compares with the decoded text removed from both sides and returns the first entry
            // that is then equal.
            for (int i = 0; i < arrayList.Count; i++)
            {
                DictionaryEntry current = (DictionaryEntry)arrayList[i];
                string key = (string)current.Key;
                matched = matched.Replace(PdfNamedAction.DecodeString(string.Empty, 9), "");
                key = key.Replace(PdfNamedAction.DecodeString(string.Empty, 9), "");
                if (matched.Equals(key))
                {
                    return current;
                }
            }
        }
        // Falls back to the group's first entry; an empty group makes this index throw
        // ArgumentOutOfRangeException.
        return (DictionaryEntry)arrayList[0];
    }

    /// <summary>
    /// First pass: returns the first key that equals fontName once the decoded text is removed from
    /// both; later passes test tokens.
    /// </summary>
    private string MatchFontKey(ArrayList entries, string fontName)
    {
        for (int i = 0; i < entries.Count; i++)
        {
            DictionaryEntry entry = (DictionaryEntry)entries[i];
            string key = (string)entry.Key;
            key = key.Replace(PdfNamedAction.DecodeString(string.Empty, 4), "");
            fontName = fontName.Replace(PdfNamedAction.DecodeString(string.Empty, 4), "");
            if (fontName.Equals(key))
            {
                return key;
            }
        }

        List<string> keys = new List<string>();
        for (int i = 0; i < entries.Count; i++)
        {
            keys.Add(((DictionaryEntry)entries[i]).Key.ToString());
        }

        for (int i = 0; i < entries.Count; i++)
        {
            DictionaryEntry entry = (DictionaryEntry)entries[i];
            string key = (string)entry.Key;
            if (TransformHelper.HasToken(fontName, PdfNamedAction.DecodeString(string.Empty, 4)))
            {
                return key;
            }
            keys.Remove(key);
        }

        foreach (string candidate in keys)
        {
            if (TransformHelper.HasToken(candidate, PdfNamedAction.DecodeString(string.Empty, 4)))
            {
                for (int j = 0; j < entries.Count; j++)
                {
                    DictionaryEntry entry = (DictionaryEntry)entries[j];
                    string key = (string)entry.Key;
                    if (key.Equals(candidate))
                    {
                        return candidate;
                    }
                }
            }
        }

        foreach (string candidate in keys)
        {
            if (TransformHelper.HasToken(candidate, PdfNamedAction.DecodeString(string.Empty, 4)))
            {
                for (int j = 0; j < entries.Count; j++)
                {
                    DictionaryEntry entry = (DictionaryEntry)entries[j];
                    string key = (string)entry.Key;
                    if (key.Equals(candidate))
                    {
                        return candidate;
                    }
                }
            }
        }
        // An empty result makes FindFontEntry skip the style matching and take the group's first
        // entry.
        return string.Empty;
    }

    /// <summary>
    /// Builds FontGroups only once and returns at once when it already exists; a missing
    /// DefaultDirectory raises InvalidOperationException.
    /// </summary>
    private static void InitializeFontIndex()
    {
        if (FontGroups != null)
        {
            return;
        }
        string path = DefaultDirectory;
        if (!Directory.Exists(path))
        {
            throw new InvalidOperationException(PdfNamedAction.DecodeString(string.Empty, 12));
        }

        Hashtable fontNames = new Hashtable();
        // Two GetFiles searches. Files in ttc_file go through RegisterFontName and files in
        // ttf_file through ScanFontNames, and both add into fontNames.
        string[] ttf_file = Directory.GetFiles(path, PdfNamedAction.DecodeString(string.Empty, 12));
        string[] ttc_file = Directory.GetFiles(path, PdfNamedAction.DecodeString(string.Empty, 12));
        for (int i = 0; i < ttc_file.Length; i++)
        {
            RegisterFontName(fontNames, ttc_file[i]);
        }

        for (int i = 0; i < ttf_file.Length; i++)
        {
            ScanFontNames(fontNames, ttf_file[i]);
        }

        // FontGroups is assigned only after scanning succeeds, so an exception above leaves it
        // null and a later call retries. Names that match after NormalizeName share one ArrayList
        // of their DictionaryEntry items.
        FontGroups = new Hashtable();
        foreach (DictionaryEntry current in fontNames)
        {
            string text = (string)current.Key;
            string key = NormalizeName(text);
            ArrayList arrayList;
            if (FontGroups.ContainsKey(key))
            {
                arrayList = (ArrayList)FontGroups[key];
            }
            else
            {
                arrayList = new ArrayList();
                FontGroups.Add(key, arrayList);
            }
            arrayList.Add(current);
        }
    }
}
