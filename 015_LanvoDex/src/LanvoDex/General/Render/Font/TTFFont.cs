/*
 * Wraps an embedded PDF font program so glyph outlines and render fonts can be produced from it.
 * The constructor picks the program from the font descriptor: a FontFile2 stream, or a FontFile3
 * stream loaded either as OpenType into the same TrueType reader or through Type1CFont, and reads
 * the ToUnicode CMap into the TrueType reader when one exists. The GetOutline overloads resolve a
 * name, char or index through whichever reader was built and return its path, often null when the
 * glyph is missing. GetRenderTTFont and CreateRenderFont pass the held stream's buffer to the
 * shared font loader, and Dispose releases both readers.
 */
namespace LanvoDex.General.Render.Font
{
    using System;
    using LanvoDex.General.Render.Font.TrueTypeFont;
    using LanvoDex.IO;
    using LanvoDex.General;
    using LanvoDex.Native;
    using LanvoDex.General.CID;
    using LanvoDex.Widget;
    using LanvoDex.Graphics;
    using LanvoDex.Sheet;
    using LanvoDex.Security;
    using LanvoDex.Forms;
    using LanvoDex.Exporting.XPS.Schema;
    using LanvoDex.Conversion.PDFToHTML;
    using LanvoDex.Actions;
    using LanvoDex.AnnotationsAppearance;
    using LanvoDex.Annotations;
    using LanvoDex.Bookmarks;
    using LanvoDex.Conversion;
    using LanvoDex.Conversion.PDFToPPT;
    using LanvoDex.Conversion.PDFToXAML;
    using LanvoDex.Cryptography;
    using LanvoDex.Exporting;
    using LanvoDex.Exporting.Text;
    using LanvoDex.Exporting.XPS;
    using LanvoDex.Exporting.XPS.Fonts;
    using LanvoDex.Fields;
    using LanvoDex.General.Paths;
    using LanvoDex.General.RSA;
    using LanvoDex.General.Structure;
    using LanvoDex.Graphics.Fonts;
    using LanvoDex.Graphics.Pens;
    using LanvoDex.Graphics.Shadings;
    using LanvoDex.Graphics.Styles;
    using LanvoDex.Graphics.Transparency;
    using LanvoDex.Graphics.XmpMetaInfo;
    using System.Collections.Generic;
    using System.Globalization;
    using LanvoDex.Collections;
    using LanvoDex.General.Render.Graphics;
    using System.Windows;

    public class TTFFont : OutlineFont
    {
        /// <summary>
        /// Built for a FontFile2 program or an OpenType FontFile3 program; while it is set, the
        /// outline methods use it and ignore type1Font.
        /// </summary>
        internal TrueTypeFont.TrueTypeFont trueTypeFont;
        /// <summary>
        /// Set only on the FontFile3 path when the program is not OpenType and the Type1CFont
        /// constructor succeeds.
        /// </summary>
        internal Type1CFont type1Font;
        private string _FontName;
        /// <summary>
        /// Holds FontFile2 after the first constructor branch or FontFile3 after the else branch,
        /// so the loaders read whichever stream was chosen.
        /// </summary>
        internal PdfObject fontFile;
        private int _Flags;
        /// <summary>
        /// Copied from the loaded TrueType or OpenType reader; left at zero when neither was built.
        /// </summary>
        private float _UnitsPerEm;
        /// <summary>
        /// Filled only when the Type1CFont constructor throws and the FontFile3 Subtype is
        /// TrueType.
        /// </summary>
        private TrueTypeRenderFont _CffFont;
        internal TrueTypeRenderFont CffFont
        {
            get
            {
                return _CffFont;
            }
        }

        /// <summary>
        /// Always asks for the compact font format, whichever descriptor entry fontFile came from.
        /// </summary>
        internal TrueTypeRenderFont CreateRenderFont()
        {
            return ServiceLocator2.GetInstance().FontLoader().LoadFont(SharedServices.CompactFontFormat(), new MemoryStreamSource(((fontFile as PdfReference).GetOrCreateObject() as PdfStream).Buffer().GetBuffer()));
        }

