/*
 * Builds horizontal and vertical per-code width tables for an embedded TrueType CID font from its
 * font dictionary, and maps character codes to glyph ids when outlines are requested. The
 * constructor calls ReadDefaultWidth to read DW/W and DW2/W2, then loads the CIDToGIDMap bytes if
 * the dictionary has a stream for them. GetWidth and GetWidthVertical look a code up in those
 * tables and divide by the horizontal default width, returning 1 when a table or entry is missing.
 * GetOutline translates a code through the map bytes before handing the glyph id to the int-based
 * GetOutline overload.
 */
using Spire.PdfViewer;
using Spire.PdfViewer.SL.Graphics;
using System.Collections.Generic;

namespace Spire.PdfViewer.Font
{
    /// <summary>
    /// TrueType font embedded in PDF
    /// </summary>
    public class CIDFontType2 : TTFFont
    {
        /// <summary>
        /// Values from the W2 array keyed by character code; stays null when the dictionary has no
        /// W2, which makes GetWidthVertical return 1 for every code.
        /// </summary>
        private Dictionary<char, float> vmetrics;
        private int defaultWidth;
        private int defaultWidthVertical;
        /// <summary>
        /// Decoded CIDToGIDMap bytes, two per code with the high byte first; null when the
        /// dictionary has no map stream.
        /// </summary>
        private byte[] m_cidToGidMap;

        internal CIDFontType2(string filename, PDFObject dict, PDFFontDescriptor desc)
            : base(filename, dict, desc)
        {
            // The inherited widths table is cleared so only this dictionary's W array fills it;
            // the 1000 defaults below remain when DW or DW2 is absent.
            widths = null;
            vmetrics = null;
            defaultWidth = 1000;
            defaultWidthVertical = 1000;

            ReadDefaultWidth(dict);
            // A reference is resolved and decoded before its bytes are taken, and a direct
            // stream's decoded data is used as is; any other object type leaves m_cidToGidMap
            // null, so codes reach GetOutline unchanged.
            PDFObject t = PDFFontViewer.GetDictionaryValue(dict, PdfName.CIDToGIDMap);
            if (t != null)
            {
                if (t is PDFReference)
                {
                    PDFStream s = (t as PDFReference).GetObject() as PDFStream;
                    s.Decode();
                    m_cidToGidMap = s.GetDecoded();
                    return;
                }
                if (t is PDFStream)
                {
                    m_cidToGidMap = (t as PDFStream).GetDecoded();
                }
            }
        }

