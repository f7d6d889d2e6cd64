/*
 * Builds a CID-keyed TrueType font on top of TTFFont: the constructor sets default widths of 1000,
 * parses the horizontal and vertical width tables into dictionaries keyed by character code, and
 * may keep a byte map from the font dictionary. GetWidth and GetWidthVertical look codes up in
 * those dictionaries and scale the result by DefaultWidth. GetOutline translates a code through
 * the byte map, when one is present, before asking the base class for the glyph path.
 */
using System;
using LanvoDex;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using System.Drawing;
using System.Drawing.Drawing2D;

namespace Spire.PdfViewer.Font
{
    /// <summary>
    /// Handles a CIDFontType2 font.
    /// </summary>
    public class CIDFontType2 : TTFFont
    {
        internal CIDFontType2(string name, PdfDictionary fontDictionary, PDFFontDescriptor fontDescriptor)
            : base(name, fontDictionary, fontDescriptor)
        {
            // Null tables make both width getters return 1, so a font without width arrays still
            // measures every code.
            widths = null;
            verticalWidths = null;
            defaultWidth = 1000;
            defaultWidthVertical = 1000;

            // Widths must be parsed first so that a "DW" entry can override the 1000 default just
            // set.
            ReadWidths(fontDictionary);
            PDFFontViewer.GetObject(fontDictionary, "W");

            // When this value is a stream, either directly or behind a reference, its bytes become
            // cidToGidMap, which GetOutline reads. Any other kind of value leaves the map null.
            object val = PDFFontViewer.GetObject(fontDictionary, "W");
            if (val != null)
            {
                if (val is PdfReference)
                {
                    PdfStream stream = (val as PdfReference).GetObject() as PdfStream;
                    stream.Decode();

                    cidToGidMap = stream.GetData();
                }
                else
                {
                    if (val is PdfStream)
                    {
                        cidToGidMap = ((val as PdfStream).GetData());
                    }
                }
            }
        }