        /// <summary>
        /// Serialises the TrueType reader back to sfnt bytes, so trueTypeFont must have been built.
        /// </summary>
        internal byte[] GetFontProgramBytes()
        {
            return trueTypeFont.ToSfntBytes();
        }

        /// <summary>
        /// Cleared only when the descriptor has neither a usable FontFile2 nor a FontFile3.
        /// </summary>
        internal bool hasFontProgram = true;
        internal TTFFont(string name, PdfObject font, PDFFontDescriptor fontDescriptor)
            : base(name, font, fontDescriptor)
        {
            _FontName = fontDescriptor.FontName;

            fontFile = fontDescriptor.FontFile2;
            hasFontProgram = true;
            // A FontFile2 whose resolved object is a PrimitiveStateHolder is treated like a
            // missing entry, and the else branch overwrites fontFile with FontFile3.
            if (fontFile != null && !((fontFile as PdfReference).GetOrCreateObject() is PrimitiveStateHolder))
            {
                trueTypeFont = new TrueTypeFont.TrueTypeFont();
                trueTypeFont.FontName = BaseFont;
                PdfStream fontStream = (fontFile as PdfReference).GetOrCreateObject() as PdfStream;
                // A stream with no bytes gets RaiseChanging before its referenced objects are
                // written and its buffer is read.
                if (fontStream.Bytes().Length <= 0)
                {
                    fontStream.RaiseChanging();
                }
                fontStream.WriteReferencedObjects();
                trueTypeFont.LoadFromStream(fontStream.Buffer());
                trueTypeFont.PixelHeight = 1f;
                _UnitsPerEm = trueTypeFont.UnitsPerEm;
            }
            else
            {
                fontFile = fontDescriptor.FontFile3;
                if (fontFile == null)
                {
                    hasFontProgram = false;
                }
                else
                {
                    bool isOpenType = false;
                    PdfDictionary dict = (fontFile as PdfReference).GetOrCreateObject() as PdfDictionary;
                    // Subtype is examined only when the FontFile3 dictionary has a FontName key;
                    // otherwise the program goes straight to Type1CFont.
                    if (dict.ContainsKey("FontName"))
                    {
                        PdfNameObject pdfname = dict.Get("Subtype") as PdfNameObject;
                        if (pdfname.Encoded() == "OpenType")
                        {
                            trueTypeFont = new TrueTypeFont.TrueTypeFont();
                            trueTypeFont.isOpenType = true;
                            trueTypeFont.FontName = BaseFont;
                            // Resolves the same FontFile3 reference as dict, this time as a
                            // stream.
                            PdfStream openTypeStream = (fontDescriptor.FontFile3 as PdfReference).GetOrCreateObject() as PdfStream;
                            openTypeStream.WriteReferencedObjects();
                            trueTypeFont.LoadFromStream(openTypeStream.Buffer());
                            trueTypeFont.PixelHeight = 1f;
                            _UnitsPerEm = trueTypeFont.UnitsPerEm;
                            isOpenType = true;
                        }
                    }

                    if (!isOpenType)
                    {
                        // A throw from Type1CFont is swallowed; unless the Subtype is TrueType,
                        // both readers then stay null.
                        try
                        {
                            type1Font = new Type1CFont(name, font, fontDescriptor);
                        }
                        catch (System.Exception)
                        {
                            if (dict.ContainsKey("Subtype"))
                            {
                                PdfNameObject name2 = dict.Get("Subtype") as PdfNameObject;
                                if (name2.Encoded() == "TrueType")
                                {
                                    // trueTypeFont is still null here, so GetRenderTTFont loads
                                    // fontFile through its compact font format branch.
                                    _CffFont = GetRenderTTFont();
                                }
                            }
                        }
                    }
                }
            }

            // The map is read only when a TrueType or OpenType reader exists, so Type1CFont fonts
            // get none here.
            PdfObject toUnicodeEntry = MatrixHelper.GetEntry(font, "");
            if (trueTypeFont != null && toUnicodeEntry != null)
            {
                trueTypeFont.ToUnicode = ReadToUnicode(font as PdfDictionary);
            }
        }


