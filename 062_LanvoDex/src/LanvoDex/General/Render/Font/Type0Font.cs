/*
 * Builds a composite font from a PDF font dictionary by creating one PDFFontViewer per entry of
 * the descendant array and parsing an embedded ToUnicode CMap into a map from hex source codes to
 * text. Glyph lookup, space width and the render font all go to the first descendant. The CMap
 * parser walks the decoded stream one block per pass, all bfchar blocks first and then all
 * cidrange blocks. It hands each block to ReadCharEntries or ReadRangeEntries, which use
 * SplitBracketedValues to pull out the angle-bracketed hex tokens, and the first entry for a key
 * is kept.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Drawing.Drawing2D;
using System.Drawing;
using LanvoDex.Actions;


namespace LanvoDex.General.Render.Font
{
    public class Type0Font : PDFFontViewer
    {
        private float xAdvance;
        private float[] startPoint;
        private string encoding;

        /// <summary>
        /// Filled in array order, so index 0 is the font every delegating member uses.
        /// </summary>
        internal PDFFontViewer[] descendantFonts;

        private string unicodeString;
        private float oneWidth;
        private string oneString;
        /// <summary>
        /// Null when the constructor finds no entry; otherwise the values are decoded strings of
        /// one or more UTF-16 units.
        /// </summary>
        internal System.Collections.Generic.IDictionary<string, string> ToUnicode;

        internal Type0Font(string ft, PdfObject dict, PDFFontDescriptor fd)
            : base(ft, fd)
        {
            PdfArray _descFonts = null;
            PdfObject _descendants = PDFFontViewer.GetDictionaryValue(dict, PdfNamedAction.DecryptString("", 6));
            PdfObject _toUnicode = PDFFontViewer.GetDictionaryValue(dict, PdfNamedAction.DecryptString("", 6));

            // GetItemFromToUnicode also returns an empty map when its own key or stream is
            // missing.
            if (_toUnicode != null)
            {
                ToUnicode = this.GetItemFromToUnicode(dict as PdfDictionary);
            }

            // The descendants may be an indirect reference or a direct array; anything else
            // becomes null here.
            if (_descendants is PdfReference)
            {
                _descFonts = (_descendants as PdfReference).GetObject() as PdfArray;
            }
            else
            {
                _descFonts = _descendants as PdfArray;
            }

            // Requires an array: a missing or differently typed entry leaves _descFonts null and
            // this line throws.
            descendantFonts = new PDFFontViewer[_descFonts.Count];

            for (int i = 0; i < _descFonts.Count; i++)
            {
                descendantFonts[i] = PDFFontViewer.CreateFont(_descFonts.ElementAt(i), null);
            }
        }

        /// <summary>
        /// Truncates to an int, writes uppercase hex of at least two digits, then left-pads to
        /// four, e.g. 65.0 gives "41" and then "0041".
        /// </summary>
        private string ConvertToString(double value)
        {
            string tstr = string.Format("{0:X2}", (System.Int32)(value));
            while (tstr.Length < 4)
            {
                tstr = "0" + tstr;
            }
            return tstr;
        }

        /// <summary>
        /// Analyze the ToUnicode stream
        /// </summary>
        /// <param name="dict"></param>
        /// <returns></returns>
        private Dictionary<string, string> GetItemFromToUnicode(PdfDictionary dict)
        {
            // Keys from bfchar lines keep the source code exactly as written, while range lines
            // build four-digit keys with ConvertToString, so "03" and "0003" are different keys.
            Dictionary<string, string> map = new Dictionary<string, string>();
            if (!dict.ContainsKey(PdfNamedAction.DecryptString("", 16)))
            {
                return map;
            }

            PdfObject toUnicodeObject = dict.GetItem(PdfNamedAction.DecryptString("", 16));
            ContentStream toUnicode;
            if (toUnicodeObject is PdfReference)
            {
                toUnicode = (toUnicodeObject as PdfReference).GetObject() as ContentStream;
            }
            else
            {
                toUnicode = toUnicodeObject as ContentStream;
            }
            if (toUnicode == null)
            {
                return map;
            }

            toUnicode.WriteObjectTree();
            string streamContent = System.Text.Encoding.UTF8.GetString(toUnicode.ToBytes(), 0, toUnicode.ToBytes().Length);

            // firstIndex (first bfchar block) and firstEndIndex (first endcidrange) are the reset
            // point used once the bfchar blocks run out.
            bool inRange = false, inChar = false;
            int firstIndex = streamContent.IndexOf("beginbfchar");
            int firstEndIndex = streamContent.IndexOf("endcidrange");
            int position = firstIndex;
            int startIndex = firstIndex;
            int endIndex = firstEndIndex;

            // With two bfchar blocks and one cidrange block, passes one and two read the bfchar
            // blocks. Pass three finds no further bfchar, resets position and reads the cidrange
            // block. Pass four skips the bfchar search because inRange is set, finds no further
            // cidrange and returns.
            while (true)
            {
                if (!inRange)
                {
                    startIndex = streamContent.IndexOf("beginbfchar", position);
                    if (startIndex >= 0)
                    {
                        endIndex = streamContent.IndexOf("endbfchar", startIndex);
                        position = endIndex;
                        inChar = true;
                    }
                    else
                    {
                        // Rewinding to the first bfchar block makes the cidrange search start
                        // there, not after the last bfchar block.
                        inChar = false;
                        startIndex = firstIndex;
                        position = firstIndex;
                        endIndex = firstEndIndex;
                    }
                }

                if (!inChar)
                {
                    int rangeStartIndex = streamContent.IndexOf("begincidrange", position);
                    if (rangeStartIndex >= 0)
                    {
                        // The end is searched from just past the old position, and position then
                        // jumps to it so the next pass looks beyond this block.
                        int rangeEndIndex = streamContent.IndexOf("endcidrange", position + 5);
                        startIndex = rangeStartIndex;
                        endIndex = rangeEndIndex;
                        position = endIndex;
                        inRange = true;
                    }
                    else
                    {
                        inRange = false;
                    }
                }

                if (!inChar && !inRange)
                {
                    return map;
                }

                // The slice starts at the begin keyword, so its first line holds no bracketed
                // token and is skipped by the readers.
                string arrayContent = streamContent.Substring(startIndex, endIndex - startIndex);
                if (inChar)
                {
                    ReadCharEntries(map, arrayContent);
                }
                else
                {
                    ReadRangeEntries(map, arrayContent);
                }
            }
        }

        /// <summary>
        /// Reads lines of the form &lt;src&gt; &lt;dst&gt;, adding one entry per line whose key is
        /// not yet present.
        /// </summary>
        private void ReadCharEntries(Dictionary<string, string> map, string arrayContent)
        {
            char[] splitChar = new char[] { '\n', '\r' };
            string[] streamArray = arrayContent.Split(splitChar);
            for (int numStreamArray = 0; numStreamArray < streamArray.Length; numStreamArray++)
            {
                List<string> listStr = SplitBracketedValues(streamArray[numStreamArray]);
                // Blank pieces from carriage-return/line-feed pairs and keyword lines carry fewer
                // than two tokens.
                if (listStr.Count <= 1)
                {
                    continue;
                }

                if (listStr[1].Length <= 4)
                {
                    if (!map.ContainsKey(listStr[0]))
                    {
                        char c = (char)long.Parse(listStr[1], System.Globalization.NumberStyles.HexNumber);
                        map.Add(listStr[0], c.ToString());
                    }
                }
                else
                {
                    string mapContent = listStr[1];
                    mapContent = mapContent.Replace(" ", "");
                    string bracketContent = "";
                    // Longer destinations are cut into four-digit groups, each one code unit, e.g.
                    // <00660069> gives "fi"; digits past the last full group are dropped.
                    int append = mapContent.Length / 4;
                    for (int i = 0; i < append; i++)
                    {
                        char c = (char)long.Parse(mapContent.Substring(0, 4), System.Globalization.NumberStyles.HexNumber);
                        mapContent = mapContent.Substring(4);
                        bracketContent += c.ToString();
                    }
                    if (!map.ContainsKey(listStr[0]))
                    {
                        map.Add(listStr[0], bracketContent.ToString());
                    }
                }
            }
        }

        /// <summary>
        /// Each line gives a low code, a high code and either one starting destination or a list of
        /// destinations.
        /// </summary>
        private void ReadRangeEntries(Dictionary<string, string> map, string arrayContent)
        {
            char[] splitCharArray = new char[] { '\n', '\r' };
            string[] rangeStrArray = arrayContent.Split(splitCharArray);
            for (int number = 0; number < rangeStrArray.Length; number++)
            {
                List<string> listStr = SplitBracketedValues(rangeStrArray[number]);
                if (listStr.Count == 3)
                {
                    double rangeFrom = long.Parse(listStr[0], System.Globalization.NumberStyles.HexNumber);
                    // With three tokens, each code from low to high, capped at 65535, maps to the
                    // destination plus its offset, e.g. <0010> <0012> <0041> gives "0010" A,
                    // "0011" B, "0012" C.
                    double rangeTo = Math.Min(long.Parse(listStr[1], System.Globalization.NumberStyles.HexNumber), ushort.MaxValue);
                    string rangeToStr = listStr[2];
                    double nDest = System.Convert.ToInt64(rangeToStr, 16);
                    double offset = 0;
                    for (double code = rangeFrom; code <= rangeTo; code++, offset++)
                    {
                        double tempRangeToI = nDest + offset;
                        int rangeToI = (int)tempRangeToI;
                        // Formatting as X4 and parsing back returns the same number; the ushort
                        // cast keeps its low 16 bits.
                        string rangeToHexS = rangeToI.ToString("X4");
                        double rangeToFinal = long.Parse(rangeToHexS, System.Globalization.NumberStyles.HexNumber);
                        char c = (char)((ushort)rangeToFinal);
                        if (!map.ContainsKey(this.ConvertToString(code)))
                        {
                            map.Add(this.ConvertToString(code), c.ToString());
                        }
                    }
                }
                else if (listStr.Count > 2)
                {
                    // Four or more tokens on one line form a destination list: tokens from index 2
                    // go to successive codes, a value is used only when its code is newly added,
                    // and the loop stops when the list runs out.
                    double lowRange = long.Parse(listStr[0], System.Globalization.NumberStyles.HexNumber);
                    double highRange = long.Parse(listStr[1], System.Globalization.NumberStyles.HexNumber);
                    int valueIndex = 2;
                    for (double code = lowRange; code <= highRange; code++)
                    {
                        if (map.ContainsKey(this.ConvertToString(code)))
                        {
                            continue;
                        }
                        char c = (char)long.Parse(listStr[valueIndex], System.Globalization.NumberStyles.HexNumber);
                        map.Add(this.ConvertToString(code), c.ToString());
                        valueIndex++;
                        if (valueIndex > listStr.Count - 1)
                        {
                            break;
                        }
                    }
                }
                else if (listStr.Count == 2)
                {
                    double code = long.Parse(listStr[0], System.Globalization.NumberStyles.HexNumber);
                    double highRange = long.Parse(listStr[1], System.Globalization.NumberStyles.HexNumber);
                    // Two tokens mean the destination list continues on following lines; each
                    // token goes to the next code, and a line is always read to its end even past
                    // the high code.
                    int lineIndex = number + 1;
                    while (code <= highRange && lineIndex < rangeStrArray.Length)
                    {
                        foreach (string value in SplitBracketedValues(rangeStrArray[lineIndex]))
                        {
                            char c = (char)long.Parse(value, System.Globalization.NumberStyles.HexNumber);
                            if (!map.ContainsKey(this.ConvertToString(code)))
                            {
                                map.Add(this.ConvertToString(code), c.ToString());
                            }
                            code++;
                        }
                        lineIndex++;
                    }
                    // Sets the outer index to the last line consumed, so the loop's increment
                    // resumes at the first unread line.
                    number = lineIndex - 1;
                }
            }
        }

        /// <summary>
        /// Returns the text between each '&lt;' and the following '&gt;', left to right, e.g.
        /// "&lt;0041&gt; &lt;0042&gt;" gives "0041" and "0042"; text outside the pairs is ignored.
        /// </summary>
        internal static List<string> SplitBracketedValues(string content)
        {
            List<string> list = new List<string>();
            string str = content;
            int startIndex = 0;
            int endIndex = 0;
            string tempStr = null;
            while (startIndex >= 0)
            {
                startIndex = str.IndexOf('<');
                endIndex = str.IndexOf('>');
                // Stops once the remaining text lacks either bracket, so a line with no tokens
                // yields an empty list.
                if (startIndex < 0 || endIndex < 0)
                {
                    break;
                }
                tempStr = str.Substring(startIndex + 1, endIndex - 1 - startIndex);
                list.Add(tempStr);
                str = str.Substring(endIndex + 1, str.Length - 1 - endIndex);
            }
            return list;
        }

        /// <summary>
        /// Indexes the array directly, so an id outside it throws IndexOutOfRangeException.
        /// </summary>
        public PDFFontViewer GetDescendantFont(int fontID)
        {
            return descendantFonts[fontID];
        }

        protected internal override PDFGlyph GetGlyph(char src, string name)
        {
            return GetDescendantFont(0).GetGlyph(src, name);
        }

        /// <summary>
        /// Returns null for every input; only the two-argument form reaches a descendant.
        /// </summary>
        protected internal override PDFGlyph GetGlyph(char src, string name,TypeEncodingCmap type)
        {
            return null;
        }

        public override float GetSpaceWidth()
        {
            return GetDescendantFont(0).GetSpaceWidth();

        }

        internal override IFontFace GetRenderTTFont()
        {
            return GetDescendantFont(0).GetRenderTTFont();
        }


    }
}
