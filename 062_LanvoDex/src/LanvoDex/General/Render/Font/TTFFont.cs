/*
 * Loads the embedded program of a TrueType-style font from its descriptor and draws glyph outlines
 * from it. The constructor parses FontFile2 as TrueType. Failing that, it parses an OpenType
 * FontFile3 the same way and hands any other FontFile3 to Type1CFont. With no font file,
 * isEmbedded is false and no parser is set. The GetOutline overloads use trueTypeFont when it was
 * loaded and type1Font otherwise.
 */
using System;
using System.Drawing;

using LanvoDex.General.Render.Font.TrueTypeFont;
using LanvoDex.IO;

namespace LanvoDex.General.Render.Font
{
    public class TTFFont : OutlineFont
    {
        /// <summary>
        /// Set only when a FontFile2 program or an OpenType FontFile3 program was parsed; it
        /// selects the TrueType path in each GetOutline overload.
        /// </summary>
        internal TrueTypeFont.TrueTypeFont trueTypeFont;

        internal Type1CFont type1Font;
        internal PdfObject fontFile;
        // The face of a FontFile3 program no CFF reader takes that says it is TrueType (015 TTFFont's catch path).
        internal TrueTypeRenderFont CffFont { get; private set; }

        private float unitsPerEm;

        /// <summary>
        /// Requires fontFile to be a reference that resolves to a ContentStream; the face is built
        /// from that stream's raw buffer.
        /// </summary>
        internal IFontFace GetEmbeddedRenderFont()
        {
            return ServiceRegistry.Instance().Factory().CreateFromFile(SharedRegistry.Context(),
        new ByteArraySource(((fontFile as PdfReference).Resolve() as ContentStream).GetBuffer().GetBuffer()));
        }

        internal byte[] GetFontProgramBytes()
        {
            return trueTypeFont.GetFontBytes();
        }




        internal bool isEmbedded = true;

        internal TTFFont(string name, PdfObject fontDescriptor, PDFFontDescriptor fdInfo)
            : base(name, fontDescriptor, fdInfo)
        {
            String l_Val = fdInfo.FontName;

            fontFile = fdInfo.FontFile2;
            isEmbedded = true;

            // When FontFile2 is absent, FontFile3 is tried. When both are absent, the constructor
            // returns with both parsers null.
            if (fontFile == null)
            {
                fontFile = fdInfo.FontFile3;

                if (fontFile == null)
                {
                    isEmbedded = false;
                    return;
                }

                bool parseFile = false;
                PdfDictionary dictionary = (fontFile as PdfReference).Resolve() as PdfDictionary;
                // When this entry holds the name OpenType, the program is read by the TrueType
                // parser with isOpenType set.
                if (dictionary.ContainsKey(LanvoDex.Actions.PdfNamedAction.DecryptString("", 18)))
                {
                    PdfName subtype = dictionary.GetItem(LanvoDex.Actions.PdfNamedAction.DecryptString("", 18)) as PdfName;
                    if (subtype.Value == "OpenType")
                    {
                        trueTypeFont = new TrueTypeFont.TrueTypeFont();
                        trueTypeFont.isOpenType = true;
                        trueTypeFont.FontName = BaseFont;
                        ContentStream ttfStream = (fdInfo.FontFile3 as PdfReference).Resolve() as ContentStream;
                        ttfStream.WriteObjectTree();
                        trueTypeFont.LoadFromStream(ttfStream.GetBuffer());
                        trueTypeFont.PixelHeight = 1;
                        this.unitsPerEm = trueTypeFont.UnitsPerEm;
                        parseFile = true;
                    }
                }

                // Any other FontFile3 is tried as Type1C. If that throws and the entry holds
                // TrueType, GetRenderTTFont runs while trueTypeFont is still null, so it builds
                // the face through SharedRegistry.Config().
                if (!parseFile)
                {
                    try
                    {
                        type1Font = new Type1CFont(name, fontDescriptor, fdInfo);
                    }
                    catch (Exception)
                    {
                        if (dictionary.ContainsKey(LanvoDex.Actions.PdfNamedAction.DecryptString("", 18))
                            && (dictionary.GetItem(LanvoDex.Actions.PdfNamedAction.DecryptString("", 18)) as PdfName).Value == "TrueType")
                        {
                            CffFont = GetRenderTTFont();
                        }
                    }
                }
            }
            else
            {
                trueTypeFont = new TrueTypeFont.TrueTypeFont();
                trueTypeFont.FontName = BaseFont;
                ContentStream ttfStream = (fontFile as PdfReference).Resolve() as ContentStream;
                if (ttfStream.ToBytes().Length == 0)
                {
                    ttfStream.OnChanged();
                }
                ttfStream.WriteObjectTree();
                trueTypeFont.LoadFromStream(ttfStream.GetBuffer());
                trueTypeFont.PixelHeight = 1;
                this.unitsPerEm = trueTypeFont.UnitsPerEm;
            }
        }

