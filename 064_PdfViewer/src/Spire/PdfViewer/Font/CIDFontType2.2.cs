using System;
using System.Collections.Generic;

namespace Spire.PdfViewer.Font
{
    public class CIDFontType2 : TTFFont
    {
        int defaultWidth;
        int defaultWidthVertical;
        Dictionary<char, float> dw;
        /// <summary>
        /// The metrics for vertical writing
        /// </summary>
        /// <remarks>
        /// See PDF 3200 spec sections 9.7.4.3 "Glyph Metrics in CIDFonts"
        /// </remarks>
        Dictionary<char, float> dw2;
        byte[] cidToGid;
                
        internal CIDFontType2(string fn, PdfObject fontDict, PDFFontDescriptor descriptor)
            : base(fn, fontDict, descriptor)
        {
            dw = null;
            dw2 = null;
            defaultWidth = 1000;
            defaultWidthVertical = 1000;
            FontProcess(fontDict);
            PdfObject map = (PdfObject)PDFFontViewer.FindFontProperty(fontDict, "W");
            if (map != null)
            {
                if (map is CSIndirectObject)
                {
                    CSStream mapStream = ((CSIndirectObject)map).Resolve() as CSStream;
                    mapStream.Decode();
                    cidToGid = mapStream.GetData();
                }
                else if (map is CSStream)
                {
                    cidToGid = ((CSStream)map).GetData();
                }
            }

        }

        private void FontProcess(PdfObject fontDict)
        {
            // if there is a DW add it
            var obj = (PdfObject)PDFFontViewer.FindFontProperty(fontDict, "DW");
            if (obj != null)
            {
                defaultWidth = ((CSNumber)obj).IntValue();
            }
            obj = (PdfObject)PDFFontViewer.FindFontProperty(fontDict, "W");
            if (obj != null)
            {
                dw = new Dictionary<char, float>();
                CSArray array = obj is CSIndirectObject ? ((CSIndirectObject)obj).Resolve() as CSArray : obj as CSArray;
                ReadWidths(array, dw);
            }
            obj = (PdfObject)PDFFontViewer.FindFontProperty(fontDict, "DW2");
            if (obj != null)          
                defaultWidthVertical = ((CSNumber)obj).IntValue();
            obj = (PdfObject)PDFFontViewer.FindFontProperty(fontDict, "W2");
            if (obj != null)
            {
                dw2 = new Dictionary<char, float>();
                ReadWidths(obj as CSArray, dw2);
            }
        }

        private static void ReadWidths(CSArray array, Dictionary<char, float> widths)
        {
            // format for widths arrays are c [w1 w2 w3...] or cFirst cLast w
            int lastColumn = 0;
            int firstColumn = 0;
            int widthValue;
            int state = 0;
            for (var i = 0; i < array.Count(); i++, state++)
            {
                var entry = array.Get(i);
                if (state == 0)
                {
                    firstColumn = ((CSNumber)entry).IntValue();
                }
                else if (state == 1)
                {
                    if (entry is CSArray)
                    {
                        var widthsArray = entry as CSArray;
                        for (var j = 0; j < widthsArray.Count(); j += 1)
                        {
                            widthValue = ((CSNumber)widthsArray.Get(j)).IntValue();
                            widths[(char)(firstColumn + j)] = (float)widthValue;
                        }
                        state = -1;
                    }
                    else
                    {
                        lastColumn = ((CSNumber)entry).IntValue();
                    }
                }
                else
                {
                    widthValue = ((CSNumber)entry).IntValue();
                    int rangeStart = Math.Max(firstColumn, 0);
                    int rangeEnd = Math.Min(lastColumn, (int)char.MaxValue);
                    for (var j = rangeStart; j <= rangeEnd; j += 1)
                        widths[(char)j] = (float)widthValue;
                    state = -1;
                }
            }
        }

        #region Properties

        /// <summary>
        /// Gets the width of a character when no width is given in the font.
        /// </summary>
        /// <remarks>
        /// See PDF 3200 spec section "DW" of "Font Descriptors".
        /// When default width variable is not present the assumed width of
        /// this character is 1000.
        /// </remarks>
        public virtual int DefaultWidth
        {
            get { return defaultWidth; }
        }

        /// <summary>
        /// Gets the width of a glyph in this font.
        /// </summary>
        public override float GetWidth(char code, string name)
        {
            float theValue;
            if (dw == null)
                return 1;
            
            return dw.TryGetValue(code, out theValue) ? theValue / DefaultWidth : 1;
        }

        /// <summary>
        /// Gets the width of a character when no width is given in the font for vertical writing.
        /// </summary>
        /// <remarks>
        /// See PDF 3200 spec section "DW2" of "Font Descriptors".
        /// </remarks>
        public int DefaultWidthVertical
        {
            get { return defaultWidthVertical; }
        }

        /// <summary>
        /// Gets the width of a glyph in this font.
        /// </summary>
        public float GetWidthVertical(char code, string name)
        {
            if (dw2 == null)
                return 1;
            float width;
            if (!dw2.TryGetValue(code, out width))
                return 1;
            return width / DefaultWidth;
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
        protected internal override System.Drawing.Drawing2D.GraphicsPath GetOutline(char src, float width)
        {
            int srcGID = src & 0xffff; // strip off unwanted bytes if someone seems to have left them
            if (cidToGid != null)
            {
                if (srcGID * 2 + 1 < cidToGid.Length)
                    srcGID = cidToGid[srcGID * 2] << 8 | cidToGid[srcGID * 2 + 1];
                else
                    srcGID = 0;
            }
            
            return GetOutline(srcGID, width);
        }
        #endregion
    }
}
