/*
 * Builds font objects for the fonts listed in the page's resources. GetPageFonts walks each
 * resolved font dictionary, reads its base font name and subtype, and picks one of three ways to
 * build a font. It can use a standard family and style parsed by GetFontFamily and GetFontStyle, a
 * fallback on the document default font, or a TrueType font matched to an installed system family.
 * In the fallback and TrueType paths, CreateFontMetrics turns the dictionary's ascent, descent and
 * widths into a CidFont2 that replaces the new font's metrics. The widths read from the
 * constructed font are then written onto that replacement. Each resulting font is tagged with the
 * raw base font name.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using LanvoDex.Actions;

namespace LanvoDex
{
    #region PdfPageBase
    /// <summary>
    /// Represents an abstract class for a PDF page object.
    /// </summary>
    public abstract partial class PdfPageBase : IAutomaticFieldCollection
    {
        /// <summary>
        /// Returns one font per entry in ResourceValues, in the same order, or an empty array when
        /// ResourceValues is null after CollectResources runs.
        /// </summary>
        internal LanvoDex.Graphics.PdfFontBase[] GetPageFonts()
        {
            List<LanvoDex.Graphics.PdfFontBase> _fonts = new List<LanvoDex.Graphics.PdfFontBase>();
            CollectResources();
            if (ResourceValues == null)
                return _fonts.ToArray();
            foreach (PdfReference item in ResourceValues)
            {
                PdfDictionary fontDict = item.ResolvedObject as PdfDictionary;
                // The default font on the next line is built with this 12 before ReadFontSize can
                // change the size, so a dictionary that matches no subtype branch yields a
                // 12-point default font.
                float dafont_size = 12f;
                PdfName baseFont = CrossTable.Dereference(fontDict.GetValue(PdfNamedAction.DecodeString("", 19))) as PdfName;
                LanvoDex.Graphics.PdfFontBase _font = new LanvoDex.Graphics.PdfFont(PdfNewDocument.DefaultFont, dafont_size);
                // A null or empty resource name leaves the size at 12; otherwise ReadFontSize
                // supplies the size used by every branch below.
                string resourceName = FindResourceName(baseFont);
                if (!string.IsNullOrEmpty(resourceName))
                    dafont_size = ReadFontSize(resourceName);
                if (fontDict.HasName(PdfNamedAction.DecodeString("", 19)))
                {
                    PdfName subtype = CrossTable.Dereference(fontDict.GetValue(PdfNamedAction.DecodeString("", 19))) as PdfName;
                    if (subtype.EncodedValue() == PdfNamedAction.DecodeString("", 19))
                    {
                        // Enum.Parse in GetFontFamily throws ArgumentException when the name is
                        // not a PdfFontFamily member, and that exception selects the fallback path
                        // in the catch block.
                        try
                        {
                            LanvoDex.Graphics.PdfFontFamily family = GetFontFamily(baseFont.EncodedValue());
                            LanvoDex.Graphics.PdfFontStyle sty = GetFontStyle(baseFont.EncodedValue());
                            _font = new LanvoDex.Graphics.PdfFont(family, dafont_size, sty);
                        }
                        catch (ArgumentException)
                        {
                            // The metrics come from the dictionary, while the name keeps only the
                            // text after the first '+'; with no '+', IndexOf gives -1 and
                            // Substring(0) keeps the whole name, so "ABCDEF+Arial" becomes
                            // "Arial".
                            CidFont2 metrics_base_font = CreateFontMetrics(fontDict, dafont_size, baseFont);
                            string _fn = baseFont.EncodedValue().Substring(baseFont.EncodedValue().IndexOf('+') + 1);
                            LanvoDex.Graphics.PdfFontStyle sty = LanvoDex.Graphics.PdfFontStyle.Regular;
                            // The first matching test either cuts the name at a marker or sets
                            // Bold or Italic; Remove(index) drops everything from the marker to
                            // the end, so a marker found at index 5 leaves only the first five
                            // characters.
                            if (_fn.Contains(PdfNamedAction.DecodeString("", 19)))
                                _fn = _fn.Remove(_fn.IndexOf(PdfNamedAction.DecodeString("", 19)));
                            else if (_fn.Contains(PdfNamedAction.DecodeString("", 19)))
                                sty = LanvoDex.Graphics.PdfFontStyle.Bold;
                            else if (_fn.Contains(PdfNamedAction.DecodeString("", 19)))
                                sty = LanvoDex.Graphics.PdfFontStyle.Italic;
                            // This test runs after the chain above, so when it matches it
                            // overrides any single style with Bold plus Italic.
                            if (_fn.Contains(PdfNamedAction.DecodeString("", 19)))
                                sty = LanvoDex.Graphics.PdfFontStyle.Bold | LanvoDex.Graphics.PdfFontStyle.Italic;
                            if (_fn.Contains(PdfNamedAction.DecodeString("", 19)))
                                _fn = _fn.Remove(_fn.IndexOf(PdfNamedAction.DecodeString("", 19)));
                            if (_fn.Contains(PdfNamedAction.DecodeString("", 19)))
                                _fn = _fn.Remove(_fn.IndexOf(PdfNamedAction.DecodeString("", 19)));
                            // The new font starts with the metrics of the default font; its widths
                            // are saved before those metrics are replaced, and they are written
                            // back onto the dictionary-based metrics.
                            _font = new LanvoDex.Graphics.PdfFont(PdfNewDocument.DefaultFont, dafont_size, sty);
                            IGlyphWidths metrics_font = _font.Metrics.GetWidth();
                            _font.Metrics = metrics_base_font;
                            _font.Metrics.StandardFont = _fn;
                            _font.Metrics.SetWidth(metrics_font);
                        }
                    }
                    else if (subtype.EncodedValue() == PdfNamedAction.DecodeString("", 19))
                    {
                        // This branch cleans the name the same way as the fallback above but
                        // builds a System.Drawing style, because the font is created through
                        // System.Drawing.Font.
                        CidFont2 metrics_font = CreateFontMetrics(fontDict, dafont_size, baseFont);
                        string fontName = baseFont.EncodedValue().Substring(baseFont.EncodedValue().IndexOf('+') + 1);
                        System.Drawing.FontStyle fontStyle = System.Drawing.FontStyle.Regular;
                        if (fontName.Contains(PdfNamedAction.DecodeString("", 19)))
                            fontName = fontName.Remove(fontName.IndexOf(PdfNamedAction.DecodeString("", 19)));
                        else if (fontName.Contains(PdfNamedAction.DecodeString("", 19)))
                            fontStyle = System.Drawing.FontStyle.Bold;
                        else if (fontName.Contains(PdfNamedAction.DecodeString("", 19)))
                            fontStyle = System.Drawing.FontStyle.Italic;
                        if (fontName.Contains(PdfNamedAction.DecodeString("", 19)))
                            fontStyle = System.Drawing.FontStyle.Bold | System.Drawing.FontStyle.Italic;
                        if (fontName.Contains(PdfNamedAction.DecodeString("", 19)))
                            fontName = fontName.Remove(fontName.IndexOf(PdfNamedAction.DecodeString("", 19)));
                        if (fontName.Contains(PdfNamedAction.DecodeString("", 19)))
                            fontName = fontName.Remove(fontName.IndexOf(PdfNamedAction.DecodeString("", 19)));
                        // Each installed family name is cleaned by removing a decoded substring;
                        // the first family in enumeration order whose cleaned name occurs in
                        // fontName replaces it, so a name like ArialNarrow can resolve to Arial if
                        // that family is reached first.
                        foreach (System.Drawing.FontFamily ffamily in System.Drawing.FontFamily.Families)
                        {
                            string fn = ffamily.Name.Replace(PdfNamedAction.DecodeString("", 19), string.Empty);
                            if (fontName.Contains(fn))
                            {
                                fontName = ffamily.Name;
                                break;
                            }
                        }
                        // The flag is set only by the presence of a key in the dictionary, not by
                        // its value, and is passed to PdfTrueTypeFont.
                        bool Symbolic = false;
                        if (fontDict.HasName(PdfNamedAction.DecodeString("", 19)))
                            Symbolic = true;
                        // If no installed family matched, the cleaned name from the dictionary is
                        // passed to System.Drawing.Font unchanged.
                        _font = new LanvoDex.Graphics.PdfTrueTypeFont(new System.Drawing.Font(fontName, dafont_size, fontStyle), Symbolic);
                        IGlyphWidths metrics = _font.Metrics.GetWidth();
                        _font.Metrics = metrics_font;
                        _font.Metrics.StandardFont = fontName;
                        _font.Metrics.SetWidth(metrics);
                    }
                    else if (subtype.EncodedValue() == PdfNamedAction.DecodeString("", 19) && fontDict.HasName(PdfNamedAction.DecodeString("", 19)))
                    {
                        // The array stays empty when the value is neither a direct array nor a
                        // reference; otherwise it holds the dictionary's entries, of which only
                        // the first is used.
                        PdfArray arry = new PdfArray();
                        if (fontDict.GetValue(PdfNamedAction.DecodeString("", 19)) is PdfArray)
                            arry = fontDict.GetValue(PdfNamedAction.DecodeString("", 19)) as PdfArray;
                        if (fontDict.GetValue(PdfNamedAction.DecodeString("", 19)) is PdfReference)
                            arry = (fontDict.GetValue(PdfNamedAction.DecodeString("", 19)) as PdfReference).ResolvedObject as PdfArray;
                        // The first element is resolved to a descendant dictionary, and its
                        // descriptor supplies the font name; metrics are then read from the
                        // descendant dictionary rather than from the outer one.
                        PdfDictionary dictDescendant = (arry.GetElement(0) as PdfReference).ResolvedObject as PdfDictionary;
                        PdfReference refer_descriptor = dictDescendant.GetValue(PdfNamedAction.DecodeString("", 19)) as PdfReference;
                        PdfDictionary dict_descriptor = refer_descriptor.ResolvedObject as PdfDictionary;
                        PdfName descendantName = dict_descriptor.GetValue(PdfNamedAction.DecodeString("", 19)) as PdfName;
                        CidFont2 metrics_descendant = CreateFontMetrics(dictDescendant, dafont_size, descendantName);
                        string _fn = descendantName.EncodedValue().Substring(descendantName.EncodedValue().IndexOf('+') + 1);
                        System.Drawing.FontStyle sty = System.Drawing.FontStyle.Regular;
                        if (_fn.Contains(PdfNamedAction.DecodeString("", 19)))
                            _fn = _fn.Remove(_fn.IndexOf(PdfNamedAction.DecodeString("", 19)));
                        else if (_fn.Contains(PdfNamedAction.DecodeString("", 19)))
                            sty = System.Drawing.FontStyle.Bold;
                        else if (_fn.Contains(PdfNamedAction.DecodeString("", 19)))
                            sty = System.Drawing.FontStyle.Italic;
                        if (_fn.Contains(PdfNamedAction.DecodeString("", 19)))
                            sty = System.Drawing.FontStyle.Bold | System.Drawing.FontStyle.Italic;
                        if (_fn.Contains(PdfNamedAction.DecodeString("", 19)))
                            _fn = _fn.Remove(_fn.IndexOf(PdfNamedAction.DecodeString("", 19)));
                        if (_fn.Contains(PdfNamedAction.DecodeString("", 19)))
                            _fn = _fn.Remove(_fn.IndexOf(PdfNamedAction.DecodeString("", 19)));
                        foreach (System.Drawing.FontFamily fy in System.Drawing.FontFamily.Families)
                        {
                            string fn = fy.Name.Replace(PdfNamedAction.DecodeString("", 19), string.Empty);
                            if (_fn.Contains(fn))
                            {
                                _fn = fy.Name;
                                break;
                            }
                        }
                        // Unlike the other branches, the size is passed through Math.Abs, so a
                        // negative size from ReadFontSize becomes positive, and the symbolic flag
                        // is always true.
                        _font = new LanvoDex.Graphics.PdfTrueTypeFont(new System.Drawing.Font(_fn, Math.Abs(dafont_size), sty), true);
                        IGlyphWidths metrics_font_ = _font.Metrics.GetWidth();
                        _font.Metrics = metrics_descendant;
                        _font.Metrics.StandardFont = _fn;
                        _font.Metrics.SetWidth(metrics_font_);
                    }
                }
                if (_font != null)
                {
                    // The internal name keeps the raw base font name, including any text before
                    // '+', while StandardFont holds the cleaned name.
                    _font.InternalFontName = baseFont.EncodedValue();
                    _fonts.Add(_font);
                }
            }
            return _fonts.ToArray();
        }

        /// <summary>
        /// Returns a bare CidFont2 with no size, name or widths when the dictionary lacks the first
        /// key; otherwise it reads the descriptor through a reference and fills ascent, descent,
        /// height, size, name and widths.
        /// </summary>
        internal CidFont2 CreateFontMetrics(PdfDictionary fontDict, float size, PdfName fontName)
        {
            CidFont2 metrics = new CidFont2();
            if (!fontDict.HasName(PdfNamedAction.DecodeString("", 8)))
                return metrics;
            PdfDictionary descriptor = (fontDict.GetValue(PdfNamedAction.DecodeString("", 8)) as PdfReference).ResolvedObject as PdfDictionary;
            NumericPrimitive ascent = descriptor.GetValue(PdfNamedAction.DecodeString("", 8)) as NumericPrimitive;
            if (ascent != null)
                metrics.Ascent = ascent.IntValue();
            NumericPrimitive descent = descriptor.GetValue(PdfNamedAction.DecodeString("", 8)) as NumericPrimitive;
            if (descent != null)
                metrics.Descent = descent.IntValue();
            // Height is set only when both values are present, for example ascent 905 and descent
            // -212 give 1117.
            if (ascent != null && descent != null)
                metrics.Height = metrics.Ascent - metrics.Descent;
            metrics.Size = size;
            metrics.Name = fontName.EncodedValue();
            PdfArray widthArray = null;
            if (fontDict.HasName(PdfNamedAction.DecodeString("", 8)))
            {
                // The width list may be stored directly or behind a reference, so a failed array
                // cast falls back to resolving a reference.
                widthArray = fontDict.GetValue(PdfNamedAction.DecodeString("", 8)) as PdfArray;
                if (widthArray == null)
                {
                    PdfReference widthHolder = fontDict.GetValue(PdfNamedAction.DecodeString("", 8)) as PdfReference;
                    widthArray = widthHolder.ResolvedObject as PdfArray;
                }
                // Each element is read with IntValue, so the width table has exactly as many
                // entries as the array, in the same order.
                int[] widths = new int[widthArray.GetCount()];
                for (int i = 0; i < widths.Length; i++)
                {
                    widths[i] = (widthArray.GetElement(i) as NumericPrimitive).IntValue();
                }
                metrics.SetWidth(new GlyphWidthArray(widths));
            }
            metrics.StandardFont = fontName.EncodedValue();
            return metrics;
        }

        /// <summary>
        /// Splits at the first occurrence of a separator and compares the text after it with known
        /// suffixes; with no separator, or with a suffix that matches none of them, the result is
        /// Regular.
        /// </summary>
        protected LanvoDex.Graphics.PdfFontStyle GetFontStyle(string fontFamilyString)
        {
            int indexOfStyle = fontFamilyString.IndexOf(PdfNamedAction.DecodeString("", 0));
            LanvoDex.Graphics.PdfFontStyle fontStyle = LanvoDex.Graphics.PdfFontStyle.Regular;
            if (indexOfStyle >= 0)
            {
                // The length argument takes everything after the separator, so a separator at
                // index 9 in a 14-character string gives the last 4 characters.
                string fontstr = fontFamilyString.Substring(indexOfStyle + 1, fontFamilyString.Length - indexOfStyle - 1);
                if (fontstr == PdfNamedAction.DecodeString("", 0) || fontstr == PdfNamedAction.DecodeString("", 0))
                {
                    fontStyle = LanvoDex.Graphics.PdfFontStyle.Italic;
                }
                else if (fontstr == PdfNamedAction.DecodeString("", 0))
                {
                    fontStyle = LanvoDex.Graphics.PdfFontStyle.Bold;
                }
                else if (fontstr == PdfNamedAction.DecodeString("", 0) || fontstr == PdfNamedAction.DecodeString("", 0))
                {
                    fontStyle = LanvoDex.Graphics.PdfFontStyle.Bold | LanvoDex.Graphics.PdfFontStyle.Italic;
                }
            }

            return fontStyle;
        }
        /// <summary>
        /// Takes the text before the first separator, or the whole string when there is none, maps
        /// one special name to TimesRoman, and otherwise parses the name as a case-insensitive
        /// PdfFontFamily member.
        /// </summary>
        protected LanvoDex.Graphics.PdfFontFamily GetFontFamily(string fontFamilyString)
        {
            int indexOfFamily = fontFamilyString.IndexOf(PdfNamedAction.DecodeString("", 3));
            LanvoDex.Graphics.PdfFontFamily fontFamily = LanvoDex.Graphics.PdfFontFamily.Helvetica;
            string name = fontFamilyString;

            if (indexOfFamily >= 0)
            {
                name = fontFamilyString.Substring(0, indexOfFamily);
            }
            if (name == PdfNamedAction.DecodeString("", 3))
            {
                fontFamily = LanvoDex.Graphics.PdfFontFamily.TimesRoman;
            }
            else
            {
                // An unknown or empty name makes Enum.Parse throw ArgumentException, which
                // GetPageFonts catches to build a fallback font.
                fontFamily = (LanvoDex.Graphics.PdfFontFamily)Enum.Parse(typeof(LanvoDex.Graphics.PdfFontFamily), name, true);
            }
            return fontFamily;
        }
    }

    #endregion
}
