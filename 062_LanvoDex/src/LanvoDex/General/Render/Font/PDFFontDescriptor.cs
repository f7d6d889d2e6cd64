// The font descriptor of a font the renderer reads (/FontDescriptor, ISO 32000 9.8): held by no LanvoDex folder
// (the viewer part 065 has a copy for its own font classes: same keys, constructors (descriptor) and (base font
// name), flag constants). Written from its callers: 015 PDFFontViewer.CreateFont and the font kinds built on it
// (OutlineFont, TTFFont, Type0Font, CIDFontType2, Type3Font, PDFFontEncoding), 024 TextOperandParser (the text
// extractor's font: FontDescriptor, MissingWidth, Flags, and the drawing metrics in .6/.7). Only the members they
// read.
using System.Drawing;

namespace LanvoDex.General.Render.Font
{
    public class PDFFontDescriptor
    {
        public const int FIXED_PITCH = 1;
        public const int SYMBOLIC = 4;

        private string fontName;
        private string fontFamily;
        private int flags;
        private float ascent;
        private float descent;
        private float capHeight;
        private float stemV;
        private float leading;
        private float missingWidth;
        private RectangleF fontBBox;
        private PdfObject fontFile;
        private PdfObject fontFile2;
        private PdfObject fontFile3;

        /// <summary>A font without a descriptor (the standard 14 fonts): only its name is known.</summary>
        public PDFFontDescriptor(string baseFont)
        {
            this.fontName = baseFont;
        }

        internal PDFFontDescriptor(PdfObject descriptor)
        {
            this.fontName = PDFFontViewer.ResolveFontName(descriptor, "FontName");
            this.fontFamily = PDFFontViewer.ResolveFontName(descriptor, "FontFamily");
            this.flags = (int)ReadNumber(descriptor, "Flags");
            this.ascent = ReadNumber(descriptor, "Ascent");
            this.descent = ReadNumber(descriptor, "Descent");
            this.capHeight = ReadNumber(descriptor, "CapHeight");
            this.stemV = ReadNumber(descriptor, "StemV");
            this.leading = ReadNumber(descriptor, "Leading");
            this.missingWidth = ReadNumber(descriptor, "MissingWidth");
            PdfObject box = PDFFontViewer.ResolveFontObject(descriptor, "FontBBox");
            if (box != null)
            {
                System.Windows.Rect rect = PDFFontViewer.GetBoundingBox(box);
                this.fontBBox = new RectangleF((float)rect.X, (float)rect.Y, (float)rect.Width, (float)rect.Height);
            }
            this.fontFile = PDFFontViewer.ResolveFontObject(descriptor, "FontFile");
            this.fontFile2 = PDFFontViewer.ResolveFontObject(descriptor, "FontFile2");
            this.fontFile3 = PDFFontViewer.ResolveFontObject(descriptor, "FontFile3");
        }

        private static float ReadNumber(PdfObject descriptor, string key)
        {
            PdfObject value = PDFFontViewer.ResolveFontObject(descriptor, key);
            if (value is PdfReference)
            {
                value = (value as PdfReference).GetOrCreateObject();
            }
            PdfNumber number = value as PdfNumber;
            return number != null ? number.FloatValue() : 0f;
        }

        public string FontName
        {
            get { return this.fontName; }
            set { this.fontName = value; }
        }

        public string FontFamily
        {
            get { return this.fontFamily; }
        }

        public int Flags
        {
            get { return this.flags; }
            set { this.flags = value; }
        }

        public float Ascent
        {
            get { return this.ascent; }
        }

        public float Descent
        {
            get { return this.descent; }
        }

        public float CapHeight
        {
            get { return this.capHeight; }
        }

        public float StemV
        {
            get { return this.stemV; }
        }

        public float Leading
        {
            get { return this.leading; }
        }

        public float MissingWidth
        {
            get { return this.missingWidth; }
        }

        public RectangleF FontBBox
        {
            get { return this.fontBBox; }
            set { this.fontBBox = value; }
        }

        /// <summary>/FontFile: an embedded Type 1 program.</summary>
        internal PdfObject FontFile
        {
            get { return this.fontFile; }
        }

        /// <summary>/FontFile2: an embedded TrueType program.</summary>
        internal PdfObject FontFile2
        {
            get { return this.fontFile2; }
        }

        /// <summary>/FontFile3: an embedded CFF/OpenType program (its /Subtype tells which).</summary>
        internal PdfObject FontFile3
        {
            get { return this.fontFile3; }
        }

        public bool IsFixedPitch
        {
            get { return (this.flags & FIXED_PITCH) != 0; }
        }

        public bool IsSymbolic()
        {
            return (this.flags & SYMBOLIC) != 0;
        }
    }

    /// <summary>Where a glyph is looked up: through the font's encoding (code to name) or its CMap (code to CID).</summary>
    public enum TypeEncodingCmap
    {
        ENCODING,
        CMAP
    }
}
