/*
 * Describes a CID-keyed TrueType font on top of TTFFont. The constructor reads widths with
 * LoadWidths and then fills a CID-to-glyph-id table from the CIDToGIDMap stream through MapCID.
 * Width queries divide stored values by 1000 and fall back to a default for codes that have no
 * entry. Outline and glyph-id lookups first translate the character code through the table, then
 * defer to TTFFont's glyph-index outline or to this class's own fallbacks.
 */
using System;
using System.Collections.Generic;
using System.IO;
using LanvoDex.IO;

namespace LanvoDex.General.Render.Font
{
    public class CIDFontType2 : TTFFont
    {
        private int maxCid;
        /// <summary>
        /// Horizontal widths keyed by character code, in thousandths of a unit. The field stays
        /// null when the dictionary has no W entry, and GetWidth and GetSpaceWidth then give every
        /// code the default width.
        /// </summary>
        private IDictionary<char, float> widths;
        // 024 CIDFontType2's accessor of the /W widths (024 TextOperandParser reads it for glyph widths)
        public IDictionary<char, float> Widths
        {
            get
            {
                return widths;
            }
        }

        private IDictionary<char, float> verticalWidths;
        /// <summary>
        /// Default horizontal width in thousandths. It starts at 1000, and a parsed value of 0 is
        /// replaced by 1000.
        /// </summary>
        private int defaultWidth;

        private int defaultWidthVertical;
        private Dictionary<int, int> cidToGidMap = new Dictionary<int, int>();

