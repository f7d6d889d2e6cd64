/*
 * Builds font objects for a page from the entries of ContentItems, treating each entry as a font
 * dictionary and returning one font per entry in entry order. For each entry it maps the font's
 * name back to a resource key through FindFontName to pick a size, then compares a subtype name
 * against constant names to choose one of three construction paths. Each path builds metrics with
 * CreateFontMetrics, creates a font, and swaps in those metrics while keeping the created font's
 * own width table. GetFontFamily and GetFontStyle turn a name string into enum values, and an
 * ArgumentException from GetFontFamily sends the first path to a metrics-based fallback.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using LanvoDex.Graphics;

namespace LanvoDex
{
    /// <summary>
    /// Represent a PDF page. 
    /// </summary>
    public abstract partial class PdfPageBase
    {
        /// <summary>
        /// Returns an empty array when ContentItems is null; otherwise each entry that completes
        /// without throwing adds one font, since every branch assigns fontbase from a constructor.
        /// </summary>
        internal PdfFontBase[] LoadFonts()
        {
            List<PdfFontBase> res = new List<PdfFontBase>();
            LoadPageLayers();

            if (ContentItems != null)
            {
                foreach (IndirectObjectEntry entry in ContentItems)
                {
                    // Each entry must resolve to a dictionary, because fontDict is dereferenced
                    // without a null check below.
                    PdfObjectDictionary fontDict = entry.GetOrCreateObject() as PdfObjectDictionary;
                    // Used as the size whenever the resource lookup yields a null or empty key.
                    float defaultFontSize = 12;
                    PdfName fontName = CrossTable.Dereference(fontDict.GetItem("")) as PdfName;
                    // Created before the size lookup, so if no subtype branch replaces it the font
                    // keeps size 12 even when GetFontSize returns another value.
                    PdfFontBase fontbase = new PdfFont((PdfFont)PdfNewDocument.DefaultFont, defaultFontSize);
                    string resourceFontName = FindFontName(fontName);
                    if (!string.IsNullOrEmpty(resourceFontName))
                    {
                        defaultFontSize = GetFontSize(resourceFontName);
                    }
                    if (fontDict.ContainsName(""))
                    {
                        PdfName subtype = CrossTable.Dereference(fontDict.GetItem("")) as PdfName;
                        if (subtype.Encoded() == "")
                        {
                            // GetFontFamily relies on Enum.Parse, which throws ArgumentException
                            // for a name that is not a PdfFontFamily member, so unknown names
                            // continue in the catch block.
                            try
                            {
                                PdfFontFamily ff = GetFontFamily(fontName.Encoded());
                                PdfFontStyle style = GetFontStyle(fontName.Encoded());
                                fontbase = new PdfFont(ff, defaultFontSize, style);
                            }
                            catch (ArgumentException)
                            {
                                FontMetrics4 bbTrueTypeFontMetrics = CreateFontMetrics(fontDict, defaultFontSize, fontName);
                                // Keeps the text after the first '+'; with no '+', IndexOf gives
                                // -1 and the start becomes 0, so the whole name is kept, e.g.
                                // "ABCDEF+ArialBold" gives "ArialBold" and "ArialBold" stays as
                                // is.
                                string prefix = fontName.Encoded().Substring(fontName.Encoded().IndexOf('+') + 1);
                                PdfFontStyle fontstype = PdfFontStyle.Regular;
                                // Remove(index) cuts everything from the match to the end, not
                                // just the word. Traced: "ArialBold" ends as "Arial" with Bold;
                                // "ArialItalic" ends as "Arial" with Regular; "ArialBoldItalic" is
                                // cut to "ArialBold" first, then to "Arial", with Regular.
                                if (prefix.Contains("Italic"))
                                {
                                    prefix = prefix.Remove(prefix.IndexOf("Italic"));
                                }
                                else if (prefix.Contains("Bold"))
                                {
                                    fontstype = PdfFontStyle.Bold;
                                }
                                else if (prefix.Contains("Italic"))
                                {
                                    fontstype = PdfFontStyle.Italic;
                                }
                                if (prefix.Contains("Italic"))
                                {
                                    fontstype = PdfFontStyle.Bold | PdfFontStyle.Italic;
                                }
                                if (prefix.Contains("Bold"))
                                {
                                    prefix = prefix.Remove(prefix.IndexOf("Bold"));
                                }
                                if (prefix.Contains("Italic"))
                                {
                                    prefix = prefix.Remove(prefix.IndexOf("Italic"));
                                }

                                fontbase = new PdfFont((PdfFont)PdfNewDocument.DefaultFont, defaultFontSize, fontstype);
                                // The default font's width table must be read before Metrics is
                                // replaced, because it is written back into the new metrics
                                // afterwards, replacing any widths CreateFontMetrics loaded.
                                PdfArrayBase defaultWidths = fontbase.Metrics.WidthTable();
                                fontbase.Metrics = bbTrueTypeFontMetrics;
                                fontbase.Metrics.FontName = prefix;
                                fontbase.Metrics.WidthTable(defaultWidths);
                            }
                        }
                        else if (subtype.Encoded() == "")
                        {
                            FontMetrics4 metrics = CreateFontMetrics(fontDict, defaultFontSize, fontName);
                            string prefix = fontName.Encoded().Substring(fontName.Encoded().IndexOf('+') + 1);
                            FontStyle fontStyle = FontStyle.Regular;
                            if (prefix.Contains("Italic"))
                            {
                                prefix = prefix.Remove(prefix.IndexOf("Italic"));
                            }
                            else if (prefix.Contains("Bold"))
                            {
                                fontStyle = FontStyle.Bold;
                            }
                            else if (prefix.Contains("Italic"))
                            {
                                fontStyle = FontStyle.Italic;
                            }
                            if (prefix.Contains("Italic"))
                            {
                                fontStyle = FontStyle.Bold | FontStyle.Italic;
                            }
                            if (prefix.Contains("Bold"))
                            {
                                prefix = prefix.Remove(prefix.IndexOf("Bold"));
                            }
                            if (prefix.Contains("Italic"))
                            {
                                prefix = prefix.Remove(prefix.IndexOf("Italic"));
                            }
                            // The first installed family whose name, with spaces removed, occurs
                            // inside the prefix wins and replaces the prefix with the family's
                            // spaced name, e.g. "TimesNewRoman" becomes "Times New Roman"; with no
                            // match the prefix is passed to System.Drawing.Font unchanged.
                            FontFamily[] families = FontFamily.Families;
                            for (int j = 0; j < families.Length; j++)
                            {
                                FontFamily family = families[j];
                                string name = family.Name.Replace(" ", string.Empty);
                                if (prefix.Contains(name))
                                {
                                    prefix = family.Name;
                                    break;
                                }
                            }
                            // The flag passed to PdfTrueTypeFont is true only when the font
                            // dictionary contains the checked name.
                            bool unicode = false;
                            if (fontDict.ContainsName(""))
                            {
                                unicode = true;
                            }
                            fontbase = new PdfTrueTypeFont(new System.Drawing.Font(prefix, defaultFontSize, fontStyle), unicode);
                            // Same order as the other paths: save the created font's widths,
                            // install the parsed metrics and trimmed name, then restore the saved
                            // widths.
                            PdfArrayBase widths = fontbase.Metrics.WidthTable();
                            fontbase.Metrics = metrics;
                            fontbase.Metrics.FontName = prefix;
                            fontbase.Metrics.WidthTable(widths);
                        }
                        else if (subtype.Encoded() == "" && fontDict.ContainsName(""))
                        {
                            // Starts as an empty array and is replaced when the entry is held
                            // directly as an array or through an indirect reference; the first
                            // element is read below, so at least one item is required.
                            PdfArray2 descendants = new PdfArray2();
                            if (fontDict.GetItem("") is PdfArray2)
                            {
                                descendants = fontDict.GetItem("") as PdfArray2;
                            }
                            if (fontDict.GetItem("") is IndirectObjectEntry)
                            {
                                descendants = (fontDict.GetItem("") as IndirectObjectEntry).GetOrCreateObject() as PdfArray2;
                            }
                            // Metrics come from the first descendant dictionary, while the name
                            // used for trimming and family matching comes from the descriptor that
                            // the descendant references.
                            PdfObjectDictionary descendant = (descendants.GetItemAt(0) as IndirectObjectEntry).GetOrCreateObject() as PdfObjectDictionary;
                            IndirectObjectEntry descriptorEntry = descendant.GetItem("") as IndirectObjectEntry;
                            PdfObjectDictionary descriptor = descriptorEntry.GetOrCreateObject() as PdfObjectDictionary;
                            PdfName descriptorFontName = descriptor.GetItem("") as PdfName;
                            FontMetrics4 descendantMetrics = CreateFontMetrics(descendant, defaultFontSize, descriptorFontName);
                            string prefix = descriptorFontName.Encoded().Substring(descriptorFontName.Encoded().IndexOf('+') + 1);
                            FontStyle descendantStyle = FontStyle.Regular;
                            if (prefix.Contains("Italic"))
                            {
                                prefix = prefix.Remove(prefix.IndexOf("Italic"));
                            }
                            else if (prefix.Contains("Bold"))
                            {
                                descendantStyle = FontStyle.Bold;
                            }
                            else if (prefix.Contains("Italic"))
                            {
                                descendantStyle = FontStyle.Italic;
                            }
                            if (prefix.Contains("Italic"))
                            {
                                descendantStyle = FontStyle.Bold | FontStyle.Italic;
                            }
                            if (prefix.Contains("Bold"))
                            {
                                prefix = prefix.Remove(prefix.IndexOf("Bold"));
                            }
                            if (prefix.Contains("Italic"))
                            {
                                prefix = prefix.Remove(prefix.IndexOf("Italic"));
                            }
                            FontFamily[] families = FontFamily.Families;
                            for (int j = 0; j < families.Length; j++)
                            {
                                FontFamily family = families[j];
                                string name = family.Name.Replace(" ", string.Empty);
                                if (prefix.Contains(name))
                                {
                                    prefix = family.Name;
                                    break;
                                }
                            }
                            // Math.Abs keeps the size passed to System.Drawing.Font non-negative
                            // if GetFontSize returned a negative value; this path always passes
                            // true as the unicode flag.
                            fontbase = new PdfTrueTypeFont(new System.Drawing.Font(prefix, Math.Abs(defaultFontSize), descendantStyle), true);
                            PdfArrayBase descendantWidths = fontbase.Metrics.WidthTable();
                            fontbase.Metrics = descendantMetrics;
                            fontbase.Metrics.FontName = prefix;
                            fontbase.Metrics.WidthTable(descendantWidths);
                        }
                    }
                    if (fontbase != null)
                    {
                        fontbase.InternalFontName = fontName.Encoded();
                        res.Add(fontbase);
                    }
                }
            }
           // The array order matches the ContentItems order.
           return res.ToArray();
        }

        /// <summary>
        /// Returns a fresh FontMetrics4 with only default values when the descriptor entry is
        /// absent, so BaseSize, FullName and FontName are set only when a descriptor exists.
        /// </summary>
        internal FontMetrics4 CreateFontMetrics(PdfObjectDictionary fontDictionary, float fontSize, PdfName fontName)
        {
            FontMetrics4 adaptor = new FontMetrics4();
            if (!fontDictionary.ContainsName(""))
            {
                return adaptor;
            }
            // The descriptor is expected as an indirect reference; a direct dictionary would make
            // the cast yield null.
            PdfObjectDictionary descriptor = (fontDictionary.GetItem("") as IndirectObjectEntry).GetOrCreateObject() as PdfObjectDictionary;
            PdfNumber ascent = descriptor.GetItem("") as PdfNumber;
            if (ascent != null)
            {
                adaptor.Ascent = ascent.IntValue();
            }
            PdfNumber descent = descriptor.GetItem("") as PdfNumber;
            if (descent != null)
            {
                adaptor.Descent = descent.IntValue();
            }
            // Scale is the full ascent-to-descent span, e.g. ascent 891 and descent -216 give
            // 1107; it stays unset unless both numbers are present.
            if (ascent != null && descent != null)
            {
                adaptor.Scale = adaptor.Ascent - adaptor.Descent;
            }
            adaptor.BaseSize = fontSize;
            adaptor.FullName = fontName.Encoded();
            PdfArray2 widthArray = null;
            // The width array may be stored directly or behind an indirect reference, and every
            // element must be a PdfNumber.
            if (fontDictionary.ContainsName(""))
            {
                widthArray = fontDictionary.GetItem("") as PdfArray2;
                if (widthArray == null)
                {
                    widthArray = (fontDictionary.GetItem("") as IndirectObjectEntry).GetOrCreateObject() as PdfArray2;
                }
                int[] widths = new int[widthArray.ItemCount()];
                for (int i = 0; i < widthArray.ItemCount(); i++)
                {
                    widths[i] = (widthArray.GetItemAt(i) as PdfNumber).IntValue();
                }
                adaptor.WidthTable(new PdfIntArray(widths));
            }
            adaptor.FontName = fontName.Encoded();
            return adaptor;
        }

        /// <summary>
        /// The while acts as an if because the trailing break ends it after one pass; when "Italic"
        /// is absent the result is Regular.
        /// </summary>
        protected PdfFontStyle GetFontStyle(string fontFamilyString)
        {
            int index = fontFamilyString.IndexOf("Italic");
            PdfFontStyle fontStyle = PdfFontStyle.Regular;
            string fontName;
            while (index >= 0)
            {
                // The compared text begins one character past where the searched word starts, so a
                // style is chosen only when that remainder equals one of the case labels exactly;
                // any other text leaves Regular.
                fontName = fontFamilyString.Substring(index + 1, fontFamilyString.Length - index - 1);
                switch (fontName)
                {
                    case "Italic":
                        fontStyle = PdfFontStyle.Italic;
                        break;
                    case "Bold\r\n":
                        fontStyle = PdfFontStyle.Bold;
                        break;
                    case "Bold Italic":
                        fontStyle = PdfFontStyle.Italic | PdfFontStyle.Bold;
                        break;
                    default:
                        break;
                }
                break;
            }
            return fontStyle;
        }

        /// <summary>
        /// Gets the font family for the given font string.
        /// </summary>
        /// <param name="fontFamilyString">A font's string description.</param>
        /// <returns>Font family for the given string.</returns>
        protected PdfFontFamily GetFontFamily(string fontFamilyString)
        {
            // The family name is the text before the first "Italic", or the whole string when it
            // has none.
            int index = fontFamilyString.IndexOf("Italic");
            PdfFontFamily fontFamily = PdfFontFamily.Helvetica;
            string familyName = fontFamilyString;
            if (index >= 0)
            {
                familyName = fontFamilyString.Substring(0, index);
            }
            if (familyName == "TiRo A")
            {
                fontFamily = PdfFontFamily.TimesRoman;
            }
            else
            {
                // Enum.Parse matches member names ignoring case and throws ArgumentException for
                // unknown or empty names, which LoadFonts relies on to switch to its fallback
                // path.
                fontFamily = (PdfFontFamily)System.Enum.Parse(typeof(PdfFontFamily), familyName, true);
            }
            return fontFamily;
        }

        /// <summary>
        /// Returns the resource key whose font dictionary's base name equals fontName, comparing
        /// encoded forms; returns null when the resources lack the font sub-dictionary or no entry
        /// matches.
        /// </summary>
        internal string FindFontName(PdfName fontName)
        {
            ResourceRegistry resources = GetResources();
            if (!resources.ContainsName(""))
            {
                return null;
            }
            PdfObjectDictionary fonts;
            // The font sub-dictionary may be held directly or behind an indirect reference, so
            // both forms are resolved to a dictionary.
            if (resources.GetItem("") is PdfObjectDictionary)
            {
                fonts = resources.GetItem("") as PdfObjectDictionary;
            }
            else
            {
                fonts = (resources.GetItem("") as IndirectObjectEntry).GetOrCreateObject() as PdfObjectDictionary;
            }
            Dictionary<PdfName, IEnabledState> entries = fonts.GetEntries();
            // Entries are checked in the dictionary's enumeration order and the first match is
            // returned; each value must be an indirect reference to a dictionary.
            foreach (KeyValuePair<PdfName, IEnabledState> pair in entries)
            {
                PdfObjectDictionary font = (pair.Value as IndirectObjectEntry).GetOrCreateObject() as PdfObjectDictionary;
                PdfName baseFont = CrossTable.Dereference(font.GetItem("")) as PdfName;
                if (baseFont.Encoded() == fontName.Encoded())
                {
                    return pair.Key.Encoded();
                }
            }
            return null;
        }
    }
}
