/*
 * Builds a CIDFontType2 font on the TrueType base by reading horizontal and vertical widths and an
 * optional CID-to-glyph map from the font dictionary. The constructor sets 1000 as both default
 * widths, lets InitDictionary fill the per-code width tables from the W and W2 arrays, then loads
 * the map stream. GetWidth and GetWidthVertical look codes up in those tables, and GetOutline
 * translates a code through the map before asking the base class for the glyph path.
 */
using System;
using System.Collections.Generic;
using Spire.PdfViewer.IO;
using Spire.PdfViewer.SL.Graphics;

namespace Spire.PdfViewer.Font
{
    /// <summary>
    /// Type0 font with CIDFontType2 descendant (TrueType).
    /// </summary>
    public class CIDFontType2 : TTFFont
    {
        /// <summary>
        /// Stays 1000 unless the dictionary gives a DefaultWidth entry; GetWidth and
        /// GetWidthVertical divide stored widths by it.
        /// </summary>
        private int _defaultWidth;
        private int _defaultWidthVertical;
        /// <summary>
        /// Null when the dictionary has no Widths entry, which makes GetWidth return 1 for every
        /// code.
        /// </summary>
        private Dictionary<char, float> _widths;
        private Dictionary<char, float> _verticalWidths;

        /// <summary>
        /// Null when the dictionary has no CIDToGIDMap stream; GetOutline then passes codes through
        /// unchanged.
        /// </summary>
        private int[] _cidToGid;

        internal CIDFontType2(string entry, PdfObject dictionary, PDFFontDescriptor descriptor)
            : base(entry, dictionary, descriptor)
        {
            _widths = null;
            _verticalWidths = null;
            _defaultWidth = 1000;
            _defaultWidthVertical = 1000;
            InitDictionary(dictionary);

            PDFFontViewer.FindPdfDictItem(dictionary, DictionaryProperties.Encode);
            // A referenced map is decoded before ToIntArray, while a direct stream is converted as
            // it stands.
            object encCid = PDFFontViewer.FindPdfDictItem(dictionary, DictionaryProperties.CIDToGIDMap);
            if (encCid != null)
            {
                PdfStream enc;
                if (encCid is PdfReference)
                {
                    enc = ((PdfReference) encCid).GetPdfObject() as PdfStream;
                    enc.Decode();
                    _cidToGid = enc.ToIntArray();
                }
                else if (encCid is PdfStream)
                {
                    enc = ((PdfStream) encCid);
                    _cidToGid = enc.ToIntArray();
                }
            }
        }

