/*
 * Builds glyphs for outline-based PDF fonts by pairing a per-character advance width with a vector
 * outline that a subclass supplies. The constructor reads FirstChar, LastChar and Widths from the
 * font dictionary, following an indirect reference for Widths, and stores each width divided by
 * DefaultWidth. GetWidth turns a character's low byte into an index counted from FirstChar and
 * falls back to the descriptor's MissingWidth. Both GetGlyph overloads try the name-based outline
 * first, then the character-based one, and use the width as the horizontal advance.
 */
using LanvoDex.General.Render.Graphics;
using System.Windows;

namespace LanvoDex.General.Render.Font
{
    public abstract class OutlineFont : PDFFontViewer
    {

        /// <summary>
        /// -1 marks an absent entry; when both FirstChar and LastChar are absent, CharCount
        /// evaluates to 1.
        /// </summary>
        private int firstChar = -1;
        private int lastChar = -1;
        /// <summary>
        /// Normalized widths, one per code starting at FirstChar; stays null when the dictionary
        /// has no Widths entry.
        /// </summary>
        private float[] widths;
        protected internal abstract System.Drawing.Drawing2D.GraphicsPath GetOutline(string name, float width);
        protected internal abstract System.Drawing.Drawing2D.GraphicsPath GetOutline(string name, float width, TypeEncodingCmap type);
        protected internal abstract System.Drawing.Drawing2D.GraphicsPath GetOutline(char src, float width);
        internal OutlineFont(string fontDictionaryName, PdfObject fontDictionary, PDFFontDescriptor descriptor)
            : base(fontDictionaryName, descriptor)
        {
            PdfObject firstCharEntry;
            PdfObject lastCharEntry;
            PdfObject widthsEntry;

            firstCharEntry = GetEntry(fontDictionary, "FirstChar");
            lastCharEntry = GetEntry(fontDictionary, "LastChar");
            widthsEntry = GetEntry(fontDictionary, "Widths");

            if (firstCharEntry != null)
                firstChar = (firstCharEntry as PdfNumber).IntValue;

            if (lastCharEntry != null)
                lastChar = (lastCharEntry as PdfNumber).IntValue;

            if (widthsEntry != null)
            {
                PdfArray array = null;

                if (widthsEntry is PdfReference)
                    array = (widthsEntry as PdfReference).GetObject() as PdfArray;
                else
                    array = widthsEntry as PdfArray;

                widths = new float[array.ItemCount()];

                for (int i = 0; i < array.ItemCount(); i++)
                {
                    // Example: with the default of 1000 units, a stored width of 500 becomes 0.5.
                    widths[i] = ((array.GetItem(i) as PdfNumber).FloatValue() / DefaultWidth);
                }

            }
        }
        public int FirstChar
        {
            get
            {
                return firstChar;
            }
        }
        public int LastChar
        {
            get
            {
                return lastChar;
            }
        }
        public virtual int DefaultWidth
        {
            get
            {
                return 1000;
            }
        }
        public int CharCount
        {
            get
            {
                return LastChar - FirstChar + 1;
            }
        }

        public virtual float GetWidth(char code, string name)
        {
            int index;
            float missingWidth;
            // Only the low byte of the code counts, so code 0x141 with FirstChar 32 gives 0x41 -
            // 32 = 33.
            index = ((code & 0xff) - FirstChar);

            if (index >= 0)
            {
                if (widths != null)
                {
                    if (index < widths.Length)
                    {
                        return widths[index];
                    }
                }
            }

            if (Descriptor != null)
            {
                // MissingWidth is divided by a fixed 1000 rather than DefaultWidth, so a subclass
                // that overrides DefaultWidth scales this fallback differently from the Widths
                // table.
                missingWidth = Descriptor.MissingWidth / 1000f;
                return missingWidth;
            }
            else
                return 0f;
        }
        public override float GetSpaceWidth()
        {
            return base.GetSpaceWidth();
        }

        protected internal override PDFGlyph GetGlyph(char src, string name)
        {
            System.Drawing.Drawing2D.GraphicsPath outline = null;
            float width;
            System.Drawing.PointF advance;

            width = GetWidth(src, name);

            // A null name skips the name lookup, and a null result from it falls through to the
            // character lookup, so the glyph's outline can still end up null.
            if (name != null)
            {
                outline = GetOutline(name, width);
            }

            if (outline == null)
            {

                outline = GetOutline(src, width);
            }

            advance = new System.Drawing.PointF(width, 0);
            return new PDFGlyph(src, name, outline, advance);
        }
        /// <summary>
        /// Same flow as the other overload, except the name lookup also receives the encoding cmap
        /// while the character fallback does not.
        /// </summary>
        protected internal override PDFGlyph GetGlyph(char src, string name, TypeEncodingCmap type)
        {
            System.Drawing.Drawing2D.GraphicsPath outline = null;
            float width;
            System.Drawing.PointF advance;

            width = GetWidth(src, name);

            if (name != null)
            {
                outline = GetOutline(name, width, type);
            }

            if (outline == null)
            {

                outline = GetOutline(src, width);
            }

            advance = new System.Drawing.PointF(width, 0);
            return new PDFGlyph(src, name, outline, advance);
        }

        public override void Dispose()
        {
            // Drops the width table before base disposal; any later GetWidth call takes the
            // missing-width path.
            widths = null;
            base.Dispose();
        }
    }
}
