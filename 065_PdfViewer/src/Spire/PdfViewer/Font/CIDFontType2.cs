/*
 * Turns a CID-keyed TrueType font dictionary into width lookups and glyph outlines. The
 * constructor calls EnsureWidths, which fills optional horizontal and vertical width maps and
 * default widths. It then keeps an optional CID-to-glyph byte table. GetWidth and GetWidthVertical
 * report widths as fractions of DefaultWidth. GetOutline passes each character code through the
 * byte table before asking the inherited TrueType lookup for the path.
 */
namespace Spire.PdfViewer.Font
{
    using System;
    using System.Collections.Generic;
    using System.Runtime.CompilerServices;
    using Annotation;
    using Spire.PdfViewer.Decode.Jpeg2000.Icc.Lut;
    using Spire.PdfViewer.SL.Graphics;
    using Spire.PdfViewer.SL.IO;

    public class CIDFontType2 : TTFFont
    {
        /// <summary>
        /// Per-code horizontal widths in glyph units; stays null when the dictionary has no width
        /// array, and GetWidth then reports 1 for every code.
        /// </summary>
        private IDictionary<char, float> _widths = null;
        private bool[] _cid2gidMap;
        private float _desc;
        /// <summary>
        /// Vertical counterpart of _widths, filled from the second width array; null makes
        /// GetWidthVertical report 1 for every code.
        /// </summary>
        private IDictionary<char, float> _vwidths = null;
        private string[] _names;
        private byte[] _cid2gid;
        /// <summary>
        /// Starts at 1000 and is replaced only when the dictionary supplies a number; both width
        /// getters divide by it through DefaultWidth.
        /// </summary>
        private int _defaultWidth = 1000;
        private int _defaultWidthVertical = 1000;
        /// <summary>
        /// Raw CID-to-glyph table with two big-endian bytes per CID; null means character codes
        /// reach the TrueType lookup unchanged.
        /// </summary>
        private byte[] _cgMap;

        internal CIDFontType2(string key, IPdfPrimitive obj, PDFFontDescriptor descEntry)
            : base(key, obj, descEntry)
        {
            EnsureWidths(obj);
            // cidtogidmap
            // Identity or missing --> null
            IPdfPrimitive p = PDFFontViewer.GetValue(obj, LookUpTableFPInterp.Decode("\u0061\u008f\u0048\u002c\u009b\u0014\u005c\u004b", 9));
            p = PDFFontViewer.GetValue(obj, LookUpTableFPInterp.Decode("\u0061\u008f\u0048\u002c\u009b\u0014\u005c\u004b", 9));
            // The table is kept only when the value is a stream, either direct or reached through
            // an indirect reference; a name value or a missing entry leaves _cgMap null.
            if (p != null)
            {
                if (p is PdfIndirectReference)
                {
                    // The referenced stream is resolved and opened before GetBytes is called.
                    PdfStream stream = (p as PdfIndirectReference).GetObject() as PdfStream;
                    stream.OpenStream();
                    _cgMap = stream.GetBytes();
                }
                else if (p is PdfStream)
                    _cgMap = (p as PdfStream).GetBytes();
            }
        }