        /// <summary>
        /// Formats the integer part of a code as uppercase hex, left-padded to four digits: 65
        /// gives "41", then "0041", while 0x12345 stays "12345".
        /// </summary>
        private string toUnicode(double thecode)
        {
            string result = ((int)thecode).ToString("X");
            int count = result.Length;
            while (count < 4)
            {
                result = "0" + result;
                count++;
            }
            return result;
        }
        /// <summary>
        /// Returns an empty map when the entry is missing or resolves to no stream; since every
        /// insert checks ContainsKey, the first mapping found for a key wins.
        /// </summary>
        private Dictionary<string, string> ReadToUnicode(PdfDictionary toUnicodeDic)
        {
            Dictionary<string, string> dictionary = new Dictionary<string, string>();
            if (!toUnicodeDic.ContainsKey(""))
                return dictionary;

            PdfObject entry = toUnicodeDic.Get("");
            PdfStream stream;
            if (entry is PdfReference)
                stream = (entry as PdfReference).GetOrCreateObject() as PdfStream;
            else
                stream = entry as PdfStream;
            if (stream == null)
                return dictionary;

            stream.WriteReferencedObjects();
            string text = System.Text.Encoding.UTF8.GetString(stream.Bytes(), 0, stream.Bytes().Length);
            bool inRange = false;
            bool inChar = false;
            // start and end both mark the first endcodespacerange; with none, the loop never runs
            // and the map stays empty.
            int start = text.IndexOf("endcodespacerange");
            int end = text.IndexOf("endcodespacerange");
            int position = start;
            int sectionStart = start;
            int sectionEnd = end;
            // Each pass takes one section: bfchar sections first, in text order, each moving
            // position past itself; once none remain, position returns to start and bfrange
            // sections are taken the same way until neither kind is found.
            while (start >= 0)
            {
                if (!inRange)
                {
                    sectionStart = text.IndexOf("beginbfchar", position);
                    if (sectionStart >= 0)
                    {
                        sectionEnd = text.IndexOf("endbfchar", sectionStart);
                        position = sectionEnd;
                        inChar = true;
                    }
                    else
                    {
                        inChar = false;
                        sectionStart = start;
                        position = start;
                        sectionEnd = end;
                    }
                }

                if (!inChar)
                {
                    int rangeStart = text.IndexOf("beginbfrange", position);
                    if (rangeStart >= 0)
                    {
                        int rangeEnd = text.IndexOf("endbfrange", position + 5);
                        sectionStart = rangeStart;
                        sectionEnd = rangeEnd;
                        position = sectionEnd;
                        inRange = true;
                    }
                    else
                    {
                        inRange = false;
                    }
                }

                if (!inChar && !inRange)
                    break;

                // The section runs from its begin keyword up to its end keyword and is split on CR
                // and LF alike, so CRLF text yields empty lines that give no tokens.
                string section = text.Substring(sectionStart, sectionEnd - sectionStart);
                string[] lines = section.Split(new char[] { '\n', '\r' });
                if (inChar)
                {
                    for (int lineIndex = 0; lineIndex < lines.Length; lineIndex++)
                    {
                        // The source token is the key exactly as written, not padded through
                        // toUnicode; lines with fewer than two tokens are skipped.
                        List<string> parts = Splitcid(lines[lineIndex]);
                        if (parts.Count > 1)
                        {
                            string value = HexStringDecoder.DecodeHexChunks(parts[1]);
                            if (!dictionary.ContainsKey(parts[0]))
                            {
                                dictionary.Add(parts[0], value);
                            }
                        }
                    }
                }
                else
                {
                    for (int lineIndex = 0; lineIndex < lines.Length; lineIndex++)
                    {
                        List<string> parts = Splitcid(lines[lineIndex]);
                        // Start, end and one destination: each code maps to destination plus
                        // offset, so <0003> <0005> <0041> maps 0003, 0004 and 0005 to A, B and C.
                        if (parts.Count == 3)
                        {
                            double code = long.Parse(parts[0], NumberStyles.HexNumber);
                            double last = GetRangeEnd(parts[0], code, long.Parse(parts[1], NumberStyles.HexNumber));
                            double first = Convert.ToInt64(parts[2], 16);
                            double offset = 0.0;
                            while (code <= last)
                            {
                                int unicode = (int)(first + offset);
                                // The hex round trip gives back the same number, so ch is unicode
                                // cast to char, and values above 0xFFFF keep only their low 16
                                // bits.
                                char ch = (char)long.Parse(unicode.ToString("X"), NumberStyles.HexNumber);
                                if (!dictionary.ContainsKey(toUnicode(code)))
                                {
                                    dictionary.Add(toUnicode(code), ch.ToString());
                                }
                                code++;
                                offset++;
                            }
                        }
                        else if (parts.Count > 2)
                        {
                            double code = long.Parse(parts[0], NumberStyles.HexNumber);
                            double last = long.Parse(parts[1], NumberStyles.HexNumber);
                            int valueIndex = 2;
                            while (code <= last)
                            {
                                if (!dictionary.ContainsKey(toUnicode(code)))
                                {
                                    string value = HexStringDecoder.DecodeHexChunks(parts[valueIndex]);
                                    dictionary.Add(toUnicode(code), value);
                                    valueIndex++;
                                    if (valueIndex > parts.Count - 1)
                                        break;
                                }
                                code++;
                            }
                        }
                        else if (parts.Count == 2)
                        {
                            double code = long.Parse(parts[0], NumberStyles.HexNumber);
                            double last = long.Parse(parts[1], NumberStyles.HexNumber);
                            int valueLine = lineIndex + 1;
                            while (code <= last && valueLine < lines.Length)
                            {
                                foreach (string item in Splitcid(lines[valueLine]))
                                {
                                    char ch = (char)long.Parse(item, NumberStyles.HexNumber);
                                    if (!dictionary.ContainsKey(toUnicode(code)))
                                    {
                                        dictionary.Add(toUnicode(code), ch.ToString());
                                    }
                                    code++;
                                }
                                valueLine++;
                            }
                            lineIndex = valueLine - 1;
                        }
                    }
                }
            }
            return dictionary;
        }


