/*
 * Builds a composite font from a font dictionary. The constructor creates a viewer for each entry
 * of the descendant font list and, when a second lookup finds an entry, parses the ToUnicode CMap
 * stream into a map from code strings to text. Glyph lookup, space width and the rendering brush
 * are forwarded to the first descendant font. The CMap parser finds sections between two marker
 * strings in the stream text and reads each line's angle-bracket tokens as single-code or range
 * mappings. Dispose clears the map and disposes every descendant font.
 */
namespace LanvoDex.General.Render.Font
{
    using System;
    using System.Collections.Generic;
    using System.Text;
    using LanvoDex.Actions;

    public class Type0Font : PDFFontViewer
    {
        #region Fields

        private long firstendcode;
        private bool[] encodeType;
        private float defaultWidth;

        /// <summary>
        /// Filled once by the constructor, one viewer per list entry; index 0 serves every
        /// forwarded call.
        /// </summary>
        internal PDFFontViewer[] descendantFonts;
        /// <summary>
        /// Keys are code strings, either taken as written from single-code lines or produced by
        /// StringFormat for ranges; values are the mapped text.
        /// </summary>
        internal IDictionary<string, string> toUnicode;
        #endregion

        #region Constructor

        internal Type0Font(string fontName, IStatusHolder dic, PDFFontDescriptor fontDescriptor)
            : base(fontName, fontDescriptor)
        {
            int key = 2;
            PdfArray array = null;
            // The list may be stored directly or behind a reference; both forms are handled below.
            IStatusHolder fontlist = PDFFontViewer.FetchObjet(dic, PdfNamedAction.DecodeString("", key));
            IStatusHolder encodelist = PDFFontViewer.FetchObjet(dic, PdfNamedAction.DecodeString("", key));
            // The map is parsed only when this lookup finds an entry, and it is read from the same
            // dictionary passed in.
            if (encodelist != null)
            {
                toUnicode = ToUnicodeMap(dic as PdfDictionary);
            }
            if (fontlist is PdfReference)
            {
                array = (fontlist as PdfReference).ResolvedObject as PdfArray;
            }
            else
            {
                array = fontlist as PdfArray;
            }
            // One slot per list entry; each is filled by PDFFontViewer.Create with no descriptor.
            descendantFonts = new PDFFontViewer[array.Count];
            for (int i = 0; i < array.Count; i++)
            {
                descendantFonts[i] = PDFFontViewer.Create(array[i], null);
            }
        }

        #endregion

        /// <summary>
        /// Formats a character code as a key of at least four characters
        /// </summary>
        /// <param name="value"></param>
        /// <returns></returns>
        private string StringFormat(double value)
        {
            // The numeric code is truncated to int before formatting; a result shorter than four
            // characters is padded on the left until it is exactly four, and a longer one is
            // returned unchanged.
            string str = String.Format(PdfNamedAction.DecodeString("{0:X}", 19), (int)value);
            int len = str.Length;
            while (len < 4)
            {
                str = PdfNamedAction.DecodeString("0", 19) + str;
                len++;
            }
            return str;
        }


