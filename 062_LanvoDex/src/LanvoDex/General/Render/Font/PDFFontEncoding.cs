/*
 * Maps the character codes in PDF text to glyphs and decoded strings for one font. The constructor
 * reads the encoding object and picks simple mode, which uses a base encoding table plus a
 * Differences map, or composite mode, which uses a CMap. GetGlyphs and GetDecodeString then walk
 * the text. In simple mode each char is one byte code; in composite mode two chars are joined into
 * one 16-bit code unless the CMap code length is 1. A static dictionary, shared by every instance
 * and guarded by a static lock, caches CMaps loaded from a zip collection.
 */
namespace LanvoDex.General.Render.Font
{
    using System;
    using System.Collections.Generic;
    using System.Drawing;
    using System.Drawing.Drawing2D;
    using System.IO;
    using LanvoDex.Actions;

    public partial class PDFFontEncoding
    {
        /// <summary>
        /// Value of fontType for fonts that decode through the base encoding and Differences; also
        /// the field's default when no branch of the constructor sets it.
        /// </summary>
        private const int SimpleFontType = 0;
        /// <summary>
        /// Value of fontType for fonts that decode through the cmap field, in one-byte or two-byte
        /// codes.
        /// </summary>
        private const int CompositeFontType = 1;
        /// <summary>
        /// Lock taken by GetCachedFontProgram around every read and write of cmapCache inside that
        /// method.
        /// </summary>
        private static object cacheLock = new object();
        /// <summary>
        /// CMaps keyed by name and shared across all instances. GetCachedFontProgram adds an entry
        /// only after a successful load, so a failed name is looked up again on the next call.
        /// </summary>
        private static Dictionary<string, CMap> cmapCache = new Dictionary<string, CMap>();
        internal PDFFontViewer Viewer;
        /// <summary>
        /// Indexed by a code that GetSimpleGlyph has masked to 0–255. Null when no base encoding
        /// name was given, which makes GetSimpleGlyph skip the table.
        /// </summary>
        private int[] baseEncoding;
        private int fontType;
        internal int[] BaseEncoding
        {
            get
            {
                return baseEncoding;
            }
        }
        private float width;
        /// <summary>
        /// Maps a one-byte code to a glyph name. The simple-font paths set it; it stays null on the
        /// composite-by-name path.
        /// </summary>
        private IDictionary<char, string> differences;
        private string[] glyphNames;
        private string[] unicodeNames;
        /// <summary>
        /// Set only by LoadCidEncoding. GetCompositeGlyph reads it when the descendant font has
        /// neither FontFile2 nor FontFile3.
        /// </summary>
        private ToUnicodeCMap toUnicodeMap;
        internal EncodingMap BaseFontEncoding;
        private CMap cmap;
        private byte firstCodeByte;
        private byte secondCodeByte;
        internal ToUnicodeCMap ToUnicodeCMapEncoding
        {
            get
            {
                return toUnicodeMap;
            }
        }
        internal int Type
        {
            get
            {
                return fontType;
            }
        }
        internal IDictionary<char, string> Difference
        {
            get
            {
                return differences;
            }
        }
        /// <summary>
        /// Returns the CMap for a name, either from the cache or by loading the archive entry under
        /// a fixed prefix plus the name. The result also becomes the instance field cmap. If the
        /// archive or the entry is missing, nothing is stored and the method returns whatever the
        /// field held before.
        /// </summary>
        internal CMap GetCachedFontProgram(string cmapName)
        {
            ZipArchive archive;
            CMap result;
            bool lockTaken = false;
            try
            {
                // The ref lockTaken overload lets the finally block release the lock only if it
                // was really acquired.
                System.Threading.Monitor.Enter(cacheLock, ref lockTaken);
                if (cmapCache.ContainsKey(cmapName))
                {
                    cmap = cmapCache[cmapName];
                }
                else
                {
                    CMap loader = new CMap();
                    archive = loader.LoadCollection();
                    if (archive != null)
                    {
                        if (archive.EntryMap().ContainsKey(PdfNamedAction.DecryptString("", 7) + cmapName))
                        {
                            ZipEntry entry = archive.EntryMap()[PdfNamedAction.DecryptString("", 7) + cmapName];
                            if (entry != null)
                            {
                                cmap = new CMap(entry.DataStream);
                                // The entry and archive are disposed once the CMap has been built
                                // from the entry's stream. Only then is the CMap cached under its
                                // name.
                                entry.Dispose();
                                archive.Dispose();
                                cmapCache.Add(cmapName, cmap);
                            }
                        }
                    }
                }
                result = cmap;
            }
            finally
            {
                if (lockTaken)
                {
                    System.Threading.Monitor.Exit(cacheLock);
                }
            }
            return result;
        }
        /// <summary>
        /// Chooses the mode from the encoding object's kind and the subtype. A PdfName gives either
        /// a named CMap or a named base encoding. Any other object gives either a Differences
        /// dictionary or a CMap parsed from an embedded stream.
        /// </summary>
        internal PDFFontEncoding(string subtype, PdfObject fontDictionary, PdfObject encoding)
        {
            string cmapName;
            string encodingName;
            ContentStream cmapStream;
            string filter;
            MemoryStream tomem;
            if (encoding is PdfName)
            {
                // When the subtype equals this fixed name, the encoding name is taken as a CMap
                // name.
                if (subtype.Equals(PdfNamedAction.DecryptString("", 16)))
                {
                    fontType = 1;
                    cmapName = (encoding as PdfName).GetValue();
                    // The cache is checked here first. On a miss, GetCachedFontProgram checks
                    // again under the lock and loads the CMap.
                    if (cmapCache.ContainsKey(cmapName))
                    {
                        cmap = cmapCache[cmapName];
                    }
                    else
                    {
                        cmap = GetCachedFontProgram(cmapName);
                    }
                    // If loading fails, an empty CMap is used so that later reads of
                    // cmap.CodeLength have an object.
                    if (cmap == null)
                    {
                        cmap = new CMap();
                    }
                    LoadCidEncoding(fontDictionary, cmapName);
                }
                else
                {
                    // Simple font with a named encoding: Differences starts empty. GetBaseEncoding
                    // throws ArgumentException for any name it does not know.
                    fontType = 0;
                    differences = new Dictionary<char, string>();
                    baseEncoding = GetBaseEncoding((encoding as PdfName).GetValue());
                }
            }
            else
            {
                if (subtype.Equals(PdfNamedAction.DecryptString("", 16)))
                {
                    // fontType is not assigned on this path, so it stays at the simple default of
                    // 0.
                    LoadDifferences(encoding);
                }
                else
                {
                    // The encoding object's own name entry chooses between the Differences branch
                    // and the embedded-CMap branch below.
                    encodingName = (PDFFontViewer.GetEntry(encoding, PdfNamedAction.DecryptString("", 16)) as PdfName).GetValue();
                    if (encodingName.Equals(PdfNamedAction.DecryptString("", 16)))
                    {
                        fontType = 0;
                        LoadDifferences(encoding);
                    }
                    else if (encodingName.Equals(PdfNamedAction.DecryptString("", 16)))
                    {
                        fontType = 1;
                        cmapStream = null;
                        // The CMap stream can be the encoding object itself or the target of a
                        // reference; any other object leaves cmap unset.
                        if (encoding is ContentStream)
                        {
                            cmapStream = encoding as ContentStream;
                        }
                        else if (encoding is PdfReference)
                        {
                            if ((encoding as PdfReference).Resolve() is ContentStream)
                            {
                                cmapStream = (encoding as PdfReference).Resolve() as ContentStream;
                            }
                        }
                        if (cmapStream != null)
                        {
                            filter = PDFFontViewer.GetEntryString(cmapStream, PdfNamedAction.DecryptString("", 16));
                            // The stream is serialised first, then its buffer is read. An
                            // unreadable buffer is replaced by a new MemoryStream filled from
                            // ToBytes.
                            cmapStream.WriteObjectTree();
                            tomem = cmapStream.GetBuffer();
                            if (!tomem.CanRead)
                            {
                                tomem = new MemoryStream();
                                tomem.Write(cmapStream.ToBytes(), 0, cmapStream.ToBytes().Length);
                            }
                            // A matching filter selects the two-argument CMap constructor; any
                            // other filter uses the plain stream constructor.
                            if (filter == PdfNamedAction.DecryptString("", 16))
                            {
                                cmap = new CMap(tomem, 1);
                            }
                            else
                            {
                                cmap = new CMap(tomem);
                            }
                        }
                    }
                    else
                    {
                        // Any other encoding name is rejected, and the message has the current
                        // fontType appended.
                        throw new ArgumentException(PdfNamedAction.DecryptString("", 16) + fontType);
                    }
                }
            }
        }
        /// <summary>
        /// Builds toUnicodeMap for a composite font from the first descendant font. It reads the
        /// DescendantFonts array, either direct or through a reference. It then forms a collection
        /// name from two system-info entries and loads a resource for that collection from the zip
        /// archive. Each early return leaves toUnicodeMap null.
        /// </summary>
        private void LoadCidEncoding(PdfObject fontDictionary, string cmapName)
        {
            PdfArray descendantFonts;
            PdfObject systemInfo;
            string collection;
            string resourceName;
            CMap loader;
            ZipArchive archive;
            ZipEntry entry;
            CMap toUnicodeSource;
            PdfObject obj = PDFFontViewer.GetEntry(fontDictionary, PdfNamedAction.DecryptString("", 3));
            if (obj is PdfReference)
            {
                descendantFonts = (obj as PdfReference).Resolve() as PdfArray;
            }
            else
            {
                descendantFonts = obj as PdfArray;
            }
            // A missing or empty array ends the method here.
            if (descendantFonts == null || descendantFonts.Count <= 0)
            {
                return;
            }
            systemInfo = PDFFontViewer.GetEntry(descendantFonts.GetItem(0), PdfNamedAction.DecryptString("", 3));
            // If this entry is present on the first descendant font, the method returns without
            // building a map.
            if (PDFFontViewer.GetEntry(descendantFonts.GetItem(0), PdfNamedAction.DecryptString("", 3)) != null)
            {
                return;
            }
            // A format string combines two system-info strings, and two fixed substrings are then
            // removed from the result.
            collection = string.Format(PdfNamedAction.DecryptString("", 3), PDFFontViewer.GetEntryString(systemInfo, PdfNamedAction.DecryptString("", 3)), PDFFontViewer.GetEntryString(systemInfo, PdfNamedAction.DecryptString("", 3)));
            collection = collection.Replace(PdfNamedAction.DecryptString("", 3), "");
            collection = collection.Replace(PdfNamedAction.DecryptString("", 3), "");
            // The method goes on if the registry knows either the CMap name as a named action or
            // the collection as a fallback.
            if (!NamedActionRegistry.Instance.HasNamedAction(cmapName))
            {
                if (!NamedActionRegistry.Instance.HasFallbackAction(collection))
                {
                    return;
                }
            }
            resourceName = collection + PdfNamedAction.DecryptString("", 3);
            if (collection != PdfNamedAction.DecryptString("", 3))
            {
                if (collection != PdfNamedAction.DecryptString("", 3))
                {
                    loader = new CMap();
                    archive = loader.LoadCollection();
                    if (archive == null)
                    {
                        // A missing archive, or a missing entry below, gives an empty CMap.
                        // toUnicodeMap is then still built, but it is backed by no data.
                        toUnicodeSource = new CMap();
                    }
                    else
                    {
                        entry = archive.EntryMap()[PdfNamedAction.DecryptString("", 3) + resourceName];
                        if (entry == null)
                        {
                            toUnicodeSource = new CMap();
                        }
                        else
                        {
                            toUnicodeSource = new CMap(entry.DataStream);
                            entry.Dispose();
                            archive.Dispose();
                        }
                    }
                    toUnicodeMap = new ToUnicodeCMap(toUnicodeSource);
                }
            }
        }
        /// <summary>
        /// For each char, looks up a glyph name in a CharacterCodeTable and then that name's code
        /// points. The char is kept if there are no code points or the first is 0. Otherwise the
        /// first code point is used unless it is 160. In that case a 32 in the list is used, and
        /// nothing is appended if there is none. Example: code points [160, 32] give a space.
        /// </summary>
        private string DecodeWinAnsi(string text)
        {
            string newStr = string.Empty;
            CharacterCodeTable cmapFile;
            string toHex;
            int[] byteToHexCode;
            for (int bytenum = 0; bytenum < text.Length; bytenum++)
            {
                cmapFile = new CharacterCodeTable();
                toHex = cmapFile.GetName(text[bytenum]);
                byteToHexCode = GlyphNameTable.GetCodePointsByName(toHex);
                if (byteToHexCode == null || byteToHexCode.Length <= 0 || byteToHexCode[0] == 0)
                {
                    newStr += text[bytenum];
                }
                else if (byteToHexCode[0] != 160)
                {
                    newStr += (char)byteToHexCode[0];
                }
                else
                {
                    foreach (int diquote in byteToHexCode)
                    {
                        if (diquote == 32)
                        {
                            newStr += (char)diquote;
                            break;
                        }
                    }
                }
            }
            return newStr;
        }

