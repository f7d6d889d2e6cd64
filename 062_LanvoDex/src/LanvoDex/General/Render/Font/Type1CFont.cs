// The renderer's font with an embedded Compact Font Format program (/FontFile3 Type1C or CIDFontType0C, ISO 32000 9.9):
// held by no LanvoDex folder. Written from its callers (015 PDFFontViewer.CreateFont for a /Type1 font with a FontFile3;
// 062 TTFFont for a FontFile3 that is no OpenType program, asking outlines by code, name and glyph index; 024
// TextOperandParser.ApplyText GetGlyphIndex for a code the text maps to nothing, .DrawGlyphs the font matrix ᜌ; 062 StyledText the font
// matrix ᜋ; 062 CIDFontType2.MapCharToGlyphId the glyph index of a CID or a glyph name), with only those members. The
// program is read by the served NuGet package PdfPig (its CFF parser, UglyToad.PdfPig.Fonts.CompactFontFormat): glyph names
// by code (the program's encoding) and by glyph index (its charset), glyph paths by name; outlines are brought to text space
// as Type1Font's are. PdfPig does not make a CID-keyed charset public, so that one is read here from the CFF spec.
using System;
using System.Collections.Generic;
using System.Drawing.Drawing2D;
using UglyToad.PdfPig.Fonts.CompactFontFormat;

namespace LanvoDex.General.Render.Font
{
    public class Type1CFont : OutlineFont
    {
        private CompactFontFormatFont program;
        private Matrix fontMatrix;
        private Dictionary<string, int> glyphIndexes;
        private byte[] data;
        private int[] cids;

        internal Type1CFont(string baseFont, PdfObject fontDictionary, PDFFontDescriptor descriptor)
            : base(baseFont, fontDictionary, descriptor)
        {
            ContentStream stream = (descriptor.FontFile3 as PdfReference).Resolve() as ContentStream;
            stream.WriteObjectTree();
            data = stream.GetBuffer().ToArray();
            program = CompactFontFormatParser.Parse(new CompactFontFormatData(data)).FirstFont;
            fontMatrix = Type1Font.ToMatrix(program.FontMatrix);
        }

        /// <summary>The font program's /FontMatrix (glyph space to text space).</summary>
        internal Matrix ᜌ
        {
            get { return fontMatrix; }
        }

        /// <summary>The font program's /FontMatrix (StyledText's name).</summary>
        internal Matrix ᜋ
        {
            get { return fontMatrix; }
        }

        private GraphicsPath GetPath(string name)
        {
            if (name == null)
            {
                return null;
            }
            IReadOnlyList<UglyToad.PdfPig.Core.PdfSubpath> subpaths;
            if (!program.TryGetPath(name, out subpaths))
            {
                return null;
            }
            return Type1Font.ToGraphicsPath(subpaths, fontMatrix);
        }

        protected internal override GraphicsPath GetOutline(string name, float width)
        {
            return GetPath(name);
        }

        protected internal override GraphicsPath GetOutline(string name, float width, TypeEncodingCmap type)
        {
            return GetPath(name);
        }

        // A code with no name from the PDF encoding: the program's own encoding names it.
        protected internal override GraphicsPath GetOutline(char src, float width)
        {
            return GetPath(program.GetCharacterName(src, false));
        }

        // The glyph at a glyph index (a CID for a CID-keyed program), named through the program's charset.
        internal GraphicsPath GetOutline(int glyphIndex, string name, float width)
        {
            return GetPath(program.GetCharacterName(glyphIndex, true));
        }

        /// <summary>The glyph index of a character code: the program's encoding names it, its charset places the name.</summary>
        internal int GetGlyphIndex(char code)
        {
            string name = program.GetCharacterName(code, false);
            int index;
            if (name != null && GetGlyphIndexes().TryGetValue(name, out index))
            {
                return index;
            }
            return 0;
        }

        // Glyph name -> glyph index, from the program's charset.
        private Dictionary<string, int> GetGlyphIndexes()
        {
            if (glyphIndexes == null)
            {
                glyphIndexes = new Dictionary<string, int>();
                for (int glyphIndex = 0; glyphIndex < 65536; glyphIndex++)
                {
                    string glyphName;
                    try
                    {
                        glyphName = program.GetCharacterName(glyphIndex, true);
                    }
                    catch (Exception)
                    {
                        break;
                    }
                    if (glyphName == null)
                    {
                        break;
                    }
                    if (!glyphIndexes.ContainsKey(glyphName))
                    {
                        glyphIndexes[glyphName] = glyphIndex;
                    }
                }
            }
            return glyphIndexes;
        }

        /// <summary>The glyph index of a CID in a CID-keyed program (its charset lists the CID of each glyph); -1 when the
        /// program is not CID-keyed or holds no glyph for the CID.</summary>
        internal int GetGlyphIdFromCid(int cid)
        {
            if (cids == null)
            {
                cids = ReadCidCharset(data);
            }
            if (cids.Length == 0)
            {
                return -1;
            }
            return Array.IndexOf(cids, cid);
        }