        /// <summary>
        /// Get the mapping between code and unicode
        /// </summary>
        /// <param name="dic"></param>
        private Dictionary<string, string> ToUnicodeMap(PdfDictionary dic)
        {
            IStatusHolder obj;
            ContentStream TempStream = null;
            // An empty map is returned whenever there is no ToUnicode entry or it does not resolve
            // to a content stream.
            Dictionary<string, string> toUnicode = new Dictionary<string, string>();

            // If there is no ToUnicode, there is nothing to map
            if (!dic.HasName(PdfNamedAction.DecodeString("ToUnicode", 11)))
            {
                return toUnicode;
            }

            // Get ToUnicode
            obj = dic.ElementsWithDecode(PdfNamedAction.DecodeString("ToUnicode", 11));
            if (obj is PdfReference)
            {
                TempStream = (obj as PdfReference).ResolvedObject as ContentStream;
            }
            else
            {
                TempStream = obj as ContentStream;
            }
            if (TempStream == null)
            {
                return toUnicode;
            }
            TempStream.ResolveReferences();

            // Specification of this is the cmap
            string ToUnicodeStr = Encoding.UTF8.GetString(TempStream.DataBytes(), 0, TempStream.DataBytes().Length);

            bool hasRange = false;
            bool hasChar = false;
            int FirstBegin = ToUnicodeStr.IndexOf(PdfNamedAction.DecodeString("ToUnicodeMap", 11));
            int FirstEnd = ToUnicodeStr.IndexOf(PdfNamedAction.DecodeString("ToUnicodeEndcmap", 11));
            int SearchFrom = FirstBegin;
            int BeginCode = FirstBegin;
            int EndCode = FirstEnd;

            // The loop runs in two passes. The first walks every marked section as single-code
            // mappings. When no further section is found it resets to the first section, and the
            // second pass walks the sections again as ranges. It stops once no further section is
            // found.
            while (FirstBegin >= 0)
            {
                if (!hasRange)
                {
                    BeginCode = ToUnicodeStr.IndexOf(PdfNamedAction.DecodeString("ToUnicodeMap", 11), SearchFrom);
                    if (BeginCode >= 0)
                    {
                        EndCode = ToUnicodeStr.IndexOf(PdfNamedAction.DecodeString("ToUnicodeEndcmap", 11), BeginCode);
                        SearchFrom = EndCode;
                        // The section is handled as single codes; SearchFrom moves to its end so
                        // the next iteration finds the following section.
                        hasChar = true;
                    }
                    else
                    {
                        // No further section in the single-code pass; the positions are reset so
                        // the range pass starts again from the first section.
                        hasChar = false;
                        BeginCode = FirstBegin;
                        SearchFrom = FirstBegin;
                        EndCode = FirstEnd;
                    }
                }
                if (!hasChar)
                {
                    int NextBeginCode = ToUnicodeStr.IndexOf(PdfNamedAction.DecodeString("ToUnicodeMap", 11), SearchFrom);
                    if (NextBeginCode >= 0)
                    {
                        int NextEndcode = ToUnicodeStr.IndexOf(PdfNamedAction.DecodeString("ToUnicodeEndcmap", 11), SearchFrom + 5);
                        BeginCode = NextBeginCode;
                        EndCode = NextEndcode;
                        SearchFrom = EndCode;
                        hasRange = true;
                    }
                    else
                    {
                        hasRange = false;
                    }
                }
                // Only reached when the range pass finds no further section, which ends parsing.
                if (!hasChar && !hasRange)
                {
                    break;
                }

                // The section spans from the start marker up to, but not including, the end
                // marker. Splitting on both CR and LF gives empty entries for CRLF line ends; they
                // yield no tokens and are skipped.
                string codeString = ToUnicodeStr.Substring(BeginCode, EndCode - BeginCode);
                char[] LinesplArray1 = new char[] { '\n', '\r' };
                string[] retArray = codeString.Split(LinesplArray1);

                if (hasChar)
                {
                    // single codes
                    for (int ii = 0; ii < retArray.Length; ii++)
                    {
                        List<string> ToUseArr = SplitHexTokens(retArray[ii]);
                        // Lines with fewer than two tokens, such as headers and blank lines, carry
                        // no mapping.
                        if (ToUseArr.Count <= 1)
                        {
                            continue;
                        }
                        string unicode = FontNameUtility.HexToUnicode(ToUseArr[1]);
                        // The first mapping for a code wins, so later duplicates and entries added
                        // by the range pass never overwrite it.
                        if (!toUnicode.ContainsKey(ToUseArr[0]))
                        {
                            toUnicode.Add(ToUseArr[0], unicode);
                        }
                    }
                }
                else
                {
                    // code ranges
                    for (int ii = 0; ii < retArray.Length; ii++)
                    {
                        List<string> ToUseArr = SplitHexTokens(retArray[ii]);

                        // A three-token line is read as start code, end code and starting value.
                        // For example, <0010><0012><0041> gives codes 0x10, 0x11 and 0x12 the
                        // values 0x41, 0x42 and 0x43, each cast to a char.
                        if (ToUseArr.Count == 3)
                        {
                            double head = long.Parse(ToUseArr[0], System.Globalization.NumberStyles.HexNumber);
                            double end = long.Parse(ToUseArr[1], System.Globalization.NumberStyles.HexNumber);
                            double offset = Convert.ToInt64(ToUseArr[2], 16);
                            double Cur = 0;
                            for (; head <= end; head++)
                            {
                                double ret = offset + Cur;
                                int value1 = (int)ret;
                                string hexidx = value1.ToString(PdfNamedAction.DecodeString("X", 11));
                                long lhexdecvalue = long.Parse(hexidx, System.Globalization.NumberStyles.HexNumber);
                                char ucode = (char)lhexdecvalue;
                                if (!toUnicode.ContainsKey(StringFormat(head)))
                                {
                                    toUnicode.Add(StringFormat(head), ucode.ToString());
                                }
                                Cur++;
                            }
                        }
                        else if (ToUseArr.Count > 3)
                        {
                            // With more than three tokens, successive codes from start take the
                            // tokens from index 2 onward in order. A code that is already mapped
                            // is skipped without using up a token, and the loop ends when either
                            // the codes or the tokens run out.
                            double start = long.Parse(ToUseArr[0], System.Globalization.NumberStyles.HexNumber);
                            double end = long.Parse(ToUseArr[1], System.Globalization.NumberStyles.HexNumber);
                            int idex = 2;
                            for (double code = start; code <= end; code++)
                            {
                                if (toUnicode.ContainsKey(StringFormat(code)))
                                {
                                    continue;
                                }
                                string unicode = FontNameUtility.HexToUnicode(ToUseArr[idex]);
                                toUnicode.Add(StringFormat(code), unicode);
                                idex++;
                                if (idex > ToUseArr.Count - 1)
                                {
                                    break;
                                }
                            }
                        }
                        else if (ToUseArr.Count == 2)
                        {
                            // A two-token line gives the start and end codes, and their target
                            // values follow on the next lines. Each token found there goes to the
                            // next code in order. Lines are read while the current code is within
                            // the end code and lines remain, but a single line's tokens are all
                            // used, so the code can pass the end.
                            double scaddrstr = long.Parse(ToUseArr[0], System.Globalization.NumberStyles.HexNumber);
                            double scountrsr = long.Parse(ToUseArr[1], System.Globalization.NumberStyles.HexNumber);
                            int idex = ii;
                            idex++;
                            double Tempsca = scaddrstr;

                            // the codes of the range follow on the next lines
                            while (Tempsca <= scountrsr && idex < retArray.Length)
                            {
                                List<string> codes = SplitHexTokens(retArray[idex]);
                                foreach (string code in codes)
                                {
                                    char gcode = (char)long.Parse(code, System.Globalization.NumberStyles.HexNumber);
                                    string str1 = StringFormat(Tempsca);
                                    if (!toUnicode.ContainsKey(str1))
                                    {
                                        toUnicode.Add(str1, gcode.ToString());
                                    }
                                    Tempsca++;
                                }
                                idex++;
                            }
                            // Moves the outer loop past the lines just consumed, so they are not
                            // parsed again as mappings.
                            ii = idex - 1;
                        }
                    }
                }
            }
            return toUnicode;
        }