        /// <summary>
        /// Formats the code with a fixed format string. When unpadded is false, the loop prepends a
        /// fixed string 4 minus the initial length times. A result of length 4 or more is therefore
        /// returned unchanged.
        /// </summary>
        private string ToHexKey(char code, bool unpadded)
        {
            string sR;
            sR = string.Format(PdfNamedAction.DecryptString("", 1), (int)code);
            if (unpadded)
            {
                return sR;
            }
            for (int ct = sR.Length; ct < 4; ct++)
            {
                sR = PdfNamedAction.DecryptString("", 1) + sR;
            }
            return sR;
        }
        /// <summary>
        /// Looks up the key built by ToHexKey in the ToUnicode dictionary, trying the exact key
        /// first and then its upper-case form. A value of exactly one char is returned. A null or
        /// empty dictionary, a missing key, or a longer value such as a two-char ligature returns
        /// the input code unchanged.
        /// </summary>
        private char MapThroughToUnicode(IDictionary<string, string> toUnicode, char code, bool unpadded)
        {
            string returnStr;
            String keyStr = ToHexKey(code, unpadded);
            if (toUnicode == null || toUnicode.Count == 0)
            {
                return code;
            }
            if (!toUnicode.ContainsKey(keyStr) && !toUnicode.ContainsKey(keyStr.ToUpper()))
            {
                return code;
            }
            if (!toUnicode.ContainsKey(keyStr))
            {
                returnStr = toUnicode[keyStr.ToUpper()];
            }
            else
            {
                returnStr = toUnicode[keyStr];
            }

            if (returnStr.Length == 1)
            {
                return returnStr[0];
            }
            else
            {
                return code;
            }
        }