        /// <summary>The glyph index of a glyph name (the program's charset); 0 (.notdef) for a name it does not hold.</summary>
        internal int GetGlyphIdFromName(string name)
        {
            int index;
            if (name != null && GetGlyphIndexes().TryGetValue(name, out index))
            {
                return index;
            }
            return 0;
        }

        // The charset of a CID-keyed CFF program (Adobe Technical Note #5176: header, Name INDEX, Top DICT INDEX with the
        // ROS operator (12 30), the charset (15) and CharStrings (17) offsets; charset formats 0, 1 and 2) as the CID of each
        // glyph index; empty for a program that is not CID-keyed.
        private static int[] ReadCidCharset(byte[] cff)
        {
            int position = cff[2];
            position = SkipIndex(cff, position);
            int topDictStart, topDictEnd;
            ReadFirstEntry(cff, position, out topDictStart, out topDictEnd);
            bool cidKeyed = false;
            int charsetOffset = 0, charStringsOffset = 0;
            List<double> operands = new List<double>();
            int i = topDictStart;
            while (i < topDictEnd)
            {
                int b0 = cff[i];
                if (b0 <= 21)
                {
                    int op = b0 == 12 ? 1200 + cff[i + 1] : b0;
                    i += b0 == 12 ? 2 : 1;
                    if (op == 1230) cidKeyed = true;
                    else if (op == 15 && operands.Count > 0) charsetOffset = (int)operands[0];
                    else if (op == 17 && operands.Count > 0) charStringsOffset = (int)operands[0];
                    operands.Clear();
                }
                else if (b0 == 28) { operands.Add((short)((cff[i + 1] << 8) | cff[i + 2])); i += 3; }
                else if (b0 == 29) { operands.Add((cff[i + 1] << 24) | (cff[i + 2] << 16) | (cff[i + 3] << 8) | cff[i + 4]); i += 5; }
                else if (b0 == 30)
                {
                    i++;
                    while (i < topDictEnd && (cff[i] & 0x0f) != 0x0f && (cff[i] & 0xf0) != 0xf0) i++;
                    i++;
                    operands.Add(0);
                }
                else if (b0 >= 32 && b0 <= 246) { operands.Add(b0 - 139); i++; }
                else if (b0 >= 247 && b0 <= 250) { operands.Add((b0 - 247) * 256 + cff[i + 1] + 108); i += 2; }
                else if (b0 >= 251 && b0 <= 254) { operands.Add(-(b0 - 251) * 256 - cff[i + 1] - 108); i += 2; }
                else i++;
            }
            if (!cidKeyed || charsetOffset <= 2 || charStringsOffset == 0)
            {
                return new int[0];
            }
            int glyphCount = (cff[charStringsOffset] << 8) | cff[charStringsOffset + 1];
            int[] result = new int[glyphCount];
            int at = charsetOffset;
            int format = cff[at++];
            int glyph = 1;
            while (glyph < glyphCount)
            {
                if (format == 0)
                {
                    result[glyph++] = (cff[at] << 8) | cff[at + 1];
                    at += 2;
                    continue;
                }
                int first = (cff[at] << 8) | cff[at + 1];
                int left = format == 1 ? cff[at + 2] : (cff[at + 2] << 8) | cff[at + 3];
                at += format == 1 ? 3 : 4;
                for (int k = 0; k <= left && glyph < glyphCount; k++)
                {
                    result[glyph++] = first + k;
                }
            }
            return result;
        }

        // The byte after a CFF INDEX starting at position.
        private static int SkipIndex(byte[] cff, int position)
        {
            int count = (cff[position] << 8) | cff[position + 1];
            if (count == 0)
            {
                return position + 2;
            }
            int offSize = cff[position + 2];
            int dataStart = position + 3 + (count + 1) * offSize - 1;
            return dataStart + ReadOffset(cff, position + 3 + count * offSize, offSize);
        }

        // The bytes of the first entry of the CFF INDEX starting at position.
        private static void ReadFirstEntry(byte[] cff, int position, out int start, out int end)
        {
            int offSize = cff[position + 2];
            int count = (cff[position] << 8) | cff[position + 1];
            int dataStart = position + 3 + (count + 1) * offSize - 1;
            start = dataStart + ReadOffset(cff, position + 3, offSize);
            end = dataStart + ReadOffset(cff, position + 3 + offSize, offSize);
        }

        private static int ReadOffset(byte[] cff, int position, int offSize)
        {
            int value = 0;
            for (int k = 0; k < offSize; k++)
            {
                value = (value << 8) | cff[position + k];
            }
            return value;
        }

        // A CFF program is no TrueType face.
        internal override TrueTypeRenderFont GetRenderTTFont()
        {
            return null;
        }
    }
}