        /// <summary>
        /// Reads the default widths and the horizontal and vertical width arrays.
        /// </summary>
        /// <param name="dict"></param>
        private void ReadDefaultWidth(PDFObject dict)
        {
            PDFObject dw = PDFFontViewer.GetDictionaryValue(dict, PdfName.DW);
            if (dw != null)
            {
                this.defaultWidth = (dw as PDFNumber).GetIntValue();
            }

            //Read the subsequent FirstChar/LastChar/Width array
            PDFObject w = PDFFontViewer.GetDictionaryValue(dict, PdfName.W);
            if (w != null)
            {
                this.widths = new Dictionary<char, float>();
                PDFArray warray;
                if (w is PDFReference)
                    warray = (w as PDFReference).GetObject() as PDFArray;
                else
                    warray = w as PDFArray;

                // Three-state parser: state 0 expects a start code, state 1 either an array of
                // consecutive widths or an end code, state 2 one width for the whole start..end
                // range. Example: [10 [500 600] 20 22 300] sets 10→500, 11→600, then 20, 21 and
                // 22→300.
                int state = 0;
                int cmin = 0;
                int cmax = 0;
                int k = 0;
                while (k < warray.GetCount())
                {
                    PDFObject item = warray.GetItem(k);
                    if (state == 0)
                    {
                        cmin = (item as PDFNumber).GetIntValue();
                        state = 1;
                    }
                    else if (state == 1)
                    {
                        if (item is PDFArray)
                        {
                            PDFArray subarray = item as PDFArray;
                            int l = 0;
                            while (l < subarray.GetCount())
                            {
                                int w3 = (subarray.GetItem(l) as PDFNumber).GetIntValue();
                                // The char cast wraps l + cmin modulo 65536, so a later entry for
                                // the same code overwrites an earlier one.
                                this.widths[(char)(l + cmin)] = (float)w3;

                                l++;
                            }
                            state = 0;
                        }
                        else
                        {
                            cmax = (item as PDFNumber).GetIntValue();
                            state = 2;
                        }
                    }
                    else
                    {
                        int w3 = (item as PDFNumber).GetIntValue();

                        // Clamping to the char range keeps the loop finite and the cast from
                        // wrapping; when cmax is below cmin nothing is stored.
                        int n = System.Math.Max(cmin, 0);
                        int last = System.Math.Min(cmax, (int)char.MaxValue);
                        while (n <= last)
                        {
                            this.widths[(char)n] = (float)w3;

                            n++;
                        }
                        state = 0;
                    }
                    k++;
                }
            }

            PDFObject dw2 = PDFFontViewer.GetDictionaryValue(dict, PdfName.DW2);
            if (dw2 != null)
            {
                this.defaultWidthVertical = (dw2 as PDFNumber).GetIntValue();
            }

            //Read the subsequent FirstChar/LastChar/Width array
            PDFObject w2 = PDFFontViewer.GetDictionaryValue(dict, PdfName.W2);
            if (w2 != null)
            {
                this.vmetrics = new Dictionary<char, float>();
                PDFArray w2_ = w2 as PDFArray;

                // Same start/array or start/end/value grammar as the W loop above, stored into
                // vmetrics instead of widths.
                int state = 0;
                int cmin = 0;
                int cmax = 0;
                int i = 0;
                while (i < w2_.GetCount())
                {
                    PDFObject item = w2_.GetItem(i);
                    if (state == 0)
                    {
                        cmin = (item as PDFNumber).GetIntValue();
                        state = 1;
                    }
                    else if (state == 1)
                    {
                        if (item is PDFArray)
                        {
                            PDFArray subarray = item as PDFArray;
                            int l = 0;
                            while (l < subarray.GetCount())
                            {
                                int w21 = (subarray.GetItem(l) as PDFNumber).GetIntValue();
                                this.vmetrics[(char)(l + cmin)] = (float)w21;

                                l++;
                            }
                            state = 0;
                        }
                        else
                        {
                            cmax = (item as PDFNumber).GetIntValue();
                            state = 2;
                        }
                    }
                    else
                    {
                        int w21 = (item as PDFNumber).GetIntValue();

                        int n = System.Math.Max(cmin, 0);
                        int last = System.Math.Min(cmax, (int)char.MaxValue);
                        while (n <= last)
                        {
                            this.vmetrics[(char)n] = (float)w21;

                            n++;
                        }
                        state = 0;
                    }
                    i++;
                }
            }
        }

        public virtual int DefaultWidth
        {
            get { return this.defaultWidth; }
        }

        /// <summary>
        /// Result is a fraction of DefaultWidth: with DW 1000 and a W entry of 500 for the code,
        /// this returns 0.5; codes not in the table, or no W array at all, give 1.
        /// </summary>
        public override float GetWidth(char code, string name)
        {
            float w;
            if (widths != null)
            {
                if (widths.TryGetValue(code, out w))
                { return w / DefaultWidth; }
            }
            else
            { return 1f; }

            return 1f;
        }

        public int DefaultWidthVertical
        {
            get { return this.defaultWidthVertical; }
        }

        /// <summary>
        /// Divides by DefaultWidth, so a W2 value of 880 with DW 1000 yields 0.88; a missing table
        /// or entry gives 1.
        /// </summary>
        public float GetWidthVertical(char code, string name)
        {
            float w;
            if (this.vmetrics != null)
            {
                if (vmetrics.TryGetValue(code, out w))
                { return w / DefaultWidth; }
            }
            else
            { return 1f; }

            return 1f;
        }

        /// <summary>
        /// Synchronized locks on the font instance, so concurrent outline requests on one font run
        /// one at a time.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
        protected internal override WPFGraphicsPath GetOutline(char src, float width)
        {
            int gid = src & 0xffff;

            if (m_cidToGidMap != null)
            {
                int index = gid * 2;
                // Each code owns bytes at 2*code and 2*code+1: code 3 reads bytes 6 and 7, and
                // bytes 0x01, 0x2C give gid 300. Codes whose pair lies past the end of the map
                // keep their own value as gid.
                if (index + 1 < m_cidToGidMap.Length)
                {
                    gid = (m_cidToGidMap[index] << 8) | m_cidToGidMap[index + 1];
                }

                return GetOutline(gid, width);
            }
            return GetOutline(gid, width);
        }
    }
}