        /// <summary>
        /// Splits a line into the values written between angle brackets
        /// </summary>
        /// <param name="line"></param>
        /// <returns></returns>
        internal static List<string> SplitHexTokens(string line)
        {
            // Each step takes the text between the first '<' and the first '>' of what remains,
            // then drops everything up to that '>'. For example, "<0003> <0020>" gives "0003" and
            // "0020". A line with no complete bracket pair gives an empty list.
            List<string> tokens = new List<string>();
            string rest = line;
            int start = 0;
            int end = 0;
            while (start >= 0)
            {
                start = rest.IndexOf('<');
                end = rest.IndexOf('>');
                if (start < 0 || end < 0)
                {
                    break;
                }
                tokens.Add(rest.Substring(start + 1, end - 1 - start));
                rest = rest.Substring(end + 1, rest.Length - 1 - end);
            }
            return tokens;
        }

        public PDFFontViewer GetDescendantFont(int fontID)
        {
            // The index is not range-checked, so an id outside the descendant array throws
            // IndexOutOfRangeException.
            return descendantFonts[fontID];
        }

        protected internal override PDFGlyph GetGlyph(char src, string name)
        {
            return GetDescendantFont(0).GetGlyph(src, name);
        }

        protected internal override PDFGlyph GetGlyph(char src, string name, TypeEncodingCmap type)
        {
            return null;
        }

        public override float GetSpaceWidth()
        {
            return GetDescendantFont(0).GetSpaceWidth();
        }

        internal override Brush2 GetRenderTTFont()
        {
            return GetDescendantFont(0).GetRenderTTFont();
        }

        /// <summary>
        /// The base font is disposed first, then the map is cleared, then each descendant font is
        /// disposed. A null or empty descendant array ends the method early.
        /// </summary>
        public override void Dispose()
        {
            base.Dispose();
            if (toUnicode != null)
            {
                toUnicode.Clear();
            }
            if (descendantFonts == null || descendantFonts.Length <= 0)
            {
                return;
            }
            for (int index = 0; index < descendantFonts.Length; index++)
            {
                descendantFonts[index].Dispose();
            }
        }
    }
}
