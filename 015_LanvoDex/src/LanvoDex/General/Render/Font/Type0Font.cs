/*
 * Represents a composite PDF font whose glyph lookup, space width and TrueType render font all
 * come from its first descendant font, plus a code-to-text map read from the ToUnicode CMap
 * stream. The constructor first builds that map when the font dictionary has a ToUnicode entry,
 * then resolves the DescendantFonts array, inline or by reference, and wraps each item in a
 * viewer. The map builder decodes the stream as text, cuts it into sections, splits them into
 * lines and pulls out angle-bracketed hex tokens with SplitHexTokens. Single-code lines and range
 * lines are handled in separate branches, range keys are normalized by MakeIntoStandardFormat, and
 * range length is capped by LimitRangeEnd. Dispose clears the map and disposes every descendant.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Windows;
using System.Text;
using LanvoDex.General.Render.Graphics;

namespace LanvoDex.General.Render.Font
{
    public class Type0Font : PDFFontViewer
    {
        private long m_width;
        private long m_kWidth;
        /// <summary>
        /// Holds one viewer per entry of the font's DescendantFonts array, in array order; only
        /// index 0 is used for glyphs, space width and rendering.
        /// </summary>
        internal PDFFontViewer[] DescendantFonts;
        /// <summary>
        /// Maps a character code, as a hex string, to the text it stands for. Codes from ranges are
        /// stored as upper-case hex padded to four digits, while single-code entries keep the token
        /// exactly as written in the stream.
        /// </summary>
        internal IDictionary<string, string> ToUnicodeMap;

        internal Type0Font(string _name, PdfObject _fontObject, PDFFontDescriptor _fontDescriptor)
            : base(_name, _fontDescriptor)
        {
            PdfArray _arrayDescendantFont = null;
            PdfObject primitive = PDFFontViewer.GetDictionaryValue(_fontObject, "DescendantFonts");
            // Both entries are read from the font dictionary, and the ToUnicode map is built only
            // when that entry exists; otherwise ToUnicodeMap stays null.
            PdfObject unicodePrimitive = PDFFontViewer.GetDictionaryValue(_fontObject, "ToUnicode");
            if (unicodePrimitive != null)
            {
                ToUnicodeMap = CreateToUnicoddeDictionary(_fontObject as PdfDictionary);
            }

            // DescendantFonts may be stored inline or as an indirect reference, which is resolved
            // to the array here.
            if (primitive is PdfArray)
            {
                _arrayDescendantFont = primitive as PdfArray;
            }
            else if (primitive is PdfReference)
            {
                _arrayDescendantFont = (primitive as PdfReference).GetOrCreateObject() as PdfArray;
            }
            this.DescendantFonts = new PDFFontViewer[_arrayDescendantFont.ItemCount()];
            for (int i = 0; i < _arrayDescendantFont.ItemCount(); i++)
            {
                // Each array item becomes its own font viewer through the shared factory, with
                // null passed as the second argument.
                DescendantFonts[i] = PDFFontViewer.CreateFontViewer(_arrayDescendantFont.GetItem(i), null);
            }
        }

        /// <summary>
        /// make double into 0000 string format
        /// </summary>
        /// <param name="number"></param>
        /// <returns></returns>
        private string MakeIntoStandardFormat(double number)
        {
            // Truncates to int, formats as upper-case hex and left-pads with zeros to at least
            // four digits, so 65 becomes "41" and then "0041". Values that need more digits, such
            // as 0x12345, are kept unpadded.
            string s = string.Format("{0:X}", (int)number);
            int length = s.Length;
            bool findcharacter = false;
            while (!findcharacter)
            {
                if (length < 4)
                {
                    s = "0" + s;
                    length++;
                }
                else
                {
                    findcharacter = true;
                }
            }
            return s;
        }
        /// <summary>
        /// create toUnicode dictionary
        /// </summary>
        /// <returns></returns>
        private Dictionary<string, string> CreateToUnicoddeDictionary(PdfDictionary _fontDict)
        {
            Dictionary<string, string> dic = new Dictionary<string, string>();
            // Returns an empty map when there is no ToUnicode entry, or when that entry does not
            // resolve to a stream.
            if (!_fontDict.ContainsName("ToUnicode"))
                return dic;
            PdfObject primitive = _fontDict.GetValue("ToUnicode");
            PdfStream _stream = null;
            if (primitive is PdfReference)
                _stream = (primitive as PdfReference).GetOrCreateObject() as PdfStream;
            else
                _stream = primitive as PdfStream;
            if (_stream == null)
                return dic;

            _stream.WriteReferencedObjects();
            // The stream bytes are decoded as UTF-8 text so the CMap operators and hex tokens can
            // be searched as a string.
            string hexadecimalcode = Encoding.UTF8.GetString(_stream.Bytes(), 0, _stream.Bytes().Length);
            bool ascendToRange = false;
            bool ascendToChar = false;
            int charFirstindex = hexadecimalcode.IndexOf("endcmap");
            int charLastIndex = hexadecimalcode.IndexOf("endcmap");
            int mini = charFirstindex;
            int first = charFirstindex;
            int last = charLastIndex;
            while (charFirstindex >= 0)
            {
                if (!ascendToRange)
                {
                    first = hexadecimalcode.IndexOf("endcmap", mini);
                    if (first >= 0)
                    {
                        last = hexadecimalcode.IndexOf("endcmap", first);
                        mini = last;
                        ascendToChar = true;
                    }
                    else
                    {
                        ascendToChar = false;
                        first = charFirstindex;
                        mini = charFirstindex;
                        last = charLastIndex;
                    }
                }
                if (!ascendToChar)
                {
                    int rangestringlist = hexadecimalcode.IndexOf("endcmap", mini);
                    if (rangestringlist >= 0)
                    {
                        int z = hexadecimalcode.IndexOf("endcmap", mini + 5);
                        first = rangestringlist;
                        last = z;
                        mini = last;
                        ascendToRange = true;
                    }
                    else
                    {
                        ascendToRange = false;
                    }
                }
                // When neither search finds a section, the map built so far is returned.
                if (!ascendToChar && !ascendToRange)
                    return dic;

                // The section between first and last is split on line breaks, and each line is
                // then scanned for angle-bracketed hex tokens.
                string endStringbfchar = hexadecimalcode.Substring(first, last - first);
                char[] spilts = new char[] { '\n', '\r' };
                string[] cmapArr = endStringbfchar.Split(spilts);
                int hasStringStrptr = 0;
                // In the single-code branch, any line with at least two tokens maps its first
                // token, unchanged, to the second token decoded by
                // HexStringDecoder.DecodeHexChunks. An existing key is never overwritten, so the
                // first mapping for a code wins.
                if (ascendToChar)
                {
                    //创建字符字典
                    while (hasStringStrptr < cmapArr.Length)
                    {
                        List<string> tageAray = SplitHexTokens(cmapArr[hasStringStrptr]);
                        if (tageAray.Count > 1)
                        {
                            string unicode = HexStringDecoder.DecodeHexChunks(tageAray[1]);
                            if (!dic.ContainsKey(tageAray[0]))
                            {
                                dic.Add(tageAray[0], unicode);
                            }
                        }
                        hasStringStrptr++;
                    }
                }
                else
                {
                    //创建字符串字典
                    while (hasStringStrptr < cmapArr.Length)
                    {
                        List<string> tageAray = SplitHexTokens(cmapArr[hasStringStrptr]);
                        // For a range with one destination, codes from start to end map to
                        // consecutive characters starting at the destination: <0003> <0005> <0041>
                        // gives "0003"->"A", "0004"->"B" and "0005"->"C".
                        if (tageAray.Count == 3)
                        {
                            double _src = long.Parse(tageAray[0], NumberStyles.HexNumber);
                            double _src2 = long.Parse(tageAray[1], NumberStyles.HexNumber);
                            double _dst = Convert.ToInt64(tageAray[2], 16);
                            _src2 = LimitRangeEnd(_src, _src2);
                            double init = _src;
                            double offset = 0;
                            while (init <= _src2)
                            {
                                int code = (int)(_dst + offset);
                                // Formatting the code as hex and parsing it back yields the same
                                // number, and the ushort cast keeps only the low 16 bits, so
                                // destinations above 0xFFFF wrap.
                                double value = long.Parse(code.ToString("X"), NumberStyles.HexNumber);
                                char unicode = (char)(ushort)value;
                                if (!dic.ContainsKey(MakeIntoStandardFormat(init)))
                                {
                                    dic.Add(MakeIntoStandardFormat(init), unicode.ToString());
                                }
                                init++;
                                offset++;
                            }
                        }
                        else if (tageAray.Count > 2)
                        {
                            double _src = long.Parse(tageAray[0], NumberStyles.HexNumber);
                            double _src2 = long.Parse(tageAray[1], NumberStyles.HexNumber);
                            int position = 2;
                            _src2 = LimitRangeEnd(_src, _src2);
                            double initvalue = _src;
                            while (initvalue <= _src2)
                            {
                                if (!dic.ContainsKey(MakeIntoStandardFormat(initvalue)))
                                {
                                    string unicode = HexStringDecoder.DecodeHexChunks(tageAray[position]);
                                    dic.Add(MakeIntoStandardFormat(initvalue), unicode);
                                    // The token index advances only when a new key is added, so a
                                    // code already in the map does not use up a token.
                                    position++;
                                    if (position > tageAray.Count - 1)
                                    {
                                        break;
                                    }
                                }
                                initvalue++;
                            }
                        }
                        else if (tageAray.Count == 2)
                        {
                            double _src = long.Parse(tageAray[0], NumberStyles.HexNumber);
                            double _src2 = long.Parse(tageAray[1], NumberStyles.HexNumber);
                            int position = hasStringStrptr;
                            position++;
                            double init = _src;
                            // The end bound is checked only between lines, so once a line is
                            // started every token on it is consumed.
                            while (init <= _src2 && position < cmapArr.Length)
                            {
                                List<string> unicodecollection = SplitHexTokens(cmapArr[position]);
                                foreach (string value in unicodecollection)
                                {
                                    char have = (char)long.Parse(value, NumberStyles.HexNumber);
                                    if (!dic.ContainsKey(MakeIntoStandardFormat(init)))
                                    {
                                        dic.Add(MakeIntoStandardFormat(init), have.ToString());
                                    }
                                    init++;
                                }
                                position++;
                            }
                            // Leaves the pointer on the last consumed line so that the increment
                            // below resumes at the first unread line.
                            hasStringStrptr = position - 1;
                        }
                        hasStringStrptr++;
                    }
                }
            }
            return dic;
        }
        /// <summary>
        /// keep a code range within the 16-bit span that the map's entries can hold
        /// </summary>
        private static double LimitRangeEnd(double start, double end)
        {
            // For example, start 0x10 and end 0x20000 give 0x10 + 65535 = 0x1000F; narrower ranges
            // are returned unchanged.
            if (end - start > ushort.MaxValue)
                return start + ushort.MaxValue;
            return end;
        }
        /// <summary>
        /// create hexadecimal dictionary
        /// </summary>
        /// <returns> avalue of hexadecimal dictionary</returns>
        internal static List<string> SplitHexTokens(string detectString)
        {
            int leftoccurence = 0;
            int rightoccurence = 0;
            string newDetectString = null;
            List<string> collection = new List<string>();
            string temporaryDetectString = detectString;
            while (true)
            {
                // Each pass takes the text between the first '<' and the first '>' of what
                // remains, then keeps only what follows that '>', so "<0003> <0041>" yields "0003"
                // and "0041". A line without both brackets ends the scan, so plain lines give an
                // empty list.
                leftoccurence = temporaryDetectString.IndexOf('<');
                rightoccurence = temporaryDetectString.IndexOf('>');
                if (leftoccurence >=0 && rightoccurence>=0)
                    newDetectString = temporaryDetectString.Substring(leftoccurence + 1, rightoccurence - 1 - leftoccurence);
                else
                    return collection;
                collection.Add(newDetectString);
                temporaryDetectString = temporaryDetectString.Substring(rightoccurence + 1, temporaryDetectString.Length - 1 - rightoccurence);
            }
        }


        public PDFFontViewer GetDescendantFont(int fontID)
        {
            // Uses only the array's own bounds check, so an index outside the descendants throws
            // IndexOutOfRangeException.
            return this.DescendantFonts[fontID];
        }

        protected internal override PDFGlyph GetGlyph(Char src, string name)
        {
            // Glyph lookup always goes to the first descendant font, and the other descendants are
            // not consulted.
            return GetDescendantFont(0).GetGlyph(src, name);
        }

        protected internal override PDFGlyph GetGlyph(Char src, string name,TypeEncodingCmap type)
        {
            // This overload produces no glyph for a composite font and always returns null.
            return null;
        }

        /// <summary>
        /// Space width and the TrueType render font both come from the first descendant, the same
        /// as glyph lookup.
        /// </summary>
        public override float GetSpaceWidth()
        {
            return GetDescendantFont(0).GetSpaceWidth();
        }

        internal override TrueTypeRenderFont GetRenderTTFont()
        {
            return GetDescendantFont(0).GetRenderTTFont();
        }

        public override void Dispose()
        {
            // Runs the base cleanup first, then empties the ToUnicode map and disposes every
            // descendant viewer. The null checks on the map and the array let a font built without
            // a ToUnicode map still dispose.
            base.Dispose();
            if (ToUnicodeMap != null)
            {
                ToUnicodeMap.Clear();
            }
            if (DescendantFonts != null)
            {
                if (DescendantFonts.Length > 0)
                {
                    for (int i = 0; i < DescendantFonts.Length; i++)
                    {
                        DescendantFonts[i].Dispose();
                    }
                }
            }
        }
    }
}
