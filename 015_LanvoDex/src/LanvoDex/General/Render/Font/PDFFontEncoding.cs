/*
 * Turns character codes from PDF text strings into glyphs and decoded text, following a font's
 * encoding. The constructor picks either a simple one-byte encoding or a CMap encoding. A simple
 * encoding is a base table plus a map from codes to glyph names. A CMap encoding uses a CMapParser
 * taken from a static cache, read from a resource archive, or parsed from the encoding stream.
 * GetGlyphs and GetDecodeString then walk the text and switch on encodingType: simple codes are
 * masked to one byte, while CMap codes are often built from two consecutive chars. cmapCache is
 * static, so every instance shares it, and LoadCMap reads and fills it while holding cacheLock.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Windows;
using LanvoDex.Actions;
using LanvoDex.General.Render.Graphics;
namespace LanvoDex.General.Render.Font
{
    public class PDFFontEncoding
    {
        /// <summary>
        /// Values stored in encodingType; the field's default of 0 means a new instance counts as
        /// SimpleEncoding until the constructor sets it otherwise.
        /// </summary>
        const int SimpleEncoding = 0;
        const int CMapEncoding = 1;
        int encodingKind = 0;
        internal PDFFontViewer Viewer = null;
        long[] offsets;
        /// <summary>
        /// Indexed by a code already masked to 0–255 in GetSimpleGlyph; each entry is a number that
        /// FontSupport turns into a glyph name.
        /// </summary>
        int[] baseEncoding;
        /// <summary>
        /// Code-to-glyph-name overrides filled by LoadEncodingDifferences; GetSimpleGlyph checks
        /// them before baseEncoding.
        /// </summary>
        IDictionary<char, string> differenceMap;
        /// <summary>
        /// Assigned only at the end of LoadToUnicode; GetCidGlyph reads it when the font has
        /// neither FontFile2 nor FontFile3.
        /// </summary>
        PdfNameDecoder toUnicodeDecoder;
        bool lookupPending;
        byte[] rawData;
        float overflowWidth = 0;
        /// <summary>
        /// Set by GetBaseEncoding together with the array it returns, so it always matches the
        /// chosen base encoding.
        /// </summary>
        internal EncodingTable GlyphTable;
        CMapParser cmap;
        /// <summary>
        /// Holds SimpleEncoding or CMapEncoding and drives the switch in GetGlyphs and
        /// GetDecodeString.
        /// </summary>
        int encodingType;
        internal CMapParser CMap { get { return cmap; } }
        internal int[] BaseEncoding { get { return baseEncoding; } }
        internal PdfNameDecoder ToUnicodeCMapEncoding { get { return toUnicodeDecoder; } }
        internal int Type { get { return encodingType; } }
        internal IDictionary<char, string> Difference { get { return differenceMap; } }
        static object cacheLock;
        bool lockHeld;
        /// <summary>
        /// Parsed CMaps keyed by name, shared by all instances for the life of the process.
        /// </summary>
        static Dictionary<string, CMapParser> cmapCache;
        /// <summary>
        /// Returns the CMap for a name and also stores it in the cmap field. It checks the cache
        /// first; otherwise it reads the archive entry whose key is a fixed prefix plus the name,
        /// parses it and caches it. If nothing is found, the current value of cmap is returned
        /// unchanged, which may be null.
        /// </summary>
        internal CMapParser LoadCMap(string name)
        {
            ZipArchive archive = null;
            ZipEntry entry = null;
            CMapParser result = null;
            bool lockTaken = false;
            // The ref lockTaken form lets the finally block release the monitor only if it was
            // really acquired.
            System.Threading.Monitor.Enter(cacheLock, ref lockTaken);
            try
            {
                // The check and the later Add both run while the lock is held, so two threads
                // cannot add the same name and make Add throw on a duplicate key.
                if (cmapCache.ContainsKey(name))
                {
                    cmap = cmapCache[name];
                }
                else
                {
                    CMapParser loader = new CMapParser();
                    archive = loader.LoadResourceArchive();
                    if (archive != null)
                    {
                        if (archive.EntriesByName().ContainsKey(PdfNamedAction.b("å", 10) + name))
                        {
                            entry = archive.EntriesByName()[PdfNamedAction.b("å", 10) + name];
                            if (entry != null)
                            {
                                cmap = new CMapParser(entry.get_DataStream());
                                entry.Dispose();
                                archive.Dispose();
                                // Only successfully parsed CMaps are cached; a name with no
                                // archive entry is looked up again on every call.
                                cmapCache.Add(name, cmap);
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
        /// Chooses the encoding kind from the form of the encoding object: a bare name, a
        /// dictionary with differences, or a stream holding an embedded CMap.
        /// </summary>
        internal PDFFontEncoding(string encodingName, PdfObject font, PdfObject encoding)
        {
            string name_string = null;
            PdfObject pr_out_relobj = null;
            string alpha_name = null;
            PdfStream cmapStream = null;
            string font_file_data = null;
            System.IO.MemoryStream font_memory_stream = null;

            if (encoding is PdfNameObject)
            {
                // Every name other than the one compared here selects a predefined base encoding
                // with an empty differences map.
                if (!encodingName.Equals(PdfNamedAction.b("å", 18)))
                {
                    encodingType = SimpleEncoding;
                    differenceMap = new Dictionary<char, string>();
                    baseEncoding = GetBaseEncoding((encoding as PdfNameObject).Encoded());
                    return;
                }

                encodingType = CMapEncoding;
                name_string = (encoding as PdfNameObject).Encoded();
                // This lookup runs without the lock; on a miss, LoadCMap checks again under the
                // lock before loading.
                if (cmapCache.ContainsKey(name_string))
                {
                    cmap = cmapCache[name_string];
                }
                else
                {
                    cmap = LoadCMap(name_string);
                }
                // Falls back to an empty parser so the later calls on cmap in GetGlyphs and
                // GetDecodeString have an object to work with.
                if (cmap == null)
                {
                    cmap = new CMapParser();
                }
                LoadToUnicode(font, name_string);
                return;
            }

            if (encodingName.Equals(PdfNamedAction.b("å", 18)))
            {
                LoadEncodingDifferences(encoding);
                return;
            }
            // Reads a name entry from the encoding object; if it is missing or not a name, the
            // object is handled as a differences dictionary.
            pr_out_relobj = PDFFontViewer.ResolveFontObject(encoding, PdfNamedAction.b("å", 18));
            if (pr_out_relobj == null || !(pr_out_relobj is PdfNameObject))
            {
                LoadEncodingDifferences(encoding);
                return;
            }

            alpha_name = (pr_out_relobj as PdfNameObject).Encoded();
            if (alpha_name.Equals(PdfNamedAction.b("å", 18)))
            {
                encodingType = SimpleEncoding;
                LoadEncodingDifferences(encoding);
                return;
            }
            if (!alpha_name.Equals(PdfNamedAction.b("å", 18)))
            {
                throw new ArgumentException(PdfNamedAction.b("å", 18) + encodingType);
            }

            encodingType = CMapEncoding;
            cmapStream = null;
            // The embedded CMap may be given either as the stream itself or as a reference that
            // resolves to a stream.
            if (encoding is PdfStream)
            {
                cmapStream = encoding as PdfStream;
            }
            else if (encoding is PdfReference && (encoding as PdfReference).GetOrCreateObject() is PdfStream)
            {
                cmapStream = (encoding as PdfReference).GetOrCreateObject() as PdfStream;
            }

            if (cmapStream == null)
            {
                return;
            }
            //for cmap
            font_file_data = PDFFontViewer.ResolveFontName(cmapStream, PdfNamedAction.b("å", 18));
            // The referenced objects are written before the buffer is read.
            cmapStream.WriteReferencedObjects();
            font_memory_stream = cmapStream.Buffer();
            // When the stream's buffer cannot be read, its raw bytes are copied into a new
            // MemoryStream so the parser always gets a readable stream.
            if (!font_memory_stream.CanRead)
            {
                font_memory_stream = new System.IO.MemoryStream();
                font_memory_stream.Write(cmapStream.Bytes(), 0, cmapStream.Bytes().Length);
            }

            // Rewinds the stream, because the write above leaves the position at the end and the
            // parser reads from the current position.
            font_memory_stream.Position = 0;
            // One particular value of the resolved name selects the parser constructor with the
            // extra argument 1; every other value, including null, uses the one-argument form.
            if (font_file_data == PdfNamedAction.b("å", 18))
            {
                cmap = new CMapParser(font_memory_stream, 1);
            }
            else
            {
                cmap = new CMapParser(font_memory_stream);
            }
        }
        /// <summary>
        /// Builds a registry name from the first descendant font, then wraps an archived CMap for
        /// it in a PdfNameDecoder. Each early return leaves toUnicodeDecoder unassigned.
        /// </summary>
        private void LoadToUnicode(PdfObject font, string encodingName)
        {
            PdfArray descendants = null;
            PdfObject descendant = null;
            string registryName = null;
            string requestedName = null;
            string entryName = null;
            CMapParser toUnicodeMap = null;
            ZipArchive archive = null;
            ZipEntry entry = null;

            PdfObject value = PDFFontViewer.ResolveFontObject(font, PdfNamedAction.b("å", 0));
            if (value is PdfReference)
            {
                descendants = (value as PdfReference).GetOrCreateObject() as PdfArray;
            }
            else
            {
                descendants = value as PdfArray;
            }
            // A missing or empty descendant array stops here.
            if (descendants == null || descendants.ItemCount() <= 0)
            {
                return;
            }

            descendant = PDFFontViewer.ResolveFontObject(descendants.akro(0), PdfNamedAction.b("å", 0));
            // The method returns early whenever the first descendant has this entry.
            if (PDFFontViewer.ResolveFontObject(descendants.akro(0), PdfNamedAction.b("å", 0)) != null)
            {
                return;
            }

            // Two values read from the descendant are combined through a format string, and two
            // substrings are then removed from the result.
            registryName = string.Format(PdfNamedAction.b("å", 0), PDFFontViewer.ResolveFontName(descendant, PdfNamedAction.b("å", 0)), PDFFontViewer.ResolveFontName(descendant, PdfNamedAction.b("å", 0)));
            registryName = registryName.Replace(PdfNamedAction.b("å", 0), "");
            registryName = registryName.Replace(PdfNamedAction.b("å", 0), "");
            requestedName = encodingName;
            if (registryName == PdfNamedAction.b("å", 0))
            {
                registryName = PdfNamedAction.b("å", 0);
            }

            // Loading goes on only when the requested encoding name is known or the registry name
            // is restricted.
            if (!ActionNameRegistry.GetInstance().IsKnownAction(requestedName) && !ActionNameRegistry.GetInstance().IsRestrictedAction(registryName))
            {
                return;
            }

            entryName = registryName + PdfNamedAction.b("å", 0);
            if (registryName == PdfNamedAction.b("å", 0) || registryName == PdfNamedAction.b("å", 0))
            {
                return;
            }

            CMapParser loader = new CMapParser();
            archive = loader.LoadResourceArchive();
            // A missing archive or entry still yields an empty parser, so toUnicodeDecoder is
            // created and its lookups return no mapping.
            if (archive == null)
            {
                toUnicodeMap = new CMapParser();
            }
            else
            {
                entry = archive.EntriesByName()[PdfNamedAction.b("å", 0) + entryName];
                if (entry == null)
                {
                    toUnicodeMap = new CMapParser();
                }
                else
                {
                    toUnicodeMap = new CMapParser(entry.get_DataStream());
                    entry.Dispose();
                    archive.Dispose();
                }
            }
            toUnicodeDecoder = new PdfNameDecoder(toUnicodeMap);
        }
        /// <summary>
        /// Maps each char to a glyph name through a fresh NamedActionTable, then to codes through
        /// CMapRegistry. With no codes, or a first code of 0, the char is kept. Otherwise a first
        /// code other than 160 replaces it. A first code of 160 gives a space only if 32 appears in
        /// the list; for example {160, 32} gives " ", while {160, 65} drops the char.
        /// </summary>
        private string TranslateText(string text)
        {
            int[] codes = null;
            int code = 0;
            string str = string.Empty;
            for (int i = 0; i < text.Length; i++)
            {
                NamedActionTable table = new NamedActionTable();
                codes = CMapRegistry.LookupCodes(table.GetName((int)text[i]));
                if (codes == null || codes.Length <= 0 || codes[0] == 0)
                {
                    str = string.Concat(str, text[i]);
                }
                else if (codes[0] != 160)
                {
                    str = str + (char)codes[0];
                }
                else
                {
                    for (int j = 0; j < codes.Length; j++)
                    {
                        code = codes[j];
                        if (code == 32)
                        {
                            str = str + (char)code;
                            break;
                        }
                    }
                }
            }

            return str;
        }
        /// <summary>
        /// Formats the code; unless unpadded is set, it prefixes the format string until the length
        /// reaches 4. The loop runs 4 minus the starting length times, so a two-character result
        /// gets two prefixes.
        /// </summary>
        private string FormatCode(char code, bool unpadded)
        {
            string str = string.Format(PdfNamedAction.b("å", 11), (int)code);
            if (unpadded)
            {
                return str;
            }
            for (int i = str.Length; i < 4; i++)
            {
                str = PdfNamedAction.b("å", 11) + str;
            }
            return str;
        }
        /// <summary>
        /// Looks up the formatted code as given, then in upper case. A hit is used only when the
        /// mapped string is exactly one char. A null or empty map, a miss, or a longer value all
        /// return the input code.
        /// </summary>
        private char LookupMapped(IDictionary<string, string> map, char code, bool unpadded)
        {
            char chr;
            string str = FormatCode(code, unpadded);
            if (map == null)
            {
                return code;
            }
            if (map.Count == 0)
            {
                return code;
            }
            if (!map.ContainsKey(str))
            {
                if (!map.ContainsKey(str.ToUpper()))
                {
                    return code;
                }
                else
                {
                    str = map[str.ToUpper()];
                }
            }
            else
            {
                str = map[str];
            }
            if (str.Length == 1)
            {
                chr = str[0];
                return chr;
            }
            else
            {
                return code;
            }
        }
        /// <summary>
        /// Produces one glyph per code. In CMap mode a code may take one char or two consecutive
        /// chars, so the result list can be shorter than the text.
        /// </summary>
        public IList<PDFGlyph> GetGlyphs(PDFFontViewer font, string text)
        {
            float spaceWidth;
            char[] c_chars = null;
            int i_index = 0;
            char ch_cid, char_mapped, code, mappedCode;
            PDFGlyph glyphInfoId;
            PDFGlyph glyphInfoCMapId;
            PDFGlyph spaceGlyph;

            IList<PDFGlyph> glyphList = new List<PDFGlyph>(text.Length);
            IDictionary<string, string> differences = null;
            bool cidToUnicodeChange = false;

            if (font is Type0Font)
            {
                (font as Type0Font).GetDescendantFont(0);
                // For Type0 fonts the font's ToUnicode map becomes the lookup table for
                // LookupMapped; when one particular key is present, spaces get the synthetic glyph
                // below.
                differences = (font as Type0Font).ToUnicodeMap;
                if (differences != null && differences.ContainsKey(PdfNamedAction.b("å", 12)))
                {
                    cidToUnicodeChange = true;
                }
            }

            c_chars = text.ToCharArray();
            for (i_index = 0; i_index < c_chars.Length; i_index++)
            {
                switch (encodingType)
                {
                    case SimpleEncoding:
                        glyphList.Add(GetSimpleGlyph(font, c_chars[i_index]));
                        break;
                    case CMapEncoding:
                        // The char is used as a whole code when the CMap expects one byte, when it
                        // has a particular name, or when its name contains a marker, it maps this
                        // code and the char is non-zero.
                        if (cmap.GetExpectedCount() == 1 || cmap.GetCMapName() == PdfNamedAction.b("å", 12)
                            || (cmap != null && cmap.unicodeByCode.Count > 0 && cmap.GetCMapName() != null
                                && cmap.GetCMapName().IndexOf(PdfNamedAction.b("å", 12)) >= 0
                                && cmap.ContainsCode((int)c_chars[i_index]) && c_chars[i_index] != 0))
                        {
                            ch_cid = c_chars[i_index];
                            char_mapped = LookupMapped(differences, c_chars[i_index], false);
                            glyphInfoId = GetCidGlyph(font, ch_cid);
                            // The mapped char replaces the glyph's char only when the glyph has no
                            // outline and a ToUnicode map exists.
                            if (glyphInfoId.Shape == null && differences != null)
                            {
                                glyphInfoId.Char = char_mapped;
                            }
                            glyphList.Add(glyphInfoId);
                        }
                        else if (c_chars[i_index] == ' ' && cidToUnicodeChange)
                        {
                            spaceWidth = font.GetSpaceWidth();
                            if (font.Descriptor != null)
                            {
                                // The space width is scaled by the bounding-box width over 1000;
                                // for example, 250 with a box width of 1000 stays 250, and with
                                // 2000 becomes 500.
                                spaceWidth = (float)(spaceWidth * font.Descriptor.FontBBox.Width / 1000);
                            }

                            // The space glyph has an empty path and advances only horizontally, by
                            // the computed width.
                            spaceGlyph = new PDFGlyph(c_chars[i_index], PdfNamedAction.b("å", 12), new WPFGraphicsPath(), new Point(spaceWidth, 0));
                            glyphList.Add(spaceGlyph);
                        }
                        else
                        {
                            // Two-byte code: the current char gives the high byte and the next
                            // char the low byte, so chars 0x01 and 0x23 become 0x0123.
                            code = (char)((c_chars[i_index] & 255) << 8);
                            // This value is used only for a final unpaired char; when a pair
                            // exists it is replaced by the lookup of the combined code.
                            mappedCode = (char)((LookupMapped(differences, c_chars[i_index], false) & 255) << 8);
                            // A final unpaired char keeps a low byte of zero, so 0x01 alone
                            // becomes 0x0100.
                            if (i_index < c_chars.Length - 1)
                            {
                                i_index++;
                                code = (char)(code | (c_chars[i_index] & 255));
                                mappedCode = LookupMapped(differences, code, false);
                            }
                            glyphInfoCMapId = GetCidGlyph(font, code);
                            // The ToUnicode char replaces the glyph's char when there is no
                            // outline, or when the font has instructions even if an outline
                            // exists.
                            if (differences != null && (glyphInfoCMapId.Shape == null || font.Has_Instructions))
                            {
                                glyphInfoCMapId.Char = mappedCode;
                            }
                            glyphList.Add(glyphInfoCMapId);
                        }
                        break;
                }
            }

            return glyphList;
        }
        /// <summary>
        /// Applies the same code-list rules as TranslateText to one glyph name and returns a
        /// one-char string, the fallback, or an empty string when 160 has no 32 after it.
        /// </summary>
        private string MapGlyphName(char fallback, string glyphName)
        {
            string varM = string.Empty;
            int[] ints = CMapRegistry.LookupCodes(glyphName);
            if (ints == null || ints.Length <= 0 || ints[0] == 0)
            {
                varM += fallback.ToString();
            }
            else if (ints[0] != 160)
            {
                varM = string.Concat(varM, (char)ints[0]);
            }
            else
            {
                for (int i = 0; i < ints.Length; i++)
                {
                    if (ints[i] == 32)
                    {
                        varM = string.Concat(varM, (char)ints[i]);
                        break;
                    }
                }
            }
            return varM;
        }
        /// <summary>
        /// Decodes text to codes without building glyphs. In simple mode, and for one-byte CMaps,
        /// each char keeps its low byte. Other CMaps pair chars as in GetGlyphs.
        /// </summary>
        public string GetDecodeString(PDFFontViewer font, string text)
        {
            char ch = '\0';
            string varM = string.Empty;
            char[] chrArray = text.ToCharArray();
            for (int i = 0; i < chrArray.Length; i++)
            {
                switch (encodingType)
                {
                    case SimpleEncoding:
                        ch = (char)(chrArray[i] & 255);
                        varM = string.Concat(varM, ch);
                        break;
                    case CMapEncoding:
                        if (cmap.GetExpectedCount() == 1)
                        {
                            ch = (char)(chrArray[i] & 255);
                            varM = string.Concat(varM, ch);
                            break;
                        }
                        // The check does not depend on the current char, so for these two names
                        // the first CMap-mode char hands the whole text to DecodeText.
                        if (cmap.GetCMapName() == PdfNamedAction.b("å", 7) || cmap.GetCMapName() == PdfNamedAction.b("å", 7))
                        {
                            return cmap.DecodeText(text);
                        }
                        ch = (char)((chrArray[i] & 255) << 8);
                        if (i < chrArray.Length - 1)
                        {
                            i++;
                            ch = (char)(ch | (chrArray[i] & 255));
                        }
                        varM = varM + ch;
                        break;
                }
            }
            return varM;
        }
        /// <summary>
        /// Masks the code to one byte, then takes the glyph name from differenceMap, or else from
        /// the base encoding through FontSupport or GlyphTable. Differences and the
        /// no-base-encoding case request ENCODING; the base-encoding path requests CMAP.
        /// </summary>
        PDFGlyph GetSimpleGlyph(PDFFontViewer font, char code)
        {
            string val_get_gliph = null;
            int type1 = 0;
            code = (char)(code & 255);
            if (differenceMap != null && differenceMap.ContainsKey(code))
            {
                val_get_gliph = differenceMap[code];
                return font.GetCachedGlyph(code, val_get_gliph, TypeEncodingCmap.ENCODING);
            }
            if (baseEncoding == null)
            {
                // With no base encoding, the name passed on is null.
                return font.GetCachedGlyph(code, val_get_gliph, TypeEncodingCmap.ENCODING);
            }
            type1 = baseEncoding[code];
            if (font is TTFFont)
            {
                if (GlyphTable == null)
                {
                    val_get_gliph = FontSupport.GetNameEncoding(type1);
                }
                else
                {
                    val_get_gliph = GlyphTable.GetName((int)code);
                }
            }
            else
            {
                // For non-TrueType fonts, GlyphTable is used only when the base entry is 0; for
                // TrueType fonts it is always used when set.
                if (type1 != 0 || GlyphTable == null)
                {
                    val_get_gliph = FontSupport.GetName(type1);
                }
                else
                {
                    val_get_gliph = GlyphTable.GetName((int)code);
                }
            }
            return font.GetCachedGlyph(code, val_get_gliph, TypeEncodingCmap.CMAP);
        }
        /// <summary>
        /// First maps the code through cmap to a hex Unicode string. Embedded fonts (FontFile2 or
        /// FontFile3) look up the glyph by that value. Other fonts try the ToUnicode decoder with
        /// the mapped value, then with the raw code. A hit there returns a glyph with no shape and
        /// a default advance.
        /// </summary>
        private PDFGlyph GetCidGlyph(PDFFontViewer font, char code)
        {
            int descendantIndex = 0;
            int rawCode = 0;
            string str = null;
            string mapped = null;
            char char_cid = code;
            char char_cmid = code;

            if (cmap != null)
            {
                str = cmap.GetUnicodeForCode((int)code);
                if (str != string.Empty)
                {
                    // The mapped string is parsed as hex, so "0041" gives 'A'; a non-hex string
                    // makes int.Parse throw FormatException.
                    char_cid = (char)(int.Parse(str, System.Globalization.NumberStyles.HexNumber));
                }
            }

            if (font is Type0Font)
            {
                // Type0 fonts are replaced by descendant 0 before the descriptor is read.
                font = (font as Type0Font).GetDescendantFont(descendantIndex);
            }
            if (font.Descriptor.FontFile2 != null || font.Descriptor.FontFile3 != null)
            {
                return font.GetCachedGlyph(char_cid, null, TypeEncodingCmap.CMAP);
            }

            rawCode = code;
            mapped = toUnicodeDecoder.encoding.GetUnicodeForCode((int)char_cid);
            if (mapped == string.Empty)
            {
                mapped = toUnicodeDecoder.encoding.GetUnicodeForCode(rawCode);
            }
            if (mapped != string.Empty)
            {
                char_cmid = (char)(int.Parse(mapped, System.Globalization.NumberStyles.HexNumber));
                return new PDFGlyph(char_cmid, (string)null, default(Point));
            }
            return font.GetCachedGlyph(char_cid, null, TypeEncodingCmap.CMAP);
        }
        /// <summary>
        /// Rebuilds differenceMap, sets the base encoding from a name entry, then reads the
        /// differences array. In that array a number sets the next code and each following name
        /// takes consecutive codes. For example [32 /space /exclam 65 /A] maps 32, 33 and 65.
        /// </summary>
        internal void LoadEncodingDifferences(PdfObject encoding)
        {
            differenceMap = new Dictionary<char, string>();
            PdfObject value = PDFFontViewer.ResolveFontObject(encoding, PdfNamedAction.b("å", 15));
            if (value != null)
            {
                baseEncoding = GetBaseEncoding((value as PdfNameObject).Encoded());
            }

            value = PDFFontViewer.ResolveFontObject(encoding, PdfNamedAction.b("å", 15));
            if (value == null)
            {
                return;
            }
            PdfArray entries = value as PdfArray;
            if (entries == null)
            {
                // A value that is not an array is treated as a reference to one.
                entries = (value as PdfReference).GetOrCreateObject() as PdfArray;
            }

            // Names that come before any number are stored under (char)(-1), which is U+FFFF.
            int num = -1;
            for (int i = 0; i < entries.ItemCount(); i++)
            {
                if (entries.akro(i) is PdfNumber)
                {
                    num = (entries.akro(i) as PdfNumber).IntValue();
                    continue;
                }
                if (entries.akro(i) is PdfNameObject)
                {
                    differenceMap[(char)num] = (entries.akro(i) as PdfNameObject).Encoded();
                    num++;
                    continue;
                }
                // Any element that is neither a number nor a name throws ArgumentException.
                throw new ArgumentException(PdfNamedAction.b("å", 15) + entries.akro(i));
            }
        }
        /// <summary>
        /// Compares the name with each known encoding in turn; the first match sets GlyphTable and
        /// returns its code table, and an unknown name throws ArgumentException.
        /// </summary>
        private int[] GetBaseEncoding(string name)
        {
            int bdfonts = 9;
            if (name.Equals(PdfNamedAction.b("å", bdfonts)))
            {
                GlyphTable = new NamedActionPairs();
                return FontSupport.macRomanEncoding;
            }
            else if (name.Equals(PdfNamedAction.b("å", bdfonts)))
            {
                GlyphTable = new NamedActionBatch3();
                return FontSupport.type1CExpertCharset;
            }
            else if (name.Equals(PdfNamedAction.b("å", bdfonts)))
            {
                GlyphTable = new NamedActionTable();
                return FontSupport.winAnsiEncoding;
            }
            else if (name.Equals(PdfNamedAction.b("å", bdfonts)))
            {
                GlyphTable = new NamedActionPairTest();
                return FontSupport.standardEncoding;
            }
            throw new ArgumentException(PdfNamedAction.b("å", bdfonts) + name);
        }
        /// <summary>
        /// Returns the Unicode char that cmap gives for the code, parsed from hex, or the code
        /// itself when there is no cmap or no mapping.
        /// </summary>
        internal char MapCharToUnicode(char code)
        {
            string val_ByteToHexCode = null;
            char GidChar = code;
            if (cmap != null)
            {
                val_ByteToHexCode = cmap.GetUnicodeForCode((int)code);
                if (val_ByteToHexCode != string.Empty)
                {
                    GidChar = (char)(int.Parse(val_ByteToHexCode, System.Globalization.NumberStyles.HexNumber));
                }
            }
            return GidChar;
        }
        /// <summary>
        /// Creates the shared lock and cache before any instance exists, since the constructor
        /// reads cmapCache directly.
        /// </summary>
        static PDFFontEncoding()
        {
            cacheLock = new object();
            cmapCache = new Dictionary<string, CMapParser>();
        }
    }
}