        /// <summary>
        /// Both width arrays are parsed by the same three-state loop, which accepts the two entry
        /// forms "first [w1 w2 ...]" and "first last w".
        /// </summary>
        private void InitDictionary(PdfObject dictionary)
        {
            object ow = PDFFontViewer.FindPdfDictItem(dictionary, DictionaryProperties.DefaultWidth);
            if (ow != null)
            {
                _defaultWidth = (ow as PdfNumber).Value;
            }

            // State 0 expects a first code, state 1 either a width array or a last code, and state
            // 2 the shared width for a range; setting -1 before the final increment returns the
            // loop to state 0.
            int state = 0;
            int firstChar = 0;
            int lastChar = 0;
            object widthsItem = PDFFontViewer.FindPdfDictItem(dictionary, DictionaryProperties.Widths);
            if (widthsItem != null)
            {
                this._widths = new Dictionary<char, float>();
                PdfArray pdfwidth;
                if (widthsItem is PdfReference)
                    pdfwidth = ((PdfReference) widthsItem).GetPdfObject() as PdfArray;
                else
                    pdfwidth = widthsItem as PdfArray;

                for (int i = 0; i < pdfwidth.Count; i++)
                {
                    if (state == 0)
                    {
                        firstChar = (pdfwidth[i] as PdfNumber).Value;
                    }
                    else if (state == 1)
                    {
                        var pdfArray = pdfwidth[i] as PdfArray;
                        if (pdfArray != null)
                        {
                            for (int j = 0; j < pdfArray.Count; j++)
                            {
                                int num2 =
                                    (pdfArray[j] as PdfNumber).Value;
                                // Widths in the array go to consecutive codes from firstChar, so
                                // "1 [500 600]" stores 500 for code 1 and 600 for code 2.
                                this._widths[(char) (j + firstChar)] = num2;
                            }
                            state = -1;
                        }
                        else
                        {
                            lastChar = (pdfwidth[i] as PdfNumber).Value;
                        }
                    }
                    else
                    {
                        int finalWidth =
                            (pdfwidth[i] as PdfNumber).Value;
                        // Clamping keeps the loop inside the char range, so "10 12 300" gives
                        // codes 10, 11 and 12 a width of 300, and an out-of-range bound cannot
                        // overflow the cast.
                        int rangeEnd = Math.Min(lastChar, (int) char.MaxValue);
                        for (int j = Math.Max(firstChar, 0); j <= rangeEnd; j++)
                        {
                            this._widths[(char) j] = finalWidth;
                        }
                        state = -1;
                    }
                    state++;
                }
            }

            //Vertical mode
            object oValue = PDFFontViewer.FindPdfDictItem(dictionary, DictionaryProperties.DW2);
            if (oValue != null)
            {
                this._defaultWidthVertical = (oValue as PdfNumber).Value;
            }

            // W2 must be a direct array here, unlike Widths, which may also be a reference.
            oValue = PDFFontViewer.FindPdfDictItem(dictionary, DictionaryProperties.W2);
            if (oValue != null)
            {
                this._verticalWidths = new Dictionary<char, float>();
                var op2 = oValue as PdfArray;
                state = 0;
                firstChar = 0;
                lastChar = 0;
                for (int c = 0; c < op2.Count; c++)
                {
                    if (state == 0)
                    {
                        firstChar = (op2[c] as PdfNumber).Value;
                    }
                    else if (state == 1)
                    {
                        if (op2[c] is PdfArray)
                        {
                            var pa = op2[c] as PdfArray;
                            int t = 0;
                            while (t < pa.Count)
                            {
                                // Each value is stored under the code t places after firstChar,
                                // matching the horizontal array form.
                                char f = (char) (t + firstChar);
                                float v = (pa[t] as PdfNumber).Value;
                                this._verticalWidths[f] = v;
                                t++;
                            }
                            state = -1;
                        }
                        else
                        {
                            lastChar = (op2[c] as PdfNumber).Value;
                        }
                    }
                    else
                    {
                        int w = (op2[c] as PdfNumber).Value;
                        int f;
                        int rangeEnd = Math.Min(lastChar, (int) char.MaxValue);
                        for (f = Math.Max(firstChar, 0); f <= rangeEnd; f++)
                            _verticalWidths[(char) f] = w;
                        state = -1;
                    }
                    state++;
                }
            }
        }

        /// <summary>
        /// The default width for glyphs in this CIDFont.
        /// </summary>
        public virtual int DefaultWidth
        {
            get { return this._defaultWidth; }
        }

        /// <summary>
        /// Returns the stored width scaled by the default, so 500 with a default of 1000 gives 0.5;
        /// codes absent from the table yield 1.
        /// </summary>
        public override float GetWidth(char code, string name)
        {
            float w;
            if (this._widths == null || !this._widths.TryGetValue(code, out w))
                return 1;
            return w/DefaultWidth;
        }

        /// <summary>
        /// The default width for vertical writing.
        /// </summary>
        public int DefaultWidthVertical
        {
            get { return this._defaultWidthVertical; }
        }

        /// <summary>
        /// Codes absent from the vertical table, or any code when W2 is missing, yield 1.
        /// </summary>
        public float GetWidthVertical(char code, string name)
        {
            float v;
            if (this._verticalWidths == null || !this._verticalWidths.TryGetValue(code, out v))
                return 1;
            return v/DefaultWidth;
        }

        /// <summary>
        /// Synchronized locks on this instance, so only one outline at a time is built per font
        /// object.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(
            System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
        protected internal override WPFGraphicsPath GetOutline(char src, float width)
        {
            // Widens the character to an int code used for the map lookup and the base-class call.
            int srcCode = src & 0xffff;
            // The length check leaves the code unchanged when the map is too short for it, so only
            // codes inside the map are translated.
            if (_cidToGid != null && srcCode*2 < _cidToGid.Length)
                srcCode = _cidToGid[srcCode*2];
            return GetOutline(srcCode, width);
        }
    }
}
