// The renderer's font with an embedded Compact Font Format program (/FontFile3 Type1C or CIDFontType0C, ISO 32000 9.9):
// held by no LanvoDex folder. Written from its callers (015 PDFFontViewer.CreateFont for a /Type1 font with a FontFile3;
// 062 TTFFont for a FontFile3 that is no OpenType program, asking outlines by code, name and glyph index; 024
// TextOperandParser.5 GetGlyphIndex for a code the text maps to nothing, .6 the font matrix ᜌ; 062 StyledText the font
// matrix ᜋ), with only those members. The program is read by the served NuGet package PdfPig (its CFF parser,
// UglyToad.PdfPig.Fonts.CompactFontFormat): glyph names by code (the program's encoding) and by glyph index (its charset),
// glyph paths by name; outlines are brought to text space as Type1Font's are.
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

        internal Type1CFont(string baseFont, PdfObject fontDictionary, PDFFontDescriptor descriptor)
            : base(baseFont, fontDictionary, descriptor)
        {
            ContentStream stream = (descriptor.FontFile3 as PdfReference).Resolve() as ContentStream;
            stream.WriteObjectTree();
            byte[] data = stream.GetBuffer().ToArray();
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
            string name = program.GetCharacterName(code, false);
            int index;
            if (name != null && glyphIndexes.TryGetValue(name, out index))
            {
                return index;
            }
            return 0;
        }

        // A CFF program is no TrueType face.
        internal override TrueTypeRenderFont GetRenderTTFont()
        {
            return null;
        }
    }
}
