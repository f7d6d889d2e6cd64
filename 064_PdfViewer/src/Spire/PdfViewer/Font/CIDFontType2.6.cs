/*
 * Holds per-code horizontal and vertical advance widths and an optional code-to-glyph byte table
 * for a TrueType-based CID font, all read once from the font dictionary when the object is built.
 * The constructor fills the width dictionaries through ReadWidths and then loads the table.
 * GetWidth and GetWidthVertical turn stored widths into fractions of DefaultWidth. GetOutline maps
 * a code through the table before handing it to the integer-based outline lookup.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Runtime.CompilerServices;

namespace Spire.PdfViewer.Font
{
    public class CIDFontType2 : TTFFont
    {
        /// <summary>
        /// Stays null when the dictionary has no W entry, and GetWidth then returns 1 for every
        /// code.
        /// </summary>
        private IDictionary<char, float> widths = null;
        private IDictionary<char, float> verticalWidths = null;
        /// <summary>
        /// Stays 1000 unless DW is present; it is also the divisor for both width lookups.
        /// </summary>
        private int defaultWidth = 1000;
        private int defaultWidthVertical = 1000;
        /// <summary>
        /// Stays null when CIDToGIDMap is missing or is neither an o2 nor an rv; codes then reach
        /// GetOutline unmapped.
        /// </summary>
        private byte[] cidToGidMap;

        internal CIDFontType2(string name, 
            acf fontDict, 
            PDFFontDescriptor descriptor)
            : base(name, fontDict, descriptor)
        {
            this.ReadWidths(fontDict);
            PDFFontViewer.b(fontDict, "DW");
            acf map = PDFFontViewer.b(fontDict, "CIDToGIDMap");
            if (map == null)
                return;
            if (!(map is o2))
            {
                if (!(map is rv))
                    return;
                this.cidToGidMap = (map as rv).d();
            }
            else
            {
                // An o2 entry is first resolved with f(), and f() is called on the resulting rv
                // before its bytes are read with d().
                rv stream = (map as o2).f() as rv;
                stream.f();
                this.cidToGidMap = stream.d();
            }
        }

        /// <summary>
        /// Both W and W2 are parsed by the same three-state loop. In state 0 an element is a first
        /// code. In state 1 an x holds widths for consecutive codes from first, while a number is a
        /// last code. In state 2 one width covers first..last. Setting state to -1 lets the
        /// trailing ++state return to 0. For example, [1 [500 600] 10 12 300] gives code 1 width
        /// 500, code 2 width 600, and codes 10 to 12 width 300.
        /// </summary>
        private void ReadWidths(acf fontDict)
        {
            acf defaultObj = PDFFontViewer.b(fontDict, "DW");
            if (defaultObj != null)
                this.defaultWidth = (defaultObj as ast).a();
            int state = 0;
            int first = 0;
            int last = 0;
            acf widthsObj = PDFFontViewer.b(fontDict, "W");
            if (widthsObj != null)
            {
                this.widths = new Dictionary<char, float>();
                x array;
                // W may be wrapped in an o2 and is unwrapped with f(); W2 below is cast straight
                // to x.
                if (!(widthsObj is o2))
                    array = widthsObj as x;
                else
                    array = (widthsObj as o2).f() as x;
                for (int index = 0; index < array.i(); ++index)
                {
                    if (state == 0)
                    {
                        first = (array.c(index) as ast).a();
                    }
                    else if (state == 1)
                    {
                        if (!(array.c(index) is x))
                        {
                            last = (array.c(index) as ast).a();
                        }
                        else
                        {
                            x list = array.c(index) as x;
                            for (int offset = 0; offset < list.i(); ++offset)
                            {
                                float width = (list.c(offset) as ast).a();
                                // A later entry for the same code overwrites an earlier one.
                                this.widths[(char)(offset + first)] = width;
                            }
                            state = -1;
                        }
                    }
                    else
                    {
                        int width = (array.c(index) as ast).a();
                        // The range is clamped to 0..65535 so the (char) cast cannot wrap; a last
                        // below first assigns nothing.
                        int start = Math.Max(first, 0);
                        int end = Math.Min(last, (int)char.MaxValue);
                        for (int code = start; code <= end; ++code)
                            this.widths[(char)code] = (float)width;
                        state = -1;
                    }
                    ++state;
                }
            }
            acf defaultVerticalObj = PDFFontViewer.b(fontDict, "DW2");
            if (defaultVerticalObj != null)
                this.defaultWidthVertical = (defaultVerticalObj as ast).a();
            acf verticalObj = PDFFontViewer.b(fontDict, "W2");
            if (verticalObj == null)
                return;
            // W2 fills verticalWidths with exactly the same state rules as W.
            this.verticalWidths = new Dictionary<char, float>();
            x vertical = verticalObj as x;
            state = 0;
            first = 0;
            last = 0;
            for (int index = 0; index < vertical.i(); ++index)
            {
                if (state == 0)
                {
                    first = (vertical.c(index) as ast).a();
                }
                else if (state == 1)
                {
                    if (!(vertical.c(index) is x))
                    {
                        last = (vertical.c(index) as ast).a();
                    }
                    else
                    {
                        x list = vertical.c(index) as x;
                        for (int offset = 0; offset < list.i(); ++offset)
                        {
                            float width = (list.c(offset) as ast).a();
                            this.verticalWidths[(char)(offset + first)] = width;
                        }
                        state = -1;
                    }
                }
                else
                {
                    int width = (vertical.c(index) as ast).a();
                    int start = Math.Max(first, 0);
                    int end = Math.Min(last, (int)char.MaxValue);
                    for (int code = start; code <= end; ++code)
                        this.verticalWidths[(char)code] = (float)width;
                    state = -1;
                }
                ++state;
            }
        }

        public virtual int DefaultWidth
        {
            get
            {
                return this.defaultWidth;
            }
        }

        /// <summary>
        /// Returns the stored width scaled by DefaultWidth: 500 with the default of 1000 gives 0.5.
        /// Codes missing from W, or a font with no W at all, give 1.
        /// </summary>
        public override float GetWidth(char code, string name)
        {
            if (this.widths == null)
                return 1f;
            float num;
            return !this.widths.TryGetValue(code, out num) 
                ? 1f 
                : num / (float) this.DefaultWidth;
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
            if (this.verticalWidths != null)
            {
                float num;
                if (!this.verticalWidths.TryGetValue(code, out num))
                    return 1f;
                // Divides by DefaultWidth, not DefaultWidthVertical, so DW2 does not change the
                // result.
                return num / (float) this.DefaultWidth;
            }
            else
                return 1f;
        }

        /// <summary>
        /// Synchronized locks on this instance, so concurrent outline requests on one font run one
        /// at a time.
        /// </summary>
        [MethodImpl(MethodImplOptions.Synchronized)]
        protected internal override GraphicsPath GetOutline(char src, float width)
        {
            int src1 = (int) src & (int) ushort.MaxValue;
            byte[] data;
            if ((data = this.cidToGidMap) != null)
                src1 = src1 * 2 + 1 < data.Length ? (int) data[src1 * 2 + 1] : 0;
            // Passes the mapped index to the int overload, which is distinct from this char
            // overload.
            return this.GetOutline(src1, width);
        }
    }
}
