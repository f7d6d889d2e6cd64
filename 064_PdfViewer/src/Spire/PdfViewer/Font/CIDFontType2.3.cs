/*
 * Holds horizontal and vertical glyph widths for a CID font, built once in the constructor from
 * the font dictionary, and an optional code-to-glyph table read from its Encoding entry.
 * ParseWidths fills two char-keyed width tables and two default widths. GetWidth and
 * GetWidthVertical return widths divided by DefaultWidth. GetOutline maps a character through the
 * Encoding table before asking for a glyph outline by number.
 */
using System.Drawing.Drawing2D;
using System.Runtime.CompilerServices;
using Spire.PdfViewer.Adapter;

namespace Spire.PdfViewer.Font
{
    public partial class CIDFontType2 : TTFFont
    {
        internal CIDFontType2(
                string id,
                IPDFObject fontDict,
                PDFFontDescriptor fd)
            : base(id, fontDict, fd)
        {
            // Tables start as null so a font without W or W2 falls back to a width ratio of 1;
            // both defaults start at 1000 unless the dictionary overrides them.
            widths = null;
            widthsVertical = null;
            defaultWidth = 1000;
            defaultWidthVertical = 1000;
            ParseWidths(fontDict);

            IPDFObject encoding = PDFFontViewer.ResolveReference(fontDict, PDFName.Encoding);
            if (encoding != null)
            {
                // A referenced Encoding is resolved and decoded before its data is read; an inline
                // stream's data is taken as returned.
                if (encoding is PDFReference)
                {
                    IPDFStream o = (encoding as PDFReference).GetObject() as IPDFStream;
                    o.DecodeStream();
                    cmap = o.GetData();
                }
                else if (encoding is IPDFStream)
                {
                    cmap = (encoding as IPDFStream).GetData();
                }
            }
        }

        /// <summary>
        /// Reads the default width, the W table, the vertical default DW2 and the W2 table, in that
        /// order, each only if present.
        /// </summary>
        private void ParseWidths(IPDFObject fontDict)
        {
            IPDFObject value = PDFFontViewer.ResolveReference(fontDict, PDFName.ARKW);
            if (value != null)
            {
                defaultWidth = (value as PDFNumber).IntValue();
            }

            // state cycles 0, 1, 2: 0 reads a start code, 1 reads either a list of widths or an
            // end code, 2 reads one width for the range; setting state to -1 lets the trailing
            // increment return to 0.
            int state = 0, first = 0, last = 0;
            IPDFObject array = PDFFontViewer.ResolveReference(fontDict, PDFName.W);
            if (array != null)
            {
                widths = new System.Collections.Generic.Dictionary<char, float>();
                PDFArray a;
                if (array is PDFReference)
                    a = (array as PDFReference).GetObject() as PDFArray;
                else
                    a = array as PDFArray;

                for (int i = 0; i < a.Size(); i++)
                {
                    IPDFObject item = a.Get(i);
                    if (state == 0)
                    {
                        first = (item as PDFNumber).IntValue();
                    }
                    else if (state == 1)
                    {
                        if (item is PDFArray)
                        {
                            PDFArray list = item as PDFArray;
                            for (int k = 0; k < list.Size(); k++)
                            {
                                // Consecutive codes from first get the list's widths in order,
                                // e.g. [1 [500 600]] gives code 1 → 500 and code 2 → 600.
                                char key = (char)(k + first);
                                widths[key] = (list.Get(k) as PDFNumber).IntValue();
                            }
                            state = -1;
                        }
                        else
                        {
                            last = (item as PDFNumber).IntValue();
                        }
                    }
                    else
                    {
                        int width = (item as PDFNumber).IntValue();
                        // The range is clamped to char values, so e.g. [10 12 300] assigns 300 to
                        // codes 10, 11 and 12, and an end below the start assigns nothing.
                        int lo = System.Math.Max(first, (int)char.MinValue);
                        int hi = System.Math.Min(last, (int)char.MaxValue);
                        for (int cid = lo; cid <= hi; cid++)
                        {
                            widths[(char)cid] = width;
                        }
                        state = -1;
                    }
                    state++;
                }
            }

            value = PDFFontViewer.ResolveReference(fontDict, PDFName.DW2);
            if (value != null)
            {
                defaultWidthVertical = (value as PDFNumber).IntValue();
            }

            array = PDFFontViewer.ResolveReference(fontDict, PDFName.W2);
            if (array == null)
                return;

            widthsVertical = new System.Collections.Generic.Dictionary<char, float>();
            // Same three-state walk as the W table, writing into the vertical table.
            PDFArray arrayOfArray = array as PDFArray;
            state = 0;
            first = 0;
            last = 0;
            for (int i = 0; i < arrayOfArray.Size(); i++)
            {
                IPDFObject item = arrayOfArray.Get(i);
                if (state == 0)
                {
                    first = (item as PDFNumber).IntValue();
                }
                else if (state == 1)
                {
                    if (item is PDFArray)
                    {
                        PDFArray list = item as PDFArray;
                        for (int k = 0; k < list.Size(); k++)
                        {
                            char key = (char)(k + first);
                            widthsVertical[key] = (list.Get(k) as PDFNumber).IntValue();
                        }
                        state = -1;
                    }
                    else
                    {
                        last = (item as PDFNumber).IntValue();
                    }
                }
                else
                {
                    int width = (item as PDFNumber).IntValue();
                    int lo = System.Math.Max(first, (int)char.MinValue);
                    int hi = System.Math.Min(last, (int)char.MaxValue);
                    for (int cid = lo; cid <= hi; cid++)
                    {
                        widthsVertical[(char)cid] = width;
                    }
                    state = -1;
                }
                state++;
            }
        }

        /// <summary>
        /// Divisor used by both width lookups below.
        /// </summary>
        public virtual int DefaultWidth
        {
            get
            {
                return defaultWidth;
            }
        }

        /// <summary>
        /// Returns the stored width divided by DefaultWidth, e.g. 500 with default 1000 gives 0.5;
        /// codes absent from W, or no W at all, give 1.
        /// </summary>
        public override float GetWidth(char code, string name)
        {
            float width;
            if (widths != null && widths.TryGetValue(code, out width))
            {
                return width / DefaultWidth;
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
        /// Returns 1 when there is no W2 table or no entry for the code; otherwise the stored width
        /// divided by DefaultWidth.
        /// </summary>
        public float GetWidthVertical(char code, string name)
        {
            if (widthsVertical == null)
            {
                return 1f;
            }

            float width;
            if (!widthsVertical.TryGetValue(code, out width))
            {
                return 1f;
            }
            return width / DefaultWidth;
        }

        /// <summary>
        /// Synchronized locks on this instance, so concurrent outline requests on one font run one
        /// at a time.
        /// </summary>
        [MethodImpl(MethodImplOptions.Synchronized)]
        protected internal override GraphicsPath GetOutline(char src, float width)
        {
            int cid = src & 0xFFFF;
            // Each code owns two table entries and only the second one is used, e.g. code 3 reads
            // cmap[7]; codes past the table's end pass through unchanged.
            if (cmap != null && cid * 2 + 1 < cmap.Length)
            {
                cid = cmap[cid * 2 + 1];
            }
            return GetOutline(cid, width);
        }
    }
}
