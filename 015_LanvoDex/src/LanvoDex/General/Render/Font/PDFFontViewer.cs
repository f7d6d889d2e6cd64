/*
 * Turns PDF font dictionaries into font objects and maps text to glyphs through them. CreateFont
 * reads a dictionary's subtype, base name, encoding and descriptor entries and picks a concrete
 * subclass, or returns null when no usable font results. Glyph lookups go through the abstract
 * GetGlyph overloads and a per-instance cache keyed by character, which Dispose empties after
 * disposing each cached glyph. Static helpers resolve dictionary entries through references,
 * normalize bounding boxes, copy dictionaries and classify PDF lexical characters.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Windows;

namespace LanvoDex.General.Render.Font
{
    public abstract partial class PDFFontViewer
        : IDisposable
    {
        #region  fields

        string m_fontName;
        public const int NUL_CHAR = 0;
        public const int FF_CHAR = 12;
        /// <summary>
        /// Backing field for Has_Instructions; for Type0 fonts it can be filled lazily from the
        /// first descendant font.
        /// </summary>
        private bool m_hasInstructions;
        string m_subtype;
        //the name of the font
        string m_baseFont;
        PDFFontEncoding m_encoding;
        PDFFontDescriptor m_descriptor;
        bool[] displayNoCachedChars;
        /// <summary>
        /// Glyph cache keyed by source character, shared by both GetCachedGlyph overloads; it is
        /// null until the first lookup and again after Dispose, and Dispose disposes its glyphs, so
        /// cached glyphs belong to this font.
        /// </summary>
        IDictionary<char, PDFGlyph> _primeCharGlyph;

        /// <summary>
        /// Subclasses build the glyph for a character and an optional glyph name; the first
        /// GetCachedGlyph overload caches the result.
        /// </summary>
        protected internal abstract PDFGlyph GetGlyph(char src, string name);

        /// <summary>
        /// Variant that also takes a cmap type; used by the second GetCachedGlyph overload.
        /// </summary>
        protected internal abstract PDFGlyph GetGlyph(char src, string name, TypeEncodingCmap type);

        internal abstract TrueTypeRenderFont GetRenderTTFont();

        #endregion

        #region static methods

        //Type1 is a PostScript font format; TrueType is a font format developed by both Apple and Microsoft.
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
        internal static PDFFontViewer CreateFont(PdfObject dict, PdfFontOptions options)
        {
            // The method is Synchronized, so as a static method it locks on the type and only one
            // font is built at a time. A value that is already a font is returned unchanged.
            PDFFontViewer font = dict as PDFFontViewer;
            if (font != null)
            {
                return font;
            }

            // A referenced dictionary is loaded and OnChanged is called on it before any of its
            // entries are read.
            if (dict is PdfReference)
            {
                PdfDictionary resolved = (dict as PdfReference).GetOrCreateObject() as PdfDictionary;
                if (resolved != null)
                {
                    resolved.OnChanged();
                }
            }

            string baseFont = null;
            PDFFontEncoding enc = null;
            PDFFontDescriptor descriptor = null;
            // The Subtype entry is read first, and a second key is tried only when Subtype is
            // absent.
            string subtype = ResolveFontName(dict, "Subtype");
            if (subtype == null)
            {
                subtype = ResolveFontName(dict, "UNREADABLE_SUBTYPE_KEY");
            }

            PdfObject nameObject = ResolveFontObject(dict, "BaseFont");
            PdfObject encodingObject = ResolveFontObject(dict, "Encoding");
            PdfObject descriptorObject = ResolveFontObject(dict, "FontDescriptor");

            // The base name comes from a direct name, a reference to a name, or, when BaseFont is
            // absent, a fallback key; a BaseFont of any other type leaves baseFont null.
            if (nameObject == null)
            {
                nameObject = ResolveFontObject(dict, "UNREADABLE_NAME_KEY");
                if (nameObject != null)
                {
                    baseFont = (nameObject as PdfNameObject).Encoded;
                }
            }
            else if (nameObject is PdfNameObject)
            {
                baseFont = (nameObject as PdfNameObject).Encoded;
            }
            else if (nameObject is PdfReference)
            {
                baseFont = ((nameObject as PdfReference).GetOrCreateObject() as PdfNameObject).Encoded;
            }

            if (encodingObject != null)
            {
                // An encoding is built only when an Encoding entry exists; with enc null,
                // GetGlyphs takes its single-byte path.
                enc = new PDFFontEncoding(subtype, dict, encodingObject);
            }

            if (descriptorObject != null)
            {
                descriptor = new PDFFontDescriptor(descriptorObject);
            }
            else
            {
                // Without a FontDescriptor entry, the descriptor is built from the base font name
                // alone.
                descriptor = new PDFFontDescriptor(baseFont);
            }

            if (subtype.Equals("Type0"))
            {
                font = new Type0Font(baseFont, dict, descriptor);
                // A Type0 font without its own descriptor takes its first descendant's descriptor,
                // so the symbolic check below reads the descendant's flags.
                if (descriptorObject == null && (font as Type0Font).descendantFonts.Length > 0)
                {
                    font.Descriptor = (font as Type0Font).descendantFonts[0].Descriptor;
                }
            }
            else if (subtype.Equals("Type1"))
            {
                // Type1 fonts are chosen by their embedded program: FontFile gives Type1Font and
                // FontFile3 gives Type1CFont; with neither, font stays null.
                if (descriptor != null)
                {
                    if (descriptor.FontFile != null)
                    {
                        font = new Type1Font(baseFont, dict, descriptor);
                    }
                    else if (descriptor.FontFile3 != null)
                    {
                        font = new Type1CFont(baseFont, dict, descriptor);
                    }
                }
            }
            else if (subtype.Equals("TrueType"))
            {
                // A TrueType font is built only when FontFile2 is embedded; otherwise font stays
                // null.
                if (descriptor.FontFile2 != null)
                {
                    font = new TTFFont(baseFont, dict, descriptor);
                }
            }
            else if (subtype.Equals("Type3"))
            {
                font = new Type3Font(baseFont, dict, options, descriptor);
            }
            else if (subtype.Equals("UNREADABLE_CID_SUBTYPE_1"))
            {
                // Both CID subtype strings produce CIDFontType2; only the second marks the font as
                // embedded.
                font = new CIDFontType2(baseFont, dict, descriptor);
            }
            else if (subtype.Equals("UNREADABLE_CID_SUBTYPE_2"))
            {
                font = new CIDFontType2(baseFont, dict, descriptor);
                ((TTFFont)font).isEmbedded = true;
            }
            else
            {
                // Any other subtype ends creation with an exception whose message carries the
                // subtype.
                throw new Exception("Invalid Font Subtype " + subtype);
            }

            // Null here means a known subtype had no usable embedded program; Subtype and Encoding
            // are then not assigned.
            if (font == null)
            {
                return font;
            }

            font.Subtype = subtype;
            font.Encoding = enc;

            // A symbolic font whose encoding has Type 1 and no ToUnicode CMap is dropped, and the
            // caller gets null.
            if (font.Descriptor.IsSymbolic() && enc != null && enc.ToUnicodeCMapEncoding == null && enc.Type == 1)
            {
                font = null;
            }

            return font;
        }

        /// <summary>
        /// Accepts a dictionary or a reference to one and returns the entry's raw value without
        /// following it, so the result may itself be a reference; it returns null when the key is
        /// absent or the reference does not lead to a dictionary.
        /// </summary>
        internal static PdfObject ResolveFontObject(PdfObject obj, string key)
        {
            PdfDictionary dict = obj as PdfDictionary;
            if (dict == null)
            {
                dict = (obj as PdfReference).GetOrCreateObject() as PdfDictionary;
            }

            if (dict == null || !dict.ContainsName(key))
            {
                return null;
            }

            return dict.GetValue(key);
        }

        /// <summary>
        /// Same lookup as ResolveFontObject, but it follows one reference on the value and returns
        /// text only for a name (its Encoded form) or a string; any other value type gives null.
        /// </summary>
        internal static string ResolveFontName(PdfObject obj, string key)
        {
            PdfDictionary dict = obj as PdfDictionary;
            if (dict == null)
            {
                dict = (obj as PdfReference).GetOrCreateObject() as PdfDictionary;
            }

            if (!dict.ContainsName(key))
            {
                return null;
            }

            PdfObject value = dict.GetValue(key);
            if (value is PdfReference)
            {
                value = (value as PdfReference).GetOrCreateObject();
            }

            if (value is PdfNameObject)
            {
                return (value as PdfNameObject).Encoded;
            }

            if (value is PdfString)
            {
                return (value as PdfString).GetText();
            }

            return null;
        }

        /// <summary>
        /// Follows a reference, requires an array of exactly four numbers and orders each axis. For
        /// example, [100 200 10 20] gives x 10, y 20, width 90, height 180.
        /// </summary>
        internal static Rect GetBoundingBox(PdfObject box)
        {
            if (box == null)
            {
                throw new Exception("Bounding box is missing.");
            }

            if (box is PdfReference)
            {
                box = (box as PdfReference).GetOrCreateObject();
            }

            if (!(box is PdfArray))
            {
                throw new Exception("Bounding box is not an array.");
            }

            PdfArray array = box as PdfArray;

            if (array.ItemCount() != 4)
            {
                throw new Exception("Bounding box must hold four numbers.");
            }

            double x1 = (array.GetAt(0) as PdfNumber).FloatValue();
            double y1 = (array.GetAt(1) as PdfNumber).FloatValue();
            double x2 = (array.GetAt(2) as PdfNumber).FloatValue();
            double y2 = (array.GetAt(3) as PdfNumber).FloatValue();

            double x;
            double y;
            double xh;
            double yh;

            if (x1 < x2)
            {
                x = x1;
                xh = x2;
            }
            else
            {
                x = x2;
                xh = x1;
            }

            if (y1 < y2)
            {
                y = y1;
                yh = y2;
            }
            else
            {
                y = y2;
                yh = y1;
            }

            // The values pass through float before reaching Rect, so they keep only single
            // precision.
            return new Rect((float)x, (float)y, (float)Math.Abs(xh - x), (float)Math.Abs(yh - y));
        }

        //Copy Dictionary data
        internal static void FillResourceMap(IDictionary map, PdfDictionary dict)
        {
            // Every entry is copied and overwrites an existing key; each key is cast to a name
            // object for the lookup.
            foreach (object key in dict.GetKeys())
            {
                map[key] = dict.GetEntry(key as PdfNameObject);
            }
        }

        /// <summary>
        /// With ASCII decoding, bytes above 127 come out as '?'.
        /// </summary>
        internal static string BytesToAscii(byte[] data)
        {
            return System.Text.Encoding.ASCII.GetString(data, 0, data.Length);
        }

        /// <summary>
        /// Keeps the low 8 bits of each character. For example, 'A' (65) gives 65, and U+0141 (321)
        /// also gives 65.
        /// </summary>
        public static byte[] StringToBytes(string text)
        {
            byte[] result = new byte[text.Length];
            for (int i = 0; i < text.Length; i++)
            {
                result[i] = (byte)text[i];
            }
            return result;
        }

        #endregion

        #region accessors

        /// <summary>
        /// For a Type0 font whose flag is false, the getter copies the first descendant's flag and
        /// stores it, so once a true value has been read it stays true.
        /// </summary>
        internal bool Has_Instructions
        {
            get
            {
                if (!m_hasInstructions && this is Type0Font)
                {
                    m_hasInstructions = ((Type0Font)this).descendantFonts[0].m_hasInstructions;
                }
                return m_hasInstructions;
            }
            set
            {
                m_hasInstructions = value;
            }
        }

        public string Subtype
        {
            get
            {
                return m_subtype;
            }
            set
            {
                m_subtype = value;
            }
        }

        //the name of the font
        public string BaseFont
        {
            get
            {
                return m_baseFont;
            }
            set
            {
                m_baseFont = value;
            }
        }

        public PDFFontEncoding Encoding
        {
            get
            {
                return m_encoding;
            }
            set
            {
                m_encoding = value;
            }
        }

        public PDFFontDescriptor Descriptor
        {
            get
            {
                return m_descriptor;
            }
            set
            {
                m_descriptor = value;
            }
        }

        #endregion

        #region  object methods

        /// <summary>
        /// With an encoding, glyph mapping is left to it. Otherwise each character is cut to its
        /// low byte and looked up in the cache with no name, so U+0141 yields the glyph for 'A'.
        /// </summary>
        public IList<PDFGlyph> GetGlyphs(string text)
        {
            if (m_encoding != null)
            {
                return m_encoding.GetGlyphs(this, text);
            }
            char[] array = text.ToCharArray();
            List<PDFGlyph> list2 = new List<PDFGlyph>(array.Length);
            for (int i = 0; i < array.Length; ++i)
            {
                char src = (char)(array[i] & 255);
                list2.Add(GetCachedGlyph(src, null));
            }
            return list2;
        }

        /// <summary>
        /// Creates the cache on first use and returns a stored glyph on a hit; on a miss it asks
        /// the subclass and stores the result under the character.
        /// </summary>
        public PDFGlyph GetCachedGlyph(char src, string name)
        {
            PDFGlyph glyph = null;
            if (_primeCharGlyph == null)
            {
                _primeCharGlyph = new Dictionary<char, PDFGlyph>();
            }
            _primeCharGlyph.TryGetValue(src, out glyph);
            if (glyph != null)
            {
                return glyph;
            }
            glyph = GetGlyph(src, name);
            _primeCharGlyph.Add(src, glyph);
            return glyph;
        }

        /// <summary>
        /// Unlike the first overload, a Type1 font with a null or empty name gets a fresh empty
        /// glyph at the origin that is not cached, and TrueType results are never stored, so each
        /// such call asks the subclass again. A glyph cached by either overload is returned here
        /// for the same character.
        /// </summary>
        public PDFGlyph GetCachedGlyph(char src, string name, TypeEncodingCmap type)
        {
            PDFGlyph glyph = null;
            if (_primeCharGlyph == null)
            {
                _primeCharGlyph = new Dictionary<char, PDFGlyph>();
            }
            _primeCharGlyph.TryGetValue(src, out glyph);
            if (glyph != null)
            {
                return glyph;
            }
            if (Subtype == "Type1" && (name == null || name == string.Empty))
            {
                return new PDFGlyph(src, string.Empty, new System.Drawing.PointF(0f, 0f));
            }
            glyph = GetGlyph(src, name, type);
            if (Subtype != "TrueType")
            {
                _primeCharGlyph.Add(src, glyph);
            }
            return glyph;
        }

        public override string ToString()
        {
            return BaseFont;
        }

        /// <summary>
        /// Equality and hashing use only BaseFont, so two fonts with the same base name compare
        /// equal whatever their subtype.
        /// </summary>
        public override bool Equals(object o)
        {
            if (o is PDFFontViewer)
            {
                return ((PDFFontViewer)o).BaseFont.Equals(BaseFont);
            }
            return false;
        }

        public override int GetHashCode()
        {
            return BaseFont.GetHashCode();
        }

        /// <summary>
        /// The default space width is 1; subclasses may override it.
        /// </summary>
        public virtual float GetSpaceWidth()
        {
            return 1f;
        }

        #endregion

        #region static utility methods

        /// <summary>
        /// Copies every entry of A_1 into A_0 and overwrites keys that A_0 already holds.
        /// </summary>
        internal static void CopyDictionary<T0, T1>(IDictionary<T0, T1> A_0, IDictionary<T0, T1> A_1)
        {
            foreach (T0 current in A_1.Keys)
            {
                A_0[current] = A_1[current];
            }
        }

        #endregion

        #region static char methods

        public static bool IsDelimiter(int c)
        {
            // These are the ten delimiter characters of PDF syntax.
            return (c == '(' || c == ')' || c == '<' || c == '>' || c == '[' || c == ']' || c == '{' || c == '}' || c == '/' || c == '%');
        }

        //Regular character: any character except a delimiter or white-space character.
        public static bool IsRegularCharacter(int c)
        {
            return (!IsWhiteSpace(c) && !IsDelimiter(c));
        }

        public static bool IsWhiteSpace(int c)
        {
            // The six PDF white-space codes: NUL, tab, line feed, form feed, carriage return and
            // space; NUL_CHAR and FF_CHAR name two of them.
            switch (c)
            {
                case 0:
                case 9:
                case 10:
                case 12:
                case 13:
                case 32:
                    return true;
                default:
                    return false;
            }
        }

        #endregion

        #region IDisposable Support

        /// <summary>
        /// Disposes each cached glyph, then clears and drops the cache. It also releases the
        /// encoding, base name and descriptor, so ToString returns null afterwards, and a later
        /// glyph lookup starts a new cache.
        /// </summary>
        public virtual void Dispose()
        {
            if (_primeCharGlyph != null)
            {
                using (IEnumerator<PDFGlyph> enumerator = _primeCharGlyph.Values.GetEnumerator())
                {
                    while (enumerator.MoveNext())
                    {
                        enumerator.Current.Dispose();
                    }
                }
                _primeCharGlyph.Clear();
                _primeCharGlyph = null;
            }
            m_encoding = null;
            m_baseFont = null;
            m_descriptor = null;
        }

        #endregion

        /// <summary>
        /// Subclasses set the base name and descriptor here; Subtype and Encoding stay null until
        /// CreateFont assigns them.
        /// </summary>
        protected internal PDFFontViewer(string baseFont_0, PDFFontDescriptor descriptor_1)
        {
            BaseFont = baseFont_0;
            Descriptor = descriptor_1;
        }
    }
}
