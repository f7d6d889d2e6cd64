/*
 * Renders glyph outlines for a PDF TrueType font, or for a descriptor that carries only a
 * FontFile3 stream, in which case the work goes to a Type1C font. The constructor chooses the path
 * by which stream is present and sets exactly one of nativeFont or cffFont. Each GetOutline
 * overload first checks nativeFont and forwards to cffFont when it is null.
 */
using System.Drawing;
using System.Drawing.Drawing2D;

namespace Spire.PdfViewer.Font {

	/// <summary>
	/// A TrueType OutlineFont.
	/// </summary>
	public class TTFFont : OutlineFont {

		/** The native TrueType font used to get the Unicode glyphs. */
		internal TrueTypeFont nativeFont;

        /// <summary>
        /// Set only when the descriptor has no FontFile2 stream, and then nativeFont stays null.
        /// </summary>
        internal Type1CFont cffFont;
		private float unitsPerEm;

		internal TTFFont(string name, acf obj, PDFFontDescriptor desc):base(name,obj,desc) {
            string text = desc.FontName;
            acf dfontStream = desc.FontFile2;
            if (dfontStream == null) {
                dfontStream = desc.FontFile3;
                if (dfontStream == null) {
                    // Throws when the descriptor has neither a FontFile2 nor a FontFile3 stream.
                    throw new System.Exception("Exceptions file : No Font Stream");
                }
                this.cffFont = new Type1CFont(name, obj, desc);
                return;
            }
            this.nativeFont = new TrueTypeFont();
            this.nativeFont.FontName = this.BaseFont;

            rv ostream = (dfontStream as o2).f() as rv;
            // ostream.f() is called before g() provides the data that LoadFromStream reads.
            ostream.f();
            this.nativeFont.LoadFromStream(ostream.g());
            this.nativeFont.PixelHeight = 1f;
            this.unitsPerEm = (float) this.nativeFont.UnitsPerEm;
        }

        /// <summary>
        /// Retrieve the outline of a character.
        /// </summary>
        protected internal override GraphicsPath GetOutline(string name, float width)
        {
            if (this.nativeFont == null)
            {
                return this.cffFont.GetOutline(name, width);
            }
            int num = this.nativeFont.GetGlyphId(name);
            // Glyph id 0 means the name did not map to a glyph, and the result is null rather than
            // the placeholder glyph.
            if (num == 0)
            {
                return null;
            }
            return this.nativeFont.GetGlyph(num, width).Outline;
        }


        protected internal GraphicsPath GetOutline(int idx, float width)
        {
            if (this.nativeFont == null)
            {
                // The CFF font is looked up by name, so the index is first turned into a glyph
                // name.
                return this.cffFont.GetOutline(FontSupport.GetName(idx), width);
            }
            if (idx == 0)
            {
                return null;
            }
            return this.nativeFont.GetGlyph(idx, width).Outline;
        }

        /// <summary>
        /// Retrieve the outline of a character.
        /// </summary>
        protected internal override GraphicsPath GetOutline(char src, float width)
        {
            if (this.nativeFont == null)
            {
                return this.cffFont.GetOutline(src, width);
            }
            int idx = this.nativeFont.GetGlyphId(src);
            OutlineGlyph glyph = this.nativeFont.GetGlyph(idx, width);
            // Unlike the other overloads, this one does not check for id 0 and relies on GetGlyph
            // returning null instead.
            if (glyph == null)
            {
                return null;
            }
            return glyph.Outline;
        }
    }
}