        internal CIDFontType2(string name, PdfObject fontDescriptor, PDFFontDescriptor fdInfo)
            : base(name, fontDescriptor, fdInfo)
        {
            widths = null;
            verticalWidths = null;
            defaultWidth = 1000;
            defaultWidthVertical = 1000;

            LoadWidths(fontDescriptor);

            PDFFontViewer.GetEntry(fontDescriptor, "CIDToGIDMap");

            PdfObject cidToGIDMap = PDFFontViewer.GetEntry(fontDescriptor, "CIDToGIDMap");
            // Without a CIDToGIDMap the table stays empty. MapCharToGlyphId then uses the font's
            // own lookups, and GetOutline uses the code itself as the glyph index.
            if (cidToGIDMap != null)
            {
                if (cidToGIDMap is PdfReference)
                {
                    ContentStream strea = (cidToGIDMap as PdfReference).Resolve() as ContentStream;
                    MemoryStream stm;
                    strea.WriteObjectTree();
                    stm = new MemoryStream(strea.ToBytes());
                    int cid = 0;
                    using (stm)
                    {
                        using (BinaryReader msr = new BinaryReader(stm))
                        {
                            // Each byte pair is a big-endian glyph id for the next CID, so bytes
                            // 0x01 0x2C as the fourth pair give MapCID(3, 300). With an odd byte
                            // count, the last pair's low byte reads as 0.
                            while (stm.Position < stm.Length)
                            {
                                int uni = 0;
                                if (stm.Position < stm.Length)
                                    uni = msr.ReadByte();
                                int gid = 0;
                                if (stm.Position < stm.Length)
                                    gid = msr.ReadByte();
                                MapCID(cid++, (uni << 8) + gid);
                            }
                        }
                    }
                }
                else if (cidToGIDMap is ContentStream)
                {
                    ContentStream pdfStream = cidToGIDMap as ContentStream;

                    pdfStream.WriteObjectTree();

                    MemoryStream stm = new MemoryStream(pdfStream.ToBytes());
                    int gid = 0;
                    using (stm)
                    {
                        using (BinaryReader msr = new BinaryReader(stm))
                        {
                            while (stm.Position < stm.Length)
                            {
                                int uni = 0;
                                if (stm.Position < stm.Length)
                                    uni = msr.ReadByte();
                                int cid = 0;
                                if (stm.Position < stm.Length)
                                    cid = msr.ReadByte();
                                MapCID(gid++, (uni << 8) + cid);
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Stores cid to gid after filling every key from maxCid + 1 to cid - 1 with glyph 0, so
        /// skipped CIDs are present rather than absent. With maxCid 4, MapCID(7, 20) adds keys 5
        /// and 6 as 0 and then 7 as 20. A cid at or below maxCid only overwrites its own entry.
        /// </summary>
        public void MapCID(int cid, int gid)
        {
            int nsz = maxCid + 1;
            if (cid > nsz)
            {
                for (int k = nsz; k < cid; ++k)
                    if (!cidToGidMap.ContainsKey(k))
                        cidToGidMap.Add(k, 0);
            }
            if (cid > maxCid)
                maxCid = cid;
            cidToGidMap[cid] = gid;
        }

        /// <summary>
        /// Parses each width array with a three-state machine. State 0 takes a first code, state 1
        /// takes either a list of widths for consecutive codes or a last code, and state 2 takes
        /// one width for the whole first..last range. Setting state to -1 lets the loop's state++
        /// return to 0. For example, [1 [500 600] 10 12 250] stores 1 as 500, 2 as 600, and 10, 11
        /// and 12 as 250.
        /// </summary>
        private void LoadWidths(PdfObject fontDescriptor)
        {
            PdfObject obj1 = PDFFontViewer.GetEntry(fontDescriptor, LanvoDex.Actions.PdfNamedAction.DecryptString("", 17));
            // When this entry is present it sets defaultWidth, and a value of 0 is treated as
            // unset.
            if (obj1 != null)
            {
                this.defaultWidth = (obj1 as PdfNumber).GetStatus();
                if (this.defaultWidth == 0)
                    this.defaultWidth = 1000;
            }

            int state = 0;
            int first = 0;
            int last = 0;
            PdfObject obj2 = PDFFontViewer.GetEntry(fontDescriptor, "W");
            if (obj2 != null)
            {
                this.widths = new Dictionary<char, float>();
                PdfArray array1;
                if (obj2 is PdfReference)
                    array1 = (obj2 as PdfReference).Resolve() as PdfArray;
                else
                    array1 = obj2 as PdfArray;

                for (int index = 0; index < array1.Count; index++, state++)
                {
                    if (state == 0)
                    {
                        first = (array1.Get(index) as PdfNumber).GetStatus();
                    }
                    else if (state == 1)
                    {
                        if (array1.Get(index) is PdfArray)
                        {
                            PdfArray array2 = array1.Get(index) as PdfArray;
                            for (int num6 = 0; num6 < array2.Count; ++num6)
                            {
                                this.widths[(char)(num6 + first)] = (array2.Get(num6) as PdfNumber).GetStatus();
                            }
                            state = -1;
                        }
                        else
                        {
                            last = (array1.Get(index) as PdfNumber).GetStatus();
                        }
                    }
                    else
                    {
                        int width = (array1.Get(index) as PdfNumber).GetStatus();
                        // The range is clamped to 0..char.MaxValue so the char keys do not wrap.
                        // Because the loop variable is an int, reaching 65535 ends the loop
                        // normally.
                        int rangeStart = Math.Max(first, 0);
                        int rangeEnd = Math.Min(last, char.MaxValue);
                        for (int code = rangeStart; code <= rangeEnd; code++)
                        {
                            this.widths[(char)code] = width;
                        }
                        state = -1;
                    }
                }
            }

            PdfObject obj3 = PDFFontViewer.GetEntry(fontDescriptor, LanvoDex.Actions.PdfNamedAction.DecryptString("", 17));
            if (obj3 != null)
            {
                this.defaultWidthVertical = (obj3 as PdfNumber).GetStatus();
            }

            PdfObject obj4 = PDFFontViewer.GetEntry(fontDescriptor, LanvoDex.Actions.PdfNamedAction.DecryptString("", 17));
            if (obj4 != null)
            {
                verticalWidths = new Dictionary<char, float>();
                PdfArray array3 = obj4 as PdfArray;
                state = 0;
                first = 0;
                last = 0;
                for (int index = 0; index < array3.Count; index++, state++)
                {
                    if (state == 0)
                    {
                        first = (array3.Get(index) as PdfNumber).GetStatus();
                    }
                    else if (state == 1)
                    {
                        if (array3.Get(index) is PdfArray)
                        {
                            PdfArray array4 = array3.Get(index) as PdfArray;
                            for (int num6 = 0; num6 < array4.Count; ++num6)
                            {
                                verticalWidths[(char)(num6 + first)] = (array4.Get(num6) as PdfNumber).GetStatus();
                            }
                            state = -1;
                        }
                        else
                        {
                            last = (array3.Get(index) as PdfNumber).GetStatus();
                        }
                    }
                    else
                    {
                        int width = (array3.Get(index) as PdfNumber).GetStatus();
                        int rangeStart = Math.Max(first, 0);
                        int rangeEnd = Math.Min(last, char.MaxValue);
                        for (int code = rangeStart; code <= rangeEnd; code++)
                        {
                            verticalWidths[(char)code] = width;
                        }
                        state = -1;
                    }
                }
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
        /// Returns the width per unit of font size: a W entry of 500 gives 0.5. A code absent from
        /// W, or a font with no W, gives DefaultWidth / 1000. The name argument is not used.
        /// </summary>
        public override float GetWidth(char code, string name)
        {
            if (widths == null)
            {
                return DefaultWidth / 1000f;
            }
            float width;
            if (!widths.TryGetValue(code, out width))
            {
                return DefaultWidth / 1000f;
            }
            return width / 1000f;
        }

        /// <summary>
        /// Same lookup as GetWidth, for the space character.
        /// </summary>
        public override float GetSpaceWidth()
        {
            if (widths == null)
            {
                return DefaultWidth / 1000f;
            }
            float width;
            if (!widths.TryGetValue(' ', out width))
            {
                return DefaultWidth / 1000f;
            }
            return width / 1000f;
        }



        public int DefaultWidthVertical
        {
            get
            {
                return defaultWidthVertical;
            }
        }

        /// <summary>
        /// Returns 1 when no vertical array was parsed. Otherwise the stored value is divided by
        /// the horizontal DefaultWidth, so 880 with a default of 1000 gives 0.88. A code missing
        /// from the array makes the dictionary indexer throw KeyNotFoundException.
        /// </summary>
        public float GetWidthVertical(char code, string name)
        {
            if (verticalWidths == null)
            {
                return 1f;
            }
            float width = verticalWidths[code];
            return width / DefaultWidth;
        }

        /// <summary>
        /// Synchronized makes the call lock on this instance. The code is translated through
        /// cidToGidMap when it has an entry and is otherwise used as is. TTFFont's glyph-index
        /// GetOutline then draws it, which gives null for glyph 0 unless width is strictly between
        /// 0 and 1.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
        protected internal override System.Drawing.Drawing2D.GraphicsPath GetOutline(char src, float width)
        {
            int num = src & 0xffff;
            if (cidToGidMap != null && cidToGidMap.ContainsKey(num))
                num = cidToGidMap[num];
            return GetOutline(num, width);
        }

        /// <summary>
        /// With a non-empty table, a mapped code returns its glyph id and an unmapped code returns
        /// itself. A result of 0 falls back to TTFFont.MapCharToGlyphId. With an empty table and no
        /// TrueType program, the Type1C font is asked by CID, and by FontSupport's name for the
        /// code when that returns -1. A TrueType font uses the code directly.
        /// </summary>
        internal int MapCharToGlyphId(char code)
        {
            int uint1 = code & 65535;

            int num = 0;

            if (cidToGidMap != null && cidToGidMap.Count != 0)
            {
                num = uint1;
                if (cidToGidMap.ContainsKey(num))
                    num = cidToGidMap[num];
                if (num != 0)
                    return num;
                return base.MapCharToGlyphId(code);
            }

            if (trueTypeFont == null)
            {
                num = type1Font.GetGlyphIdFromCid(uint1);
                if (num != -1)
                    return num;
                return type1Font.GetGlyphIdFromName(FontSupport.GetName(code));
            }
            else
            {
                return code;
            }

        }
    }
}
