/*
 * Reads per-character widths from a PDF font dictionary and builds glyphs that pair each width
 * with an outline from GetOutline. The constructor divides each width by DefaultWidth. GetWidth
 * serves those scaled widths, and GetGlyph uses them as the advance.
 */
using System.Windows;
using Spire.PdfViewer.SL.Graphics;

namespace Spire.PdfViewer.Font
{
    public abstract class OutlineFont : PDFFontViewer
    {
        private int firstChar;
        private int lastChar;
        private float[] widths;

        internal OutlineFont(string key, PdfObject fontObj, PDFFontDescriptor desc)
            : base(key, desc)
        {
            // -1 stands for an absent FirstChar or LastChar.
            this.firstChar = -1;
            this.lastChar = -1;

            PdfObject firstCharObj = ResolveObject(fontObj, "FirstChar");
            PdfObject lastCharObj = ResolveObject(fontObj, "LastChar");
            PdfObject widthsObj = ResolveObject(fontObj, "Widths");
            if ((firstCharObj != null))
            {
                this.firstChar = (firstCharObj as PdfNumber).IntValue();
            }
            if ((lastCharObj != null))
            {
                this.lastChar = (lastCharObj as PdfNumber).IntValue();
            }

            if ((widthsObj != null))
            {
                PdfArray widths = null;
                // Widths may be an indirect reference, so it is resolved to the array first.
                if (widthsObj is PdfReference)
                {
                    widths = (widthsObj as PdfReference).Resolve() as PdfArray;
                }
                else
                {
                    widths = widthsObj as PdfArray;
                }
                this.widths = new float[widths.Size()];
                for (int i = 0; (i < widths.Size()); i++)
                {
                    // Example: a width of 500 with DefaultWidth 1000 is stored as 0.5, the same
                    // scale as MissingWidth / 1000 below.
                    this.widths[i] = (widths.GetItem(i) as PdfNumber).FloatValue() / this.DefaultWidth;
                }
            }
        }

        public int FirstChar
        {
            get { return this.firstChar; }
        }

        public int LastChar
        {
            get { return this.lastChar; }
        }

        public virtual int DefaultWidth
        {
            get { return 1000; }
        }

        public int CharCount
        {
            get { return LastChar - FirstChar + 1; }
        }

        public virtual float GetWidth(char code, string name)
        {
            // Only the low byte of the code indexes the table; code 0x141 with FirstChar 32 gives
            // index 65 - 32 = 33.
            int index = (code & 255) - FirstChar;
            if (index >= 0 && this.widths != null && index < this.widths.Length)
            {
                return this.widths[index];
            }
            // Codes outside the table fall back to the descriptor's MissingWidth, then to 0.
            if (Descriptor != null)
            {
                return Descriptor.MissingWidth / 1000f;
            }
            return 0f;
        }

        protected internal override PDFGlyph GetGlyph(char src, string name)
        {
            WPFGraphicsPath outline = null;
            float width = GetWidth(src, name);
            // The lookup by name runs first; a null result falls through to the lookup by
            // character code.
            if (name != null)
            {
                outline = GetOutline(name, width);
            }
            if (outline == null)
            {
                outline = GetOutline(src, width);
            }
            // The advance is horizontal only and equals the scaled width.
            Point advance = new Point((double)width, 0d);
            return new PDFGlyph(src, name, outline, advance);
        }
    }
}
