using System;
using System.Drawing;
using System.IO;

namespace LanvoDex.Graphics
{
    /// <summary>
    /// A TrueType font, from an installed System.Drawing font or a font file/stream (written from its
    /// callers: the programs, the EMF/XPS converters, PdfPageBase fonts, PdfCanvas). With Unicode the
    /// text is written as glyph ids through a Type0 font (CompositeFont), else as WinAnsi codes
    /// (AnsiTrueTypeFont).
    /// </summary>
    public class PdfTrueTypeFont : PdfFontBase
    {
        private readonly bool unicode;
        private readonly bool embed;
        private IFontAdapter internalFont;
        private string fontFile;

        public PdfTrueTypeFont(Font font)
            : this(font, font.Size)
        {
        }

        public PdfTrueTypeFont(Font font, bool unicode)
            : this(font, font.Size, unicode)
        {
        }

        public PdfTrueTypeFont(Font font, float size)
            : this(font, size, false)
        {
        }

        public PdfTrueTypeFont(Font font, float size, bool unicode)
            : this(font, size, unicode, true)
        {
        }

        public PdfTrueTypeFont(Font font, float size, bool unicode, bool embed)
            : base(size, ToPdfStyle(font.Style))
        {
            this.unicode = unicode;
            this.embed = embed || unicode;
            if (unicode)
            {
                internalFont = new CompositeFont(font, size);
            }
            else
            {
                internalFont = new AnsiTrueTypeFont(font, size, this.embed);
            }
            Initialize();
        }

        /// <summary>A Unicode font over the given installed font (the converters' fallback form).</summary>
        internal PdfTrueTypeFont(bool unicode, Font font)
            : this(font, font.Size, unicode)
        {
        }

        public PdfTrueTypeFont(PdfTrueTypeFont prototype, float size)
            : this(prototype.internalFont.Font, size, prototype.unicode, prototype.embed)
        {
        }

        public PdfTrueTypeFont(string fileName, float size)
            : this(fileName, size, PdfFontStyle.Regular)
        {
        }

        public PdfTrueTypeFont(string fileName, float size, PdfFontStyle style)
            : this(File.ReadAllBytes(fileName), size, style)
        {
            fontFile = fileName;
        }

        public PdfTrueTypeFont(Stream stream, float size)
            : this(stream, size, PdfFontStyle.Regular)
        {
        }

        public PdfTrueTypeFont(Stream stream, float size, PdfFontStyle style)
            : this(ReadAll(stream), size, style)
        {
        }

        private PdfTrueTypeFont(byte[] fontData, float size, PdfFontStyle style)
            : base(size, style)
        {
            unicode = true;
            embed = true;
            internalFont = new CompositeFont(fontData, size, null);
            Initialize();
        }

        public bool Unicode
        {
            get { return unicode; }
        }

        /// <summary>The font file this font was loaded from (null for an installed font or a stream).</summary>
        public string FontFile
        {
            get { return fontFile; }
        }

        internal bool Embed
        {
            get { return embed; }
        }

        internal IFontAdapter InternalFont
        {
            get { return internalFont; }
        }

        /// <summary>The installed font this one was made from (null for a font file or stream).</summary>
        internal Font Font
        {
            get { return internalFont.Font; }
        }

        /// <summary>Records the characters drawn with a Unicode font (their widths and Unicode map).</summary>
        internal void SetSymbols(string text)
        {
            CompositeFont composite = internalFont as CompositeFont;
            if (composite != null)
            {
                composite.SetSymbols(text);
            }
        }

        /// <summary>Records shaped glyph ids drawn with a Unicode font.</summary>
        internal void SetSymbols(ushort[] glyphs)
        {
            CompositeFont composite = internalFont as CompositeFont;
            if (composite != null)
            {
                composite.SetSymbols(glyphs);
            }
        }

        internal void ᜀ(string text)
        {
            SetSymbols(text);
        }

        internal void ᜀ(ushort[] glyphs)
        {
            SetSymbols(glyphs);
        }

        internal override bool GetLineInFont(string line)
        {
            return internalFont.IsSupportedText(line);
        }

        protected internal override float GetCharWidth(char charCode, PdfStringFormat format)
        {
            float width = internalFont.GetCharWidth(charCode);
            return width * CharSizeMultiplier * Metrics.GetScaledFontSize(format);
        }

        protected internal override float GetLineWidth(string line, PdfStringFormat format)
        {
            if (line == null)
            {
                throw new ArgumentNullException("line");
            }
            float width = internalFont.GetTextWidth(line) * CharSizeMultiplier * Metrics.GetScaledFontSize(format);
            return ApplyFormatSettings(line, format, width);
        }

        internal override bool EqualsToFont(PdfFontBase font)
        {
            return internalFont.Matches(font);
        }

        private void Initialize()
        {
            Metrics = internalFont.FontFormat;
            FontInternal = internalFont.Encoding();
        }

        private static byte[] ReadAll(Stream stream)
        {
            if (stream == null)
            {
                throw new ArgumentNullException("stream");
            }
            using (MemoryStream memory = new MemoryStream())
            {
                stream.CopyTo(memory);
                return memory.ToArray();
            }
        }
    }
}