        /// <summary>
        /// Reads four optional entries in turn: default width, horizontal width array, default
        /// vertical width and vertical width array; an absent entry keeps the default of 1000 or
        /// leaves its map null.
        /// </summary>
        private void EnsureWidths(IPdfPrimitive obj)
        {
            // default width
            IPdfPrimitive p = PDFFontViewer.GetValue(obj, LookUpTableFPInterp.Decode("\u006f\u008b\u005f\u0012\u00aa\u0003", 2));
            if (p != null)
                _defaultWidth = (p as PDFNumber).IntValue();

            // W array
            IPdfPrimitive w_value = PDFFontViewer.GetValue(obj, LookUpTableFPInterp.Decode("\u006f\u008b\u005f\u0012\u00aa\u0003", 2));
            if (w_value != null)
            {
                _widths = new Dictionary<char, float>();
                PDFArray warray;
                if (w_value is PdfIndirectReference)
                    warray = (w_value as PdfIndirectReference).GetObject() as PDFArray;
                else
                    warray = w_value as PDFArray;

                // State 0 expects a first CID, state 1 expects either a list of widths or a last
                // CID, and state 2 expects one width for a whole range; e.g. [1 [500 600] 10 12
                // 300] gives 1→500, 2→600 and 10, 11, 12→300.
                int state = 0;
                int start_cid = 0;
                int end_cid = 0;
                for (int i = 0; i < warray.Count(); i++)
                {
                    if (state == 0)
                    {
                        start_cid = (warray.Get(i) as PDFNumber).IntValue();
                        state = 1;
                    }
                    else if (state == 1 && warray.Get(i) is PDFArray)
                    {
                        // c [w1 w2 ... wn]
                        PDFArray list = warray.Get(i) as PDFArray;
                        // List widths go to consecutive CIDs counted from start_cid, so k = 0 is
                        // start_cid itself.
                        for (int k = 0; k < list.Count(); k++)
                        {
                            float width = (list.Get(k) as PDFNumber).IntValue();
                            _widths[(char)(k + start_cid)] = width;
                        }
                        state = 0;
                    }
                    else if (state == 1)
                    {
                        end_cid = (warray.Get(i) as PDFNumber).IntValue();
                        state = 2;
                    }
                    else
                    {
                        // cfirst clast w
                        int width = (warray.Get(i) as PDFNumber).IntValue();
                        // The range is clamped to 0..65535 so each CID fits in a char; if the last
                        // CID is below the first, the loop stores nothing.
                        int last_cid = Math.Min(end_cid, (int)char.MaxValue);
                        for (int cid = Math.Max(start_cid, 0); cid <= last_cid; cid++)
                            _widths[(char)cid] = width;
                        state = 0;
                    }
                }
            }

            // default vertical width
            p = PDFFontViewer.GetValue(obj, LookUpTableFPInterp.Decode("\u006f\u008b\u005f\u0012\u00aa\u0003", 2));
            if (p != null)
                _defaultWidthVertical = (p as PDFNumber).IntValue();

            // W2 array
            w_value = PDFFontViewer.GetValue(obj, LookUpTableFPInterp.Decode("\u006f\u008b\u005f\u0012\u00aa\u0003", 2));
            if (w_value == null)
                return;

            _vwidths = new Dictionary<char, float>();
            // Parsed with the same three-state walk as the horizontal array, filling _vwidths
            // instead.
            PDFArray varray = w_value as PDFArray;
            int vstate = 0;
            int vstart_cid = 0;
            int vend_cid = 0;
            for (int r = 0; r < varray.Count(); r++)
            {
                if (vstate == 0)
                {
                    vstart_cid = (varray.Get(r) as PDFNumber).IntValue();
                    vstate = 1;
                }
                else if (vstate == 1 && varray.Get(r) is PDFArray)
                {
                    PDFArray list = varray.Get(r) as PDFArray;
                    for (int t = 0; t < list.Count(); t++)
                    {
                        float width = (list.Get(t) as PDFNumber).IntValue();
                        _vwidths[(char)(t + vstart_cid)] = width;
                    }
                    vstate = 0;
                }
                else if (vstate == 1)
                {
                    vend_cid = (varray.Get(r) as PDFNumber).IntValue();
                    vstate = 2;
                }
                else
                {
                    int width = (varray.Get(r) as PDFNumber).IntValue();
                    // Same clamping as the horizontal range, keeping CIDs within char range.
                    int vlast_cid = Math.Min(vend_cid, (int)char.MaxValue);
                    for (int cid = Math.Max(vstart_cid, 0); cid <= vlast_cid; cid++)
                        _vwidths[(char)cid] = width;
                    vstate = 0;
                }
            }
        }

        public virtual int DefaultWidth
        {
            get
            {
                return _defaultWidth;
            }
        }

        /// <summary>
        /// Given a character code, get the width value for that character.
        /// </summary>
        /// <param name="code">A character code.</param>
        /// <param name="name">A glyph name.</param>
        /// <returns>The width of the character.</returns>
        public override float GetWidth(char code, string name)
        {
            // The result is a fraction of DefaultWidth: a stored 500 with the default 1000 gives
            // 0.5.
            if (_widths == null)
                return 1f;

            float width;
            if (_widths.TryGetValue(code, out width))
                return width / DefaultWidth;

            // A code missing from the map gets 1, the same result as a glyph exactly DefaultWidth
            // wide.
            return 1;
        }

        /// <summary>
        /// Default width of the vertical direction writing.
        /// </summary>
        /// <value>Default width of the vertical defiection</value>
            public int DefaultWidthVertical
        {
            get
            {
                return _defaultWidthVertical;
            }
        }

        /// <summary>
        /// Given a character code, get the width value for that character.
        /// </summary>
        /// <param name="code">A character code.</param>
        /// <param name="name">A glyph name.</param>
        /// <returns>The width of the character.</returns>
        public float GetWidthVertical(char code, string name)
        {
            if (_vwidths == null)
                return 1f;
            float width;
            if (!_vwidths.TryGetValue(code, out width))
                return 1f;
            // Vertical widths are also divided by DefaultWidth, not DefaultWidthVertical; a stored
            // 880 with DefaultWidth 1000 gives 0.88.
            return width / DefaultWidth;
        }

        /// <summary>
        /// Get the path that defines the shape of a character, scaled to the given width.
        /// </summary>
        /// <param name="src">A character code, as in a PDF content stream.</param>
        /// <param name="width">The font size in points.</param>
        /// <returns>The characters outline.</returns>
        [MethodImpl(MethodImplOptions.Synchronized)]
        protected internal override WPFGraphicsPath GetOutline(char src, float width)
        {
            // The code is kept to 16 bits, and table entries are read two bytes per CID: CID 3
            // reads bytes 6 and 7, so 0x01 and 0x02 give glyph 258. Codes past the table's end
            // pass through unchanged.
            int cid = src & 0xFFFF;
            if (_cgMap != null && cid * 2 + 1 < _cgMap.Length)
            {
                // CID is 2 bytes
                cid = (_cgMap[cid * 2] << 8) + _cgMap[cid * 2 + 1];
            }
            // Calls the integer overload, which takes the glyph index.
            return GetOutline(cid, width);
        }
    }
}