        /// <summary>
        /// Turns the glyph name into a code through SingletonHost, then draws it from the Type1C
        /// font or, for TrueType, by that code's glyph id. A throwing glyph-id lookup or a missing
        /// glyph gives null; the type argument is not used.
        /// </summary>
        protected internal override System.Drawing.Drawing2D.GraphicsPath GetOutline(string name, float width, TypeEncodingCmap type)
        {
            char c = (char)SingletonHost.GetInstance().GetCode(name);
            if (trueTypeFont == null)
            {
                return type1Font.GetOutline(c, width);
            }

            int glyphId = 0;
            try
            {
                glyphId = trueTypeFont.GetGlyphId(c);
            }
            catch (Exception)
            {
                return null;
            }

            OutlineGlyph outlineGlyph = trueTypeFont.GetGlyph(glyphId, width);
            if (outlineGlyph == null)
                return null;
            return outlineGlyph.Outline;
        }

        /// <summary>
        /// A TrueType name that resolves to glyph 0 gives null. Without TrueType, the Type1C font
        /// draws by name.
        /// </summary>
        protected internal override System.Drawing.Drawing2D.GraphicsPath GetOutline(string name, float width)
        {
            if (trueTypeFont != null)
            {
                int num = trueTypeFont.GetGlyphId(name);
                if (num == 0)
                    return null;

                return trueTypeFont.GetGlyph(num, width).Outline;
            }
            return type1Font.GetOutline(name, width);
        }


        /// <summary>
        /// For TrueType, index 0 gives null unless width lies strictly between 0 and 1, and a
        /// program with instructions sets Has_Instructions on this font. For Type1C, FontSupport
        /// turns the index into a name. When that name equals the value DecryptString returns here,
        /// the index overload is used instead. The result is null when neither parser is set.
        /// </summary>
        protected internal System.Drawing.Drawing2D.GraphicsPath GetOutline(int idx, float width)
        {
            System.Drawing.Drawing2D.GraphicsPath path = null;

            if (trueTypeFont != null)
            {
                OutlineGlyph outlineGlyph = null;

                if (idx == 0 && !(width < 1 && width > 0))
                    return null;

                outlineGlyph = trueTypeFont.GetGlyph(idx, width);
                if (trueTypeFont.Has_Instructions)
                    Has_Instructions = true;
                if (outlineGlyph != null)
                    path = outlineGlyph.Outline;
            }
            else if (type1Font != null)
            {
                string fontName = FontSupport.GetName(idx);
                if (fontName.Equals(LanvoDex.Actions.PdfNamedAction.DecryptString("", 14)))
                    return type1Font.GetOutline(idx, "", width);

                return type1Font.GetOutline(fontName, width);
            }
            return path;
        }

        /// <summary>
        /// Unlike the name overloads, glyph id 0 here gives an empty GraphicsPath rather than null.
        /// </summary>
        protected internal override System.Drawing.Drawing2D.GraphicsPath GetOutline(char src, float width)
        {
            if (trueTypeFont != null)
            {
                int num = trueTypeFont.GetGlyphId(src);
                if (num == 0)
                    return new System.Drawing.Drawing2D.GraphicsPath();

                OutlineGlyph outlineGlyph = trueTypeFont.GetGlyph(num, width);
                if (outlineGlyph != null)
                    return outlineGlyph.Outline;
                return null;
            }
            return type1Font.GetOutline(src, width);
        }

        /// <summary>
        /// Returns 0 without a TrueType program; CIDFontType2.MapCharToGlyphId calls this when its
        /// table yields 0.
        /// </summary>
        internal int MapCharToGlyphId(char code)
        {
            if (trueTypeFont != null)
            {
                return trueTypeFont.GetGlyphIdFromCode(code);
            }
            else
            {
                return 0;
            }
        }

        /// <summary>
        /// Uses SharedRegistry.Context() when a TrueType program was parsed and
        /// SharedRegistry.Config() when only a font file exists, both on the resolved stream's raw
        /// bytes. Returns null when there is no file.
        /// </summary>
        internal override IFontFace GetRenderTTFont()
        {
            if (trueTypeFont != null)
            {
                return ServiceRegistry.Instance().Factory().CreateFromFile(SharedRegistry.Context(),
                        new ByteArraySource(((fontFile as PdfReference).Resolve() as ContentStream).GetBuffer().GetBuffer()));
            }
            else if (fontFile != null)
            {
                return ServiceRegistry.Instance().Factory().CreateFromFile(SharedRegistry.Config(),
                        new ByteArraySource(((fontFile as PdfReference).Resolve() as ContentStream).GetBuffer().GetBuffer()));
            }
            return null;
        }
    }
}
