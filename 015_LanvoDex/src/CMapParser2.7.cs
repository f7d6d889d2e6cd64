/*
 * Reads font data out of the PDF font dictionary held in fontDictionary and turns it into names
 * the rest of the parser can use. ReadDictionary walks an array of numbers and names to build a
 * code-to-name map. ResolveFontEntry and ResolveFontName derive a font name from the base font
 * name, trimming subset prefixes and style suffixes and mapping the result through the installed
 * families that LoadFontFamilies caches in FontFamilies. That mapping only happens after
 * LoadFontFamilies has run; before then FontFamilies is null and the cleaned name is returned
 * unchanged. The remaining helpers split angle-bracketed tokens and decode their hex digits into
 * characters.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Drawing.Text;

internal partial class CMapParser2
{
    /// <summary>
    /// Builds a map from character code, written as decimal text, to encoded name. A number in the
    /// array sets the current code, and each name after it is stored under that code before the
    /// code is incremented. For example, the items 32, a, b, 40, c give 32→a, 33→b and 40→c. A code
    /// that comes up twice makes Dictionary.Add throw.
    /// </summary>
    private Dictionary<string, string> ReadDictionary()
    {
        string name;
        // Starting at 0 means names that come before any number get the codes 0, 1, 2 and so on.
        int resId = 0;
        Dictionary<string, string> resources = new Dictionary<string, string>();
        PdfDictionary fontResources = null;

        // A missing entry yields an empty map rather than null, so callers can enumerate the
        // result without a check.
        if (!this.fontDictionary.Contains(""))
        {
            return resources;
        }

        // The entry may be an indirect reference or an inline dictionary. Any other type leaves
        // fontResources null, and the method returns the empty map.
        if (this.fontDictionary.GetValue("") is PdfReference)
        {
            fontResources = (this.fontDictionary.GetValue("") as PdfReference).GetObject() as PdfDictionary;
        }
        else if (this.fontDictionary.GetValue("") is PdfDictionary)
        {
            fontResources = this.fontDictionary.GetValue("") as PdfDictionary;
        }

        if (fontResources == null || !fontResources.Contains(""))
        {
            return resources;
        }

        // The array may also be reached through a reference.
        PdfArray names = fontResources.GetValue("") is PdfReference
            ? (fontResources.GetValue("") as PdfReference).GetObject() as PdfArray
            : fontResources.GetValue("") as PdfArray;

        for (int i = 0; i < names.GetCount(); i++)
        {
            name = string.Empty;
            // Items that are neither numbers nor names are skipped and leave the current code as
            // it is.
            if (names.GetItem(i) is PdfNumber)
            {
                resId = (names.GetItem(i) as PdfNumber).GetIntValue();
            }
            else if (names.GetItem(i) is PdfName)
            {
                name = (names.GetItem(i) as PdfName).GetValue();
                resources.Add(resId.ToString(), StringCodec.Encode(name));
                resId++;
            }
        }

        return resources;
    }

    /// <summary>
    /// Enumerates the installed families only once. Later calls return at once while FontFamilies
    /// is non-null.
    /// </summary>
    private void LoadFontFamilies()
    {
        if (FontFamilies != null)
        {
            return;
        }

        InstalledFontCollection installedFonts = new InstalledFontCollection();
        int count = installedFonts.Families.Length;
        FontFamilies = new Dictionary<string, string>();
        for (int i = 0; i < count; i++)
        {
            string familyName = installedFonts.Families[i].Name;
            // The key is the family name after the Replace, and the value is the original name.
            // Two families that give the same key would make Add throw.
            FontFamilies.Add(familyName.Replace("", ""), familyName);
        }
    }

    /// <summary>
    /// Returns the raw base font name paired with a derived name and also stores the pair in
    /// lastResult. If the base font entry is missing, both parts are empty.
    /// </summary>
    private KeyValuePair<string, string> ResolveFontEntry()
    {
        KeyValuePair<string, string> fontName = new KeyValuePair<string, string>();

        string fontResource = string.Empty;
        string fontWidgetName = string.Empty;
        if (this.fontDictionary.Contains(""))
        {
            PdfName baseFontName = this.fontDictionary.GetValue("") as PdfName;
            fontResource = baseFontName.GetValue();

            // A subset name such as "ABCDEF+Arial" becomes "Arial" when no embedded font is
            // present. With an embedded font, the full name is kept.
            if (baseFontName.GetValue().Contains("+") && !this.HasEmbeddedFont())
            {
                fontWidgetName = baseFontName.GetValue().Split('+')[1];
            }
            else
            {
                fontWidgetName = baseFontName.GetValue();
            }

            if (this.HasEmbeddedFont())
            {
                if (fontWidgetName.Contains(""))
                {
                    fontWidgetName = fontWidgetName.Replace("", "");
                }

                // For an embedded font whose raw name is longer than 30 characters, an exact match
                // in the registry supplies the name. Otherwise the first 24 characters get '-' and
                // five random uppercase letters appended, which gives 30 characters. Because of
                // the random part, repeated calls can give different names.
                if (fontResource.Length > 30)
                {
                    bool isContains = false;
                    foreach (string key in FontRegistry.GetInstance().GetFontNames().Keys)
                    {
                        if (fontResource == key)
                        {
                            isContains = true;
                            fontWidgetName = FontRegistry.GetInstance().GetFontNames()[fontResource];
                            break;
                        }
                    }

                    if (!isContains)
                    {
                        string randomString = "";
                        int length = 5;
                        fontWidgetName = fontResource.Substring(0, 24);
                        Random random = new Random();
                        for (int i = 0; i < length; i++)
                        {
                            randomString += (char)random.Next(65, 90);
                        }

                        fontWidgetName += '-';
                        fontWidgetName += randomString;
                    }
                }
            }
            else
            {
                // Only the first matching branch of this chain applies. It replaces the name with
                // a fixed family name.
                if (fontWidgetName.Contains(""))
                {
                    fontWidgetName = "";
                }
                else if (fontWidgetName.Contains(""))
                {
                    fontWidgetName = "";
                }
                else if (fontWidgetName.Contains(""))
                {
                    fontWidgetName = "";
                }
                else if (fontWidgetName.Contains(""))
                {
                    fontWidgetName = "";
                }
                else if (fontWidgetName == "")
                {
                    fontWidgetName = "";
                }
                else if (fontWidgetName.Contains(""))
                {
                    fontWidgetName = "";
                }

                // The name is cut at the first hyphen, so "Arial-BoldMT" becomes "Arial". When
                // there is no hyphen, it is cut at the first comma instead.
                if (fontWidgetName.Contains("-"))
                {
                    fontWidgetName = fontWidgetName.Split('-')[0];
                }
                else if (fontWidgetName.Contains(""))
                {
                    fontWidgetName = fontWidgetName.Split(',')[0];
                }

                if (fontWidgetName.Contains("MT-"))
                {
                    fontWidgetName = fontWidgetName.Replace("MT-", "");
                }

                // Any exception during the family lookup is swallowed and leaves the cleaned name
                // as it is.
                try
                {
                    if (FontFamilies != null && FontFamilies.ContainsKey(fontWidgetName))
                    {
                        fontWidgetName = FontFamilies[fontWidgetName];
                    }
                }
                catch
                {
                }
            }
        }

        fontName = new KeyValuePair<string, string>(fontResource, fontWidgetName);
        this.lastResult = fontName;
        return fontName;
    }

    /// <summary>
    /// Derives the same name as ResolveFontEntry but returns only that name and leaves lastResult
    /// alone. Long embedded names are handled differently here.
    /// </summary>
    private string ResolveFontName()
    {
        string fontWidgetKey = string.Empty;

        if (this.fontDictionary.Contains(""))
        {
            PdfName baseFontName = this.fontDictionary.GetValue("") as PdfName;

            if (baseFontName.GetValue().Contains("+") && !this.HasEmbeddedFont())// filter "BAAAAA+"
            {
                fontWidgetKey = baseFontName.GetValue().Split('+')[1];
            }
            else
            {
                fontWidgetKey = baseFontName.GetValue();
            }

            if (this.HasEmbeddedFont())
            {
                if (fontWidgetKey.Contains(""))
                {
                    fontWidgetKey = fontWidgetKey.Replace("", "");
                }

                // The key is first cut to 30 characters. Only when that matches a registry key are
                // its last five characters replaced.
                if (fontWidgetKey.Length > 30)
                {
                    fontWidgetKey = fontWidgetKey.Substring(0, 30);

                    foreach (string key in FontRegistry.GetInstance().GetFontNames().Keys)
                    {
                        if (fontWidgetKey == key)
                        {
                            string randomString = "";
                            int length = 5;
                            Random random = new Random();
                            for (int i = 0; i < length; i++)
                            {
                                // Each draw appends its number as text, so the five draws add ten
                                // digits. The key then becomes its first 25 characters plus those
                                // digits, for example "…6771808966".
                                randomString += random.Next(65, 90);
                            }

                            fontWidgetKey = fontWidgetKey.Substring(0, fontWidgetKey.Length - 5);
                            fontWidgetKey += randomString;
                            break;
                        }
                    }
                }
            }
            else
            {
                if (fontWidgetKey.Contains(""))
                {
                    fontWidgetKey = "";
                }
                else if (fontWidgetKey.Contains(""))
                {
                    fontWidgetKey = "";
                }
                else if (fontWidgetKey.Contains(""))
                {
                    fontWidgetKey = "";
                }
                else if (fontWidgetKey.Contains(""))
                {
                    fontWidgetKey = "";
                }
                else if (fontWidgetKey == "")
                {
                    fontWidgetKey = "";
                }
                else if (fontWidgetKey.Contains(""))
                {
                    fontWidgetKey = "";
                }

                if (fontWidgetKey.Contains("-"))
                {
                    fontWidgetKey = fontWidgetKey.Split('-')[0];
                }
                else if (fontWidgetKey.Contains(""))
                {
                    fontWidgetKey = fontWidgetKey.Split(',')[0];
                }

                if (fontWidgetKey.Contains("MT-"))
                {
                    fontWidgetKey = fontWidgetKey.Replace("MT-", "");
                }

                try
                {
                    if (FontFamilies != null && FontFamilies.ContainsKey(fontWidgetKey))
                    {
                        fontWidgetKey = FontFamilies[fontWidgetKey];
                    }
                }
                catch
                {
                }
            }
        }

        return fontWidgetKey;
    }

    /// <summary>
    /// Reads four hex digits per character while the remaining length is a multiple of four. Once
    /// the length is not, it switches to two digits and stays there. For example, "0041" gives "A",
    /// and "4142" also takes the four-digit path and gives one character.
    /// </summary>
    private string DecodeHexString(string strPath)
    {
        string foundHex = Convert.ToString("");
        int bytesLen = 4;
        strPath = StripMarkers(strPath);
        string hexPath = strPath;
        while (strPath.Length > 0)
        {
            if (strPath.Length % 4 != 0)
            {
                bytesLen = 2;
            }

            string bytesChars = strPath.Substring(0, bytesLen);
            foundHex = (foundHex + (char)System.Int64.Parse(bytesChars, System.Globalization.NumberStyles.HexNumber));
            strPath = strPath.Substring(bytesLen, strPath.Length - bytesLen);
        }

        // In this case the whole hex text is parsed again as one int. Its bytes are decoded with
        // code page 1251, and only the first character is kept. On little-endian machines that
        // character comes from the lowest byte, so "00C0" decodes byte C0.
        if (foundHex.Contains("") || foundHex.Contains(""))
        {
            byte[] buffer = BitConverter.GetBytes(int.Parse(hexPath, System.Globalization.NumberStyles.HexNumber));
            string charText = Encoding.GetEncoding(1251).GetString(buffer);
            return charText.Remove(1);
        }

        return foundHex;
    }

    /// <summary>
    /// Always reads two hex digits per character, so "4142" gives "AB". An odd number of digits
    /// makes the last Substring throw.
    /// </summary>
    private string DecodeHexPrefix(string strPath)
    {
        string foundHex = Convert.ToString("");
        int bytesLen = 2;
        strPath = StripMarkers(strPath);
        while (strPath.Length > 0)
        {
            string bytesChars = strPath.Substring(0, bytesLen);
            foundHex = (foundHex + (char)System.Int64.Parse(bytesChars, System.Globalization.NumberStyles.HexNumber));
            strPath = strPath.Substring(bytesLen, strPath.Length - bytesLen);
        }
        return foundHex;
    }

    /// <summary>
    /// Collects the text between each '&lt;' and the next '&gt;' and discards everything outside
    /// the brackets. For example, "&lt;0041&gt; x &lt;0042&gt;" gives "0041" and "0042". The loop
    /// stops as soon as either bracket is missing from the rest of the string.
    /// </summary>
    internal static List<string> SplitAngleBracketNames(string result)
    {
        List<string> hexs = new List<string>();
        int openBracketIndex = result.IndexOf('<');
        int closeBracketIndex = result.IndexOf('>');
        while (openBracketIndex >= 0 && closeBracketIndex >= 0)
        {
            string hexStr = result.Substring(openBracketIndex + 1, closeBracketIndex - 1 - openBracketIndex);
            hexs.Add(hexStr);

            // Searching resumes in the text after the closing bracket, so brackets that were
            // already used are never found again.
            result = result.Substring(closeBracketIndex + 1, result.Length - 1 - closeBracketIndex);
            openBracketIndex = result.IndexOf('<');
            closeBracketIndex = result.IndexOf('>');
        }

        return hexs;
    }

    /// <summary>
    /// Accepts only the digits and the letters a–f in either case. An empty string returns true.
    /// </summary>
    private bool IsHexString(string s)
    {
        for (int i = 0; i < s.Length; i++)
        {
            if (!((s[i] >= '0' && s[i] <= '9') || (s[i] >= 'a' && s[i] <= 'f') || (s[i] >= 'A' && s[i] <= 'F')))
            {
                return false;
            }
        }

        return true;
    }
}