        /// <summary>
        /// Builds one glyph per decoded code, so in two-byte composite mode the list can be shorter
        /// than the text. For a Type0Font, its ToUnicode dictionary supplies replacement chars for
        /// glyphs.
        /// </summary>
        public IList<PDFGlyph> GetGlyphs(PDFFontViewer font, string text)
        {
            IList<PDFGlyph> glyphList = new List<PDFGlyph>(text.Length);
            IDictionary<string, string> diff = null;
            bool realSpace = false;
            char rawchar;
            char rawoutchar;
            if ((font is Type0Font))
            {
                (font as Type0Font).GetDescendantFont(0);
                diff = (font as Type0Font).ToUnicode;
                if (diff != null)
                {
                    // realSpace is set when the ToUnicode dictionary contains this fixed key. It
                    // enables the special space handling below.
                    if (diff.ContainsKey(PdfNamedAction.DecryptString("", 16)))
                    {
                        realSpace = true;
                    }
                }
            }
            char[] rawchars = text.ToCharArray();
            PDFGlyph g;
            for (int i = 0; i < rawchars.Length; i++)
            {
                switch (fontType)
                {
                    case SimpleFontType:
                        {
                            // Simple fonts map each char independently through GetSimpleGlyph.
                            glyphList.Add(GetSimpleGlyph(font, rawchars[i]));
                            break;
                        }
                    case CompositeFontType:
                        {
                            // With one-byte codes, each char is one code. A glyph with no shape
                            // takes its char from ToUnicode when a dictionary exists.
                            if (cmap.CodeLength == 1)
                            {
                                rawchar = rawchars[i];
                                char converted = MapThroughToUnicode(diff, rawchars[i], false);
                                g = GetCompositeGlyph(font, rawchar);
                                if (g.Shape == null && diff != null)
                                {
                                    g.Char = converted;
                                }
                                glyphList.Add(g);
                            }
                            else if (text.Equals(PdfNamedAction.DecryptString("", 16)) && rawchars.Length == 1)
                            {
                                // Text that equals this fixed string and is one char long gives a
                                // shapeless glyph with an advance of 0.26.
                                glyphList.Add(new PDFGlyph(rawchars[0], null, new PointF(0.26f, 0)));
                            }
                            else if (cmap != null && cmap.unicodeByCode.Count > 0 && cmap.CMapName != null
                                && cmap.CMapName.IndexOf(PdfNamedAction.DecryptString("", 16)) >= 0
                                && cmap.ContainsCode(rawchars[i]) && rawchars[i] != 0)
                            {
                                // A CMap with unicode entries, whose name contains this fixed
                                // substring and which holds this nonzero code, is handled one char
                                // at a time like the one-byte path.
                                rawchar = rawchars[i];
                                char converted = MapThroughToUnicode(diff, rawchars[i], false);
                                g = GetCompositeGlyph(font, rawchar);
                                if (g.Shape == null && diff != null)
                                {
                                    g.Char = converted;
                                }
                                glyphList.Add(g);
                            }
                            else if (rawchars[i] == ' ' && realSpace)
                            {
                                // Advance = the font's space width × the FontBBox width / 1000
                                // when a descriptor exists. Example: space width 250 with a
                                // bounding-box width of 1000 gives 250. The glyph gets an empty
                                // GraphicsPath.
                                float spaceWidth = font.GetSpaceWidth();
                                if (font.Descriptor != null)
                                {
                                    RectangleF rightResult = font.Descriptor.FontBBox;
                                    spaceWidth = spaceWidth * rightResult.Width / 1000f;
                                }
                                PDFGlyph noneGlyph = new PDFGlyph(rawchars[i], PdfNamedAction.DecryptString("", 16), new GraphicsPath(), new PointF(spaceWidth, 0));
                                glyphList.Add(noneGlyph);
                            }
                            else
                            {
                                // Two chars make one code: the low byte of the first becomes the
                                // high byte and the low byte of the next becomes the low byte, so
                                // 0x12, 0x34 give 0x1234. The ++i skips the consumed char. A
                                // trailing odd char stays 0x1200.
                                rawchar = (char)((rawchars[i] & 0xFF) << 8);
                                rawoutchar = (char)((MapThroughToUnicode(diff, rawchars[i], false) & 0xFF) << 8);
                                if (i < rawchars.Length - 1)
                                {
                                    rawchar |= (char)(rawchars[++i] & 0xFF);
                                    // When a second byte exists, the ToUnicode replacement is
                                    // looked up for the combined code, not the first byte alone.
                                    rawoutchar = MapThroughToUnicode(diff, rawchar, false);
                                }
                                PDFGlyph rawoutglyph = GetCompositeGlyph(font, rawchar);
                                if (diff != null)
                                {
                                    // The replacement char is applied when the glyph has no shape
                                    // or when the font has instructions.
                                    if (rawoutglyph.Shape == null || font.Has_Instructions)
                                    {
                                        rawoutglyph.Char = rawoutchar;
                                    }
                                }
                                glyphList.Add(rawoutglyph);
                            }
                            break;
                        }
                }
            }
            return glyphList;
        }
        /// <summary>
        /// Applies the same code-point rules as DecodeWinAnsi to one code and a given glyph name.
        /// If no usable code point exists, the code itself is returned as a one-char string.
        /// </summary>
        private string DecodeGlyphName(char code, string glyphName)
        {
            string newStr = string.Empty;
            int[] codePoints = GlyphNameTable.GetCodePointsByName(glyphName);
            if (codePoints == null || codePoints.Length <= 0 || codePoints[0] == 0)
            {
                newStr += code.ToString();
            }
            else if (codePoints[0] != 160)
            {
                newStr += (char)codePoints[0];
            }
            else
            {
                foreach (int codePoint in codePoints)
                {
                    if (codePoint == 32)
                    {
                        newStr += (char)codePoint;
                        break;
                    }
                }
            }
            return newStr;
        }
        public string GetDecodeString(PDFFontViewer font, string text)
        {
            string decodeStr = string.Empty;
            char[] rawchars = text.ToCharArray();
            char rawchar;
            for (int i = 0; i < rawchars.Length; i++)
            {
                switch (fontType)
                {
                    case SimpleFontType:
                        {
                            char srcch = rawchars[i];
                            srcch = (char)(srcch & 0XFF);
                            decodeStr += srcch;
                            break;
                        }
                    case CompositeFontType:
                        {
                            if (cmap.CodeLength == 1)
                            {
                                char srcch = rawchars[i];
                                srcch = (char)(srcch & 0XFF);
                                decodeStr += srcch;
                            }
                            else
                            {
                                rawchar = (char)((rawchars[i] & 0xFF) << 8);
                                if (i < rawchars.Length - 1)
                                {
                                    rawchar |= (char)(rawchars[++i] & 0xFF);
                                }
                                decodeStr += rawchar.ToString();
                            }
                            break;
                        }
                }
            }
            return decodeStr;
        }
        /// <summary>
        /// Masks the code to one byte, which keeps baseEncoding indexing within 0–255. Differences
        /// take priority; for TTFFont the name is dropped so the lookup uses the code alone, in
        /// ENCODING mode. With no base table, the lookup is by code in ENCODING mode. Otherwise a
        /// glyph name comes from the table and the lookup is in CMAP mode.
        /// </summary>
        private PDFGlyph GetSimpleGlyph(PDFFontViewer font, char code)
        {
            string glyphName = null;
            int encodedCode;
            code = (char)(code & 0XFF);
            if (differences.ContainsKey(code))
            {
                glyphName = differences[code];
                if ((font is TTFFont))
                {
                    glyphName = null;
                }
                return font.GetCachedGlyph(code, glyphName, TypeEncodingCmap.ENCODING);
            }
            if (baseEncoding == null)
            {
                return font.GetCachedGlyph(code, glyphName, TypeEncodingCmap.ENCODING);
            }
            encodedCode = baseEncoding[code];
            // A zero table entry falls back to the name table set by GetBaseEncoding when there is
            // one. A nonzero entry is resolved by FontSupport, with a separate name lookup for
            // TrueType fonts.
            if (encodedCode == 0 && BaseFontEncoding != null)
            {
                glyphName = BaseFontEncoding.GetName(code);
            }
            else if ((font is TTFFont))
            {
                glyphName = FontSupport.GetNameEncoding(encodedCode);
            }
            else
            {
                glyphName = FontSupport.GetName(encodedCode);
            }
            return font.GetCachedGlyph(code, glyphName, TypeEncodingCmap.CMAP);
        }
        /// <summary>
        /// Translates the code through the cmap's unicode string, which is parsed as hex; for
        /// example "0041" gives 'A'. Because of the char cast, values above FFFF keep only their
        /// low 16 bits. For a Type0Font, the first descendant font supplies the descriptor and the
        /// glyph cache.
        /// </summary>
        private PDFGlyph GetCompositeGlyph(PDFFontViewer font, char code)
        {
            string s;
            string newToUnicodeString;
            char rawchar = code;
            char newchar = code;
            if (cmap != null)
            {
                s = cmap.GetUnicode(code);
                if (s != string.Empty)
                {
                    rawchar = (char)int.Parse(s, System.Globalization.NumberStyles.HexNumber);
                }
            }
            if ((font is Type0Font))
            {
                font = (font as Type0Font).GetDescendantFont(0);
            }
            // With no embedded FontFile2 or FontFile3, the ToUnicode glyph table is tried with the
            // translated code and then the original code. A hit returns a shapeless glyph with
            // zero advance.
            if (font.Descriptor.FontFile2 == null && font.Descriptor.FontFile3 == null)
            {
                newToUnicodeString = toUnicodeMap.glyphTable.GetUnicode(rawchar);
                if (newToUnicodeString == string.Empty)
                {
                    newToUnicodeString = toUnicodeMap.glyphTable.GetUnicode(code);
                }
                if (newToUnicodeString != string.Empty)
                {
                    newchar = (char)int.Parse(newToUnicodeString, System.Globalization.NumberStyles.HexNumber);
                    return new PDFGlyph(newchar, null, new PointF(0, 0));
                }
            }
            return font.GetCachedGlyph(rawchar, null, TypeEncodingCmap.CMAP);
        }
        /// <summary>
        /// Resets the Differences map and optionally loads a base encoding. It then walks the
        /// Differences array: a number sets the current code, and each name takes the current code
        /// and advances it. Example: [24 /a /b 39 /c] gives 24→a, 25→b and 39→c. A repeated code
        /// keeps the last name.
        /// </summary>
        internal void LoadDifferences(PdfObject fontDictionary)
        {
            PdfObject baseEncodingName;
            PdfObject differencesObject;
            PdfArray cidarray;
            int code;
            char newchar;
            differences = new Dictionary<char, string>();
            baseEncodingName = PDFFontViewer.GetEntry(fontDictionary, PdfNamedAction.DecryptString("", 18));
            if (baseEncodingName != null)
            {
                baseEncoding = GetBaseEncoding((baseEncodingName as PdfName).GetValue());
            }
            differencesObject = PDFFontViewer.GetEntry(fontDictionary, PdfNamedAction.DecryptString("", 18));
            if (differencesObject == null)
            {
                return;
            }
            cidarray = differencesObject as PdfArray;
            if (cidarray == null)
            {
                cidarray = (differencesObject as PdfReference).Resolve() as PdfArray;
            }
            code = -1;
            for (int i = 0; i < cidarray.Count; i++)
            {
                if (cidarray.GetItem(i) is PdfNumber)
                {
                    code = (cidarray.GetItem(i) as PdfNumber).GetStatus();
                }
                else if (cidarray.GetItem(i) is PdfName)
                {
                    // A name before any number uses code -1, which casts to char 0xFFFF.
                    newchar = (char)code;
                    differences[newchar] = (cidarray.GetItem(i) as PdfName).GetValue();
                    code++;
                }
                else
                {
                    // Only numbers and names are accepted; any other item throws, with the item
                    // appended to the message.
                    throw new ArgumentException(PdfNamedAction.DecryptString("", 18) + cidarray.GetItem(i));
                }
            }
        }
        /// <summary>
        /// Matches three fixed encoding names. For each, it sets BaseFontEncoding to a matching
        /// name table as a side effect and returns the corresponding FontSupport code array. Any
        /// other name throws ArgumentException.
        /// </summary>
        private int[] GetBaseEncoding(string encodingName)
        {
            if (encodingName.Equals(PdfNamedAction.DecryptString("", 18)))
            {
                BaseFontEncoding = new NamedActionPairWriter();
                return FontSupport.macRomanEncoding;
            }
            else
            {
                if (encodingName.Equals(PdfNamedAction.DecryptString("", 18)))
                {
                    BaseFontEncoding = new ExpertCharsetTable();
                    return FontSupport.type1CExpertCharset;
                }
                else
                {
                    if (encodingName.Equals(PdfNamedAction.DecryptString("", 18)))
                    {
                        BaseFontEncoding = new CharacterCodeTable();
                        return FontSupport.winAnsiEncoding;
                    }
                    else
                    {
                        throw new ArgumentException(PdfNamedAction.DecryptString("", 18) + encodingName);
                    }
                }
            }
        }
    }
}