        /// <summary>
        /// Reads the default and per-character widths.
        /// </summary>
        private void ReadWidths(PdfDictionary dictionary)
        {
            object value = PDFFontViewer.GetObject(dictionary, "DW");
            if (value != null)
            {
                defaultWidth = (value as PdfNumber).IntValue();
            }

            // Parser state: 0 expects a start code, 1 expects either an explicit width array or an
            // end code, and 2 expects the single width for a range. Setting state to -1 before the
            // shared increment returns it to 0.
            int state = 0;
            int first = 0;
            int last = 0;
            object list = PDFFontViewer.GetObject(dictionary, "W");
            if (list != null)
            {
                widths = new Dictionary<char, float>();
                PdfArray array;
                if (list is PdfReference)
                {
                    array = (list as PdfReference).GetObject() as PdfArray;
                }
                else
                {
                    array = list as PdfArray;
                }

                for (int i = 0; i < array.Count(); i++)
                {
                    if (state == 0)
                    {
                        first = (array.Get(i) as PdfNumber).IntValue();
                    }
                    else if (state == 1)
                    {
                        if (array.Get(i) is PdfArray)
                        {
                            PdfArray run = array.Get(i) as PdfArray;
                            for (int j = 0; j < run.Count(); j++)
                            {
                                // Consecutive codes from first receive consecutive widths, so [10
                                // [500 600]] stores 10→500 and 11→600.
                                char code = (char)(j + first);
                                float width = (run.Get(j) as PdfNumber).IntValue();
                                widths[code] = width;
                            }
                            state = -1;
                        }
                        else
                        {
                            // Remembering the end code and falling through to the increment moves
                            // the parser to state 2.
                            last = (array.Get(i) as PdfNumber).IntValue();
                        }
                    }
                    else
                    {
                        int width = (array.Get(i) as PdfNumber).IntValue();
                        // Clamping keeps the loop inside the char range, so the cast cannot wrap.
                        // For example, [20 22 700] assigns 700 to codes 20, 21 and 22.
                        int from = Math.Max(first, (int)char.MinValue);
                        int to = Math.Min(last, (int)char.MaxValue);
                        for (int code = from; code <= to; code++)
                        {
                            widths[(char)code] = width;
                        }
                        state = -1;
                    }
                    state++;
                }
            }

            value = PDFFontViewer.GetObject(dictionary, "DW2");
            if (value != null)
            {
                defaultWidthVertical = (value as PdfNumber).IntValue();
            }

            // Without a "W2" entry, verticalWidths stays null and GetWidthVertical returns 1 for
            // every code.
            list = PDFFontViewer.GetObject(dictionary, "W2");
            if (list == null)
            {
                return;
            }

            verticalWidths = new Dictionary<char, float>();
            PdfArray verticalArray = list as PdfArray;
            state = 0;
            first = 0;
            last = 0;
            // The same three-state parse as for "W", filling verticalWidths instead.
            for (int i = 0; i < verticalArray.Count(); i++)
            {
                if (state == 0)
                {
                    first = (verticalArray.Get(i) as PdfNumber).IntValue();
                }
                else if (state == 1)
                {
                    if (verticalArray.Get(i) is PdfArray)
                    {
                        PdfArray run = verticalArray.Get(i) as PdfArray;
                        for (int j = 0; j < run.Count(); j++)
                        {
                            char code = (char)(j + first);
                            float width = (run.Get(j) as PdfNumber).IntValue();
                            verticalWidths[code] = width;
                        }
                        state = -1;
                    }
                    else
                    {
                        last = (verticalArray.Get(i) as PdfNumber).IntValue();
                    }
                }
                else
                {
                    int width = (verticalArray.Get(i) as PdfNumber).IntValue();
                    int from = Math.Max(first, (int)char.MinValue);
                    int to = Math.Min(last, (int)char.MaxValue);
                    for (int code = from; code <= to; code++)
                    {
                        verticalWidths[(char)code] = width;
                    }
                    state = -1;
                }
                state++;
            }
        }

        public virtual int DefaultWidth
        {
            get
            {
                return defaultWidth;
            }
        }
        /// <summary>
        /// Returns the stored width divided by DefaultWidth, so with DW 1000 a stored 500 gives
        /// 0.5. Codes missing from the table return 1.
        /// </summary>
        public override float GetWidth(char code, string name)
        {
            if (widths == null)
            {
                return 1f;
            }
            float result;
            if (widths.TryGetValue(code, out result))
            {
                return result / DefaultWidth;
            }
            return 1f;
        }

        public int DefaultWidthVertical
        {
            get
            {
                return defaultWidthVertical;
            }
        }
        /// <summary>
        /// Codes missing from the vertical table, or a font with no table at all, return 1.
        /// Otherwise the stored value is divided by DefaultWidth.
        /// </summary>
        public float GetWidthVertical(char code, string name)
        {
            if (verticalWidths == null)
            {
                return 1f;
            }
            float num;
            if (!verticalWidths.TryGetValue(code, out num))
            {
                return 1f;
            }
            return num / DefaultWidth;
        }

        /// <summary>
        /// The Synchronized attribute locks on the instance, so concurrent outline requests on one
        /// font run one at a time.
        /// </summary>
        [MethodImpl(MethodImplOptions.Synchronized)]
        protected internal override GraphicsPath GetOutline(char src, float width)
        {
            // The code is used as the glyph index unless the map is long enough to hold its entry.
            // Only the second byte of each two-byte entry is read: code 3 reads index 7, and a
            // code whose index falls past the end passes through unchanged.
            int num = src;
            if (cidToGidMap != null && num * 2 + 1 < cidToGidMap.Length)
            {
                num = cidToGidMap[num * 2 + 1];
            }
            // The integer overload is a separate method, so this call does not recurse into the
            // char version.
            return GetOutline(num, width);
        }
    }
}
