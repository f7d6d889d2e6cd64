/*
 * Reads a CID-keyed TrueType font's width tables and glyph map from its PDF font dictionary, then
 * answers width and outline queries for each character code. The constructor calls GetW to fill
 * the horizontal and vertical width dictionaries and their default widths. It then keeps the
 * decoded bytes of the CIDToGIDMap when that entry is a stream. GetWidth and GetWidthVertical look
 * codes up in those dictionaries. GetOutline translates a code through the stored map before
 * asking the base class for the glyph outline.
 */
namespace Spire.PdfViewer.Font
{
    using System;
    using System.Collections.Generic;
    using System.Drawing;
    using System.Drawing.Drawing2D;
    using System.Runtime.CompilerServices;

    /// <summary>
    /// Two Byte Font
    /// </summary>
    public class CIDFontType2:TTFFont
    {
        int defaultWidth = 1000;
        int defaultWidthVertical = 1000;
        /// <summary>
        /// These stay null when the dictionary has no W or W2 entry, and the width getters then
        /// return 1 for every code.
        /// </summary>
        private Dictionary<char, float> w = null;
        private Dictionary<char, float> v = null;
        /// <summary>
        /// Holds the raw decoded map bytes. It stays null when the map is missing or is not a
        /// stream, for example a name, and GetOutline then uses the code itself as the glyph id.
        /// </summary>
        private int[] cid2g = null;

        internal CIDFontType2(string font, PDFObject fontDict, PDFFontDescriptor fd)
            : base(font, fontDict, fd)
        {
            // The defaults are set before GetW runs, so a dictionary without DW or DW2 leaves both
            // widths at 1000.
            this.w = null;
            this.v = null;
            this.defaultWidth = 1000;
            this.defaultWidthVertical = 1000;
            this.GetW(fontDict);
            PDFObject map = PDFFontViewer.GetValue(fontDict, "CIDToGIDMap");
            if (map != null)
            {
                if (map is PdfReferenceHolder)
                {
                    PdfStream stream = (map as PdfReferenceHolder).GetObject() as PdfStream;
                    // A referenced stream is decompressed before its data is read, and the early
                    // return skips the direct-stream check below.
                    stream.Decompress();
                    this.cid2g = stream.GetDecodedData();
                    return;
                }
                if (map is PdfStream)
                {
                    this.cid2g = (map as PdfStream).GetDecodedData();
                }
            }
        }