        /// <summary>
        /// Caps a bfrange end at 0xFFFF for starts of up to four hex digits, otherwise at the last
        /// code sharing all but the low byte: start "000120" gives 0x120 + (255 - 0x20) = 0x1FF;
        /// the smaller of cap and end wins.
        /// </summary>
        private static double GetRangeEnd(string startHex, double code, double last)
        {
            double limit = startHex.Length <= 4 ? 0xFFFF : code + (255 - ((long)code & 0xFF));
            return Math.Min(last, limit);
        }

        /// <summary>
        /// Returns the text inside each &lt;...&gt; pair in order, so "&lt;0041&gt; &lt;0042&gt;"
        /// gives "0041" and "0042"; text outside brackets, such as [ and ], is dropped.
        /// </summary>
        private List<string> Splitcid(string word)
        {
            List<string> list = new List<string>();
            string text = word;
            int num = 0;
            int num2 = 0;
            string text2 = null;
            while (num >= 0)
            {
                num = text.IndexOf('<');
                num2 = text.IndexOf('>');
                if (num >= 0 && num2 >= 0)
                {
                    text2 = text.Substring(num + 1, num2 - 1 - num);
                    list.Add(text2);
                    text = text.Substring(num2 + 1, text.Length - 1 - num2);
                }
            }
            return list;
        }

