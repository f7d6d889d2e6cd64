/*
 * Turns the fonts a page uses into font objects, and pulls images out of the page. GetFonts loads
 * layer resources and walks ContentItems as references to font dictionaries. For each one it reads
 * a subtype name and takes one of three paths: a standard font chosen by GetFontFamily and
 * GetFontStyle, or a TrueType font built from a System.Drawing font whose metrics are swapped for
 * those from CreateFontMetrics. FindFontName maps a base font name back to its resource key, which
 * ReadTextSize turns into a size. ExtractImages loads RenderPage on first use and then asks it for
 * the images.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using LanvoDex.Actions;
using LanvoDex.Graphics;

namespace LanvoDex
{
    /// <summary>
    /// Represents a page in PDF document.
    /// </summary>
    public abstract partial class PdfPageBase
    {
        #region Helper Functions
        internal PdfFontBase[] GetFonts()
        {
            List<PdfFontBase> fonts = new List<PdfFontBase>();
            // ContentItems is read only after this load, so a null collection afterwards means
            // there are no fonts, and an empty array is returned rather than null.
            LoadLayerResources();
            if (ContentItems == null)
            {
                return fonts.ToArray();
            }
            // The foreach casts every item to PdfReferenceHolder, so an item of any other type
            // throws InvalidCastException.
            foreach (PdfReferenceHolder holder in ContentItems)
            {
                PdfDictionary dic = holder.GetObject() as PdfDictionary;
                float size = 12f;
                // fontName is the raw name from the dictionary and is used on every path below,
                // including as InternalFontName, so a dictionary without it fails with a null
                // dereference.
                PdfName fontName = PdfCrossTable.Dereference(dic.GetItem(PdfNamedAction.DecryptString("", 12))) as PdfName;
                PdfFontBase currentFont = new PdfFont((PdfFont)PdfNewDocument.DefaultFont, size);
                // FindFontName returns the resource key whose base-font entry equals fontName, or
                // null; that key decides the size used by every branch below.
                string name = FindFontName(fontName);
                size = ReadTextSize(name);

                if (dic.ContainsKey(PdfNamedAction.DecryptString("", 12)))
                {
                    PdfName subtype = PdfCrossTable.Dereference(dic.GetItem(PdfNamedAction.DecryptString("", 12))) as PdfName;
                    if (subtype.GetValue() == PdfNamedAction.DecryptString("", 12))
                    {
                        // GetFontFamily uses Enum.Parse, which throws ArgumentException for a name
                        // that is not a PdfFontFamily member. The catch then builds the font from
                        // the dictionary's own metrics instead.
                        try
                        {
                            PdfFontFamily family = GetFontFamily(fontName.GetValue());
                            PdfFontStyle style = GetFontStyle(fontName.GetValue());
                            currentFont = new PdfFont(family, size, style);
                        }
                        catch (ArgumentException)
                        {
                            TextRunMetrics metrics = CreateFontMetrics(dic, size, fontName);
                            // Drops everything up to and including the first '+'. If there is no
                            // '+', IndexOf gives -1 and Substring(0) keeps the whole name; for
                            // example, "ABCDEF+Name" becomes "Name".
                            string baseName = fontName.GetValue().Substring(fontName.GetValue().IndexOf('+') + 1);
                            PdfFontStyle style = PdfFontStyle.Regular;
                            // Only one of these three tests runs: the first trims a suffix, and
                            // the others set Bold or Italic. The test after them can still replace
                            // the style with Bold | Italic.
                            if (baseName.Contains(PdfNamedAction.DecryptString("", 12)))
                            {
                                baseName = baseName.Remove(baseName.IndexOf(PdfNamedAction.DecryptString("", 12)));
                            }
                            else if (baseName.Contains(PdfNamedAction.DecryptString("", 12)))
                            {
                                style = PdfFontStyle.Bold;
                            }
                            else if (baseName.Contains(PdfNamedAction.DecryptString("", 12)))
                            {
                                style = PdfFontStyle.Italic;
                            }
                            if (baseName.Contains(PdfNamedAction.DecryptString("", 12)))
                            {
                                style = PdfFontStyle.Bold | PdfFontStyle.Italic;
                            }
                            if (baseName.Contains(PdfNamedAction.DecryptString("", 12)))
                            {
                                baseName = baseName.Remove(baseName.IndexOf(PdfNamedAction.DecryptString("", 12)));
                            }
                            if (baseName.Contains(PdfNamedAction.DecryptString("", 12)))
                            {
                                baseName = baseName.Remove(baseName.IndexOf(PdfNamedAction.DecryptString("", 12)));
                            }
                            currentFont = new PdfFont((PdfFont)PdfNewDocument.DefaultFont, size, style);
                            // The width table is taken from the default font before Metrics is
                            // replaced and written back afterwards. The font therefore ends up
                            // with the default font's widths, not the array CreateFontMetrics
                            // read.
                            IntSequence widths = currentFont.Metrics.GetWidths();
                            currentFont.Metrics = metrics;
                            currentFont.Metrics.FontFamily = baseName;
                            currentFont.Metrics.SetWidths(widths);
                        }
                    }
                    else if (subtype.GetValue() == PdfNamedAction.DecryptString("", 12))
                    {
                        TextRunMetrics metrics = CreateFontMetrics(dic, size, fontName);
                        string baseName = fontName.GetValue().Substring(fontName.GetValue().IndexOf('+') + 1);
                        // This path builds System.Drawing.FontStyle values, because the result is
                        // a PdfTrueTypeFont built from a System.Drawing.Font.
                        System.Drawing.FontStyle style = System.Drawing.FontStyle.Regular;
                        if (baseName.Contains(PdfNamedAction.DecryptString("", 12)))
                        {
                            baseName = baseName.Remove(baseName.IndexOf(PdfNamedAction.DecryptString("", 12)));
                        }
                        else if (baseName.Contains(PdfNamedAction.DecryptString("", 12)))
                        {
                            style = System.Drawing.FontStyle.Bold;
                        }
                        else if (baseName.Contains(PdfNamedAction.DecryptString("", 12)))
                        {
                            style = System.Drawing.FontStyle.Italic;
                        }
                        if (baseName.Contains(PdfNamedAction.DecryptString("", 12)))
                        {
                            style = System.Drawing.FontStyle.Bold | System.Drawing.FontStyle.Italic;
                        }
                        if (baseName.Contains(PdfNamedAction.DecryptString("", 12)))
                        {
                            baseName = baseName.Remove(baseName.IndexOf(PdfNamedAction.DecryptString("", 12)));
                        }
                        if (baseName.Contains(PdfNamedAction.DecryptString("", 12)))
                        {
                            baseName = baseName.Remove(baseName.IndexOf(PdfNamedAction.DecryptString("", 12)));
                        }
                        // Each installed family name is compared with its spaces removed, so
                        // "Times New Roman" is tested as "TimesNewRoman". The first family in
                        // enumeration order whose packed name occurs in baseName supplies the
                        // spaced name. If none matches, baseName stays as it was stripped.
                        foreach (System.Drawing.FontFamily family in System.Drawing.FontFamily.Families)
                        {
                            string fontName1 = family.Name.Replace(" ", string.Empty);
                            if (baseName.Contains(fontName1))
                            {
                                baseName = family.Name;
                                break;
                            }
                        }
                        // The font is embedded only when the dictionary contains the checked key.
                        bool bEmbed = false;
                        if (dic.ContainsKey(PdfNamedAction.DecryptString("", 12)))
                        {
                            bEmbed = true;
                        }
                        currentFont = new LanvoDex.Graphics.PdfTrueTypeFont(new System.Drawing.Font(baseName, size, style), bEmbed);
                        IntSequence widths = currentFont.Metrics.GetWidths();
                        currentFont.Metrics = metrics;
                        currentFont.Metrics.FontFamily = baseName;
                        currentFont.Metrics.SetWidths(widths);
                    }
                    else if (subtype.GetValue() == PdfNamedAction.DecryptString("", 12)
                        && dic.ContainsKey(PdfNamedAction.DecryptString("", 12)))
                    {
                        // Only the first element of the descendant array is followed. Its
                        // descriptor gives the name, and metrics are read from the descendant
                        // dictionary rather than from the outer one.
                        PdfArray descendants = dic.GetItem(PdfNamedAction.DecryptString("", 12)) as PdfArray;
                        PdfDictionary descendant = (descendants.GetItem(0) as PdfReferenceHolder).GetObject() as PdfDictionary;
                        PdfReferenceHolder descriptorHolder = descendant.GetItem(PdfNamedAction.DecryptString("", 12)) as PdfReferenceHolder;
                        PdfDictionary descriptor = descriptorHolder.GetObject() as PdfDictionary;
                        PdfName descendantName = descriptor.GetItem(PdfNamedAction.DecryptString("", 12)) as PdfName;
                        TextRunMetrics metrics = CreateFontMetrics(descendant, size, descendantName);
                        string baseName = descendantName.GetValue().Substring(descendantName.GetValue().IndexOf('+') + 1);
                        System.Drawing.FontStyle style = System.Drawing.FontStyle.Regular;
                        if (baseName.Contains(PdfNamedAction.DecryptString("", 12)))
                        {
                            baseName = baseName.Remove(baseName.IndexOf(PdfNamedAction.DecryptString("", 12)));
                        }
                        else if (baseName.Contains(PdfNamedAction.DecryptString("", 12)))
                        {
                            style = System.Drawing.FontStyle.Bold;
                        }
                        else if (baseName.Contains(PdfNamedAction.DecryptString("", 12)))
                        {
                            style = System.Drawing.FontStyle.Italic;
                        }
                        if (baseName.Contains(PdfNamedAction.DecryptString("", 12)))
                        {
                            style = System.Drawing.FontStyle.Bold | System.Drawing.FontStyle.Italic;
                        }
                        if (baseName.Contains(PdfNamedAction.DecryptString("", 12)))
                        {
                            baseName = baseName.Remove(baseName.IndexOf(PdfNamedAction.DecryptString("", 12)));
                        }
                        if (baseName.Contains(PdfNamedAction.DecryptString("", 12)))
                        {
                            baseName = baseName.Remove(baseName.IndexOf(PdfNamedAction.DecryptString("", 12)));
                        }
                        foreach (System.Drawing.FontFamily family in System.Drawing.FontFamily.Families)
                        {
                            string fontName1 = family.Name.Replace(" ", string.Empty);
                            if (baseName.Contains(fontName1))
                            {
                                baseName = family.Name;
                                break;
                            }
                        }
                        // Math.Abs turns a negative size from ReadTextSize into a positive em
                        // size. Fonts built on this path are always embedded.
                        currentFont = new LanvoDex.Graphics.PdfTrueTypeFont(new System.Drawing.Font(baseName,
                            Math.Abs(size), style), true);
                        IntSequence widths = currentFont.Metrics.GetWidths();
                        currentFont.Metrics = metrics;
                        currentFont.Metrics.FontFamily = baseName;
                        currentFont.Metrics.SetWidths(widths);
                    }
                }
                if (currentFont != null)
                {
                    // Stores the unstripped dictionary name, including any prefix before '+', so
                    // the font can be matched back to the name the page uses.
                    currentFont.InternalFontName = fontName.GetValue();
                    fonts.Add(currentFont);
                }
            }
            return fonts.ToArray();
        }
        /// <summary>
        /// Fills metrics only when the dictionary has the descriptor key; otherwise it returns a
        /// TextRunMetrics with none of these fields set. Width is ascent minus descent, so an
        /// ascent of 900 and a descent of -200 give 1100.
        /// </summary>
        internal TextRunMetrics CreateFontMetrics(PdfDictionary fontDictionary, float size, PdfName fontName)
        {
            TextRunMetrics metrics = new TextRunMetrics();
            if (fontDictionary.ContainsKey(PdfNamedAction.DecryptString("", 12)))
            {
                PdfDictionary descDict = (fontDictionary.GetItem(PdfNamedAction.DecryptString("", 12)) as PdfReferenceHolder).GetObject() as PdfDictionary;
                metrics.Ascent = (descDict.GetItem(PdfNamedAction.DecryptString("", 12)) as PdfNumber).GetStatus();
                metrics.Descent = (descDict.GetItem(PdfNamedAction.DecryptString("", 12)) as PdfNumber).GetStatus();
                metrics.FontSize = size;
                metrics.Width = metrics.Ascent - metrics.Descent;
                metrics.DisplayText = fontName.GetValue();
                PdfArray pdfArray = null;
                if (fontDictionary.ContainsKey(PdfNamedAction.DecryptString("", 12)))
                {
                    // The widths entry may be a direct array or a reference to one; the cast to
                    // PdfArray fails for a reference, which is then resolved through the holder.
                    pdfArray = fontDictionary.GetItem(PdfNamedAction.DecryptString("", 12)) as PdfArray;
                    if (pdfArray == null)
                    {
                        PdfReferenceHolder widthsHolder = fontDictionary.GetItem(PdfNamedAction.DecryptString("", 12)) as PdfReferenceHolder;
                        pdfArray = widthsHolder.GetObject() as PdfArray;
                    }
                    // Copies the entries in order into an int array; an entry that is not a
                    // PdfNumber makes the cast null and the read throws.
                    int[] widths = new int[pdfArray.Count];
                    int count = 0;
                    while (count < pdfArray.Count)
                    {
                        widths[count] = (pdfArray.GetItem(count) as PdfNumber).GetStatus();
                        count++;
                    }
                    metrics.SetWidths(new IntArraySequence(widths));
                }
                // Set after the widths so that FontFamily holds the full font name even when no
                // widths entry exists; GetFonts later overwrites it with the stripped base name.
                metrics.FontFamily = fontName.GetValue();
            }
            return metrics;
        }
        /// <summary>
        /// Splits the name at the first occurrence of a marker and compares the rest against fixed
        /// style names; no marker or no match gives Regular.
        /// </summary>
        protected PdfFontStyle GetFontStyle(string fontFamilyString)
        {
            int index = fontFamilyString.IndexOf(PdfNamedAction.DecryptString("", 12));
            PdfFontStyle style = PdfFontStyle.Regular;
            if (index >= 0)
            {
                // Takes the text after the character at index. For a 10-character string with
                // index 6, the length is 10 - 6 - 1 = 3, which is the last three characters.
                string styleName = fontFamilyString.Substring(index + 1, fontFamilyString.Length - index - 1);
                if (styleName == PdfNamedAction.DecryptString("", 12)
                    || styleName == PdfNamedAction.DecryptString("", 12))
                {
                    style = PdfFontStyle.Italic;
                }
                else if (styleName == PdfNamedAction.DecryptString("", 12))
                {
                    style = PdfFontStyle.Bold;
                }
                else if (styleName == PdfNamedAction.DecryptString("", 12)
                    || styleName == PdfNamedAction.DecryptString("", 12))
                {
                    style = PdfFontStyle.Bold | PdfFontStyle.Italic;
                }
            }
            return style;
        }
        /// <summary>
        /// Uses the text before the marker, or the whole string if there is none. One fixed name
        /// maps to TimesRoman, and anything else goes to a case-insensitive Enum.Parse, whose
        /// ArgumentException GetFonts relies on to take its fallback path.
        /// </summary>
        protected PdfFontFamily GetFontFamily(string fontFamilyString)
        {
            int index = fontFamilyString.IndexOf(PdfNamedAction.DecryptString("", 15));
            PdfFontFamily family = PdfFontFamily.Helvetica;
            string familyName = fontFamilyString;
            if (index >= 0)
            {
                familyName = fontFamilyString.Substring(0, index);
            }
            if (familyName == PdfNamedAction.DecryptString("", 15))
            {
                family = PdfFontFamily.TimesRoman;
            }
            else
            {
                family = (PdfFontFamily)Enum.Parse(typeof(PdfFontFamily), familyName, true);
            }
            return family;
        }
        internal string FindFontName(PdfName fontname)
        {
            // Returns null when the resources have no font entry, so callers must handle a null
            // key.
            PdfResources resources = GetResources();
            if (!resources.ContainsKey(PdfNamedAction.DecryptString("", 5)))
            {
                return null;
            }
            PdfDictionary fontsDictionary;
            // The font entry may be an inline dictionary or a reference to one, and both forms are
            // resolved to the same dictionary.
            if (resources.GetItem(PdfNamedAction.DecryptString("", 5)) is PdfDictionary)
            {
                fontsDictionary = resources.GetItem(PdfNamedAction.DecryptString("", 5)) as PdfDictionary;
            }
            else
            {
                fontsDictionary = (resources.GetItem(PdfNamedAction.DecryptString("", 5)) as PdfReferenceHolder).GetObject() as PdfDictionary;
            }
            Dictionary<PdfName, PdfObject> items = fontsDictionary.GetItems();
            string name = string.Empty;
            // Every entry is assumed to be a reference to a font dictionary. The first key whose
            // base-font name exactly matches fontname is returned, and a search with no match
            // returns null.
            foreach (KeyValuePair<PdfName, PdfObject> entry in items)
            {
                PdfReferenceHolder holder = entry.Value as PdfReferenceHolder;
                PdfDictionary dic = holder.GetObject() as PdfDictionary;
                PdfName baseFont = PdfCrossTable.Dereference(dic.GetItem(PdfNamedAction.DecryptString("", 5))) as PdfName;
                if (baseFont.GetValue() == fontname.GetValue())
                {
                    name = entry.Key.GetValue();
                    return name;
                }
            }
            return null;
        }
        /// <summary>
        /// Extracts the images of the page.
        /// </summary>
        public System.Drawing.Image[] ExtractImages()
        {
            // Same as calling the overload with processImage set to true.
            return ExtractImages(true);
        }
        /// <summary>
        /// Extracts the images of the page.
        /// </summary>
        public System.Drawing.Image[] ExtractImages(bool processImage)
        {
            // RenderPage loads the page only while its image cache is null, so later calls reuse
            // the images already gathered.
            if (RenderPage.ImageCache == null)
            {
                RenderPage.Load(this, true);
            }
            return RenderPage.GetImages(processImage);
        }
        /// <summary>
        /// Removes every "MT" in the text, not only a trailing one: "ArialMT" becomes "Arial" and
        /// "MTX" becomes "X".
        /// </summary>
        private string StripToken(string text)
        {
            return text.Replace("MT", "");
        }
        #endregion
    }
}