        /// <summary>
        /// Fills defaultWidth and w from DW and W, then defaultWidthVertical and v from DW2 and W2.
        /// Both arrays are walked with the same three-state parser.
        /// </summary>
        private void GetW(PDFObject fontDict)
        {
            PDFObject dw = PDFFontViewer.GetValue(fontDict, "DW");
            if (dw != null)
            {
                this.defaultWidth = (dw as PdfNumber).GetIntValue();
            }

            // State 0 reads a start code. State 1 reads either an array of widths for consecutive
            // codes or an end code. State 2 reads one width for the range from start to end. For
            // example, [1 [500 600] 10 12 300] gives code 1 width 500, code 2 width 600, and codes
            // 10, 11 and 12 width 300.
            int state = 0;
            int start = 0;
            int end = 0;
            PDFObject hor = PDFFontViewer.GetValue(fontDict, "W");
            if (hor != null)
            {
                this.w = new Dictionary<char, float>();
                PdfArray array;
                if (hor is PdfReferenceHolder)
                    array = (hor as PdfReferenceHolder).GetObject() as PdfArray;
                else
                    array = hor as PdfArray;
                for (int k = 0; k < array.GetCount(); k++)
                {
                    if (state == 0)
                    {
                        start = (array.GetElement(k) as PdfNumber).GetIntValue();
                    }
                    else if (state == 1)
                    {
                        if (array.GetElement(k) is PdfArray)
                        {
                            PdfArray subWidths = array.GetElement(k) as PdfArray;
                            for (int m = 0; m < subWidths.GetCount(); m++)
                            {
                                char c = (char)(m + start);
                                float f = (subWidths.GetElement(m) as PdfNumber).GetIntValue();
                                this.w[c] = f;
                            }
                            // Setting -1 here, followed by the increment at the bottom of the
                            // loop, returns the parser to state 0, so the next element is read as
                            // a new start code.
                            state = -1;
                        }
                        else
                        {
                            end = (array.GetElement(k) as PdfNumber).GetIntValue();
                        }
                    }
                    else
                    {
                        int width = (array.GetElement(k) as PdfNumber).GetIntValue();
                        // The range is clamped to char values. A negative start begins at 0, an
                        // end of 70000 stops at 65535, and an end below start assigns nothing.
                        int last = Math.Min(end, (int)char.MaxValue);
                        for (int i = Math.Max(start, 0); i <= last; i++)
                        {
                            this.w[(char)i] = width;
                        }
                        state = -1;
                    }
                    state++;
                }
            }

            PDFObject dwv = PDFFontViewer.GetValue(fontDict, "DW2");
            if (dwv != null)
            {
                this.defaultWidthVertical = (dwv as PdfNumber).GetIntValue();
            }

            PDFObject ver = PDFFontViewer.GetValue(fontDict, "W2");
            if (ver != null)
            {
                this.v = new Dictionary<char, float>();
                // Unlike W, the W2 value is only read as a direct array, not through a reference.
                PdfArray array = ver as PdfArray;
                state = 0;
                start = 0;
                end = 0;
                for (int k = 0; k < array.GetCount(); k++)
                {
                    if (state == 0)
                    {
                        start = (array.GetElement(k) as PdfNumber).GetIntValue();
                    }
                    else if (state == 1)
                    {
                        if (array.GetElement(k) is PdfArray)
                        {
                            PdfArray subWidths = array.GetElement(k) as PdfArray;
                            for (int m = 0; m < subWidths.GetCount(); m++)
                            {
                                char c = (char)(m + start);
                                float f = (subWidths.GetElement(m) as PdfNumber).GetIntValue();
                                this.v[c] = f;
                            }
                            state = -1;
                        }
                        else
                        {
                            end = (array.GetElement(k) as PdfNumber).GetIntValue();
                        }
                    }
                    else
                    {
                        int width = (array.GetElement(k) as PdfNumber).GetIntValue();
                        int last = Math.Min(end, (int)char.MaxValue);
                        for (int i = Math.Max(start, 0); i <= last; i++)
                        {
                            this.v[(char)i] = width;
                        }
                        state = -1;
                    }
                    state++;
                }
            }
        }
        /// <summary>
        /// the default width
        /// </summary>
        public virtual int DefaultWidth
        {
            get
            {
                return this.defaultWidth;
            }
        }

        public override float GetWidth(char code, string name)
        {
            float t;
            // The result is relative to the default width. A W entry of 500 with DW 1000 gives
            // 0.5, and a code missing from the table gives 1.
            if (this.w != null && this.w.TryGetValue(code, out t))
            {
                return t / DefaultWidth;
            }
            return 1;
        }

        public int DefaultWidthVertical
        {
            get
            {
                return this.defaultWidthVertical;
            }
        }

        public float GetWidthVertical(char code, string name)
        {
            // A missing table and a missing code both give the same result, 1.
            if (this.v == null)
            {
                return 1f;
            }
            float t;
            if (!this.v.TryGetValue(code, out t))
            {
                return 1f;
            }
            return t / DefaultWidth ;
        }

        /// <summary>
        /// The attribute locks on this instance, so concurrent outline requests for one font run
        /// one at a time.
        /// </summary>
        [MethodImpl(MethodImplOptions.Synchronized)]
        protected internal override GraphicsPath GetOutline( char src, float width)
        {
            int gid = (int)(src & 0xffff);
            if (this.cid2g != null)
            {
                // This reads the byte at offset gid*2+1 of the map. For example, code 5 reads
                // offset 11, and an offset past the end of the data maps to glyph 0.
                int index = gid * 2 + 1;
                gid = index < this.cid2g.Length ? this.cid2g[index] : 0;
            }

            return GetOutline(gid, width);
        }
    }
}