        /// <summary>
        /// The name becomes a code through the shared instance holder; a throwing glyph-id lookup
        /// or a missing glyph gives null.
        /// </summary>
        protected internal override WPFGraphicsPath GetOutline(string name, float width, TypeEncodingCmap type)
        {
            char c = (char)SharedInstanceHolder.GetInstance().GetCode(name);
            if (trueTypeFont != null)
            {
                int glyphId;
                try
                {
                    glyphId = trueTypeFont.GetGlyphId(c);
                }
                catch (Exception)
                {
                    return null;
                }
                OutlineGlyph glyph = trueTypeFont.GetGlyph(glyphId, width);
                if (glyph != null)
                    return glyph.Outline;
            }
            else
                return type1Font.GetOutline(c, width);
            return null;
        }
        /// <summary>
        /// Glyph id 0 counts as not found; without a TrueType reader the name goes to Type1CFont.
        /// </summary>
        protected internal override WPFGraphicsPath GetOutline(string name, float width)
        {
            if (trueTypeFont == null)
            {
                return type1Font.GetOutline(name, width);
            }
            int idx = trueTypeFont.GetGlyphId(name);
            if (idx == 0)
            {
                return null;
            }
            return trueTypeFont.GetGlyph(idx, width).Outline;
        }
        /// <summary>
        /// For Type1CFont the index becomes a name through FontSupport; a non-empty name is looked
        /// up by name, otherwise the index is passed on.
        /// </summary>
        protected internal WPFGraphicsPath GetOutline(int idx, float width)
        {
            string name = null;
            if (trueTypeFont != null)
            {
                if (idx == 0)
                {
                    return null;
                }
                return trueTypeFont.GetGlyph(idx, width).Outline;
            }

            name = FontSupport.GetName(idx);
            if (!name.Equals(""))
            {
                return type1Font.GetOutline(name, width);
            }
            return type1Font.GetGlyphOutline(idx, name, width);
        }

        /// <summary>
        /// Unlike the name overload, a throw from GetGlyphId is not caught, and id 0 is still asked
        /// for its glyph.
        /// </summary>
        protected internal override WPFGraphicsPath GetOutline(char src, float width)
        {
            int num = 0;
            if (trueTypeFont != null)
            {
                num = trueTypeFont.GetGlyphId(src);
                OutlineGlyph glyph = trueTypeFont.GetGlyph(num, width);
                if (glyph == null)
                    return null;
                return glyph.Outline;
            }
            return type1Font.GetOutline(src, width);
        }

        /// <summary>
        /// Gives 0 when there is no TrueType reader.
        /// </summary>
        internal int GetGlyphIndex(char character)
        {
            int result = 0;
            if (trueTypeFont != null)
            {
                result = trueTypeFont.GetGlyphIdFromCode(character);
            }
            return result;
        }
        /// <summary>
        /// TrueType format when a TrueType or OpenType reader exists, compact font format when only
        /// a FontFile3 stream is held, null when there is no program.
        /// </summary>
        internal override TrueTypeRenderFont GetRenderTTFont()
        {
            if (trueTypeFont != null)
            {
                return ServiceLocator2.GetInstance().FontLoader().LoadFont(SharedServices.TrueTypeFormat(), new MemoryStreamSource(((fontFile as PdfReference).GetOrCreateObject() as PdfStream).Buffer().GetBuffer()));
            }
            if (fontFile != null)
            {
                return ServiceLocator2.GetInstance().FontLoader().LoadFont(SharedServices.CompactFontFormat(), new MemoryStreamSource(((fontFile as PdfReference).GetOrCreateObject() as PdfStream).Buffer().GetBuffer()));
            }
            return null;
        }

        /// <summary>
        /// Each reader is disposed and nulled, so a second call skips it; fontFile and _CffFont are
        /// dropped, not disposed.
        /// </summary>
        public override void Dispose()
        {
            base.Dispose();
            if (trueTypeFont != null)
            {
                trueTypeFont.Dispose();
                trueTypeFont = null;
            }
            if (type1Font != null)
            {
                type1Font.Dispose();
                type1Font = null;
            }
            fontFile = null;
            _CffFont = null;
        }
    }
}
