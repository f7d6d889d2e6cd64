/*
 * Holds the metrics and style flags of a PDF font descriptor, built either from a bare base font
 * name or from a parsed descriptor object. The object constructor reads each entry through
 * ResolveObject and ResolveString, which pass the object and key to PDFFontViewer, and stores the
 * results in plain properties. Ascent, CapHeight, Descent, Flags, FontName, ItalicAngle, StemV and
 * FontBBox are read with no presence check. The other entries are guarded by HasObject and keep
 * their earlier values when absent. Flags can be tested against the bit constants declared at the
 * top of the class.
 */
namespace Spire.PdfViewer.Font
{
    using System;
    using System.Drawing;

    public partial class PDFFontDescriptor
    {
        /// <summary>
        /// Bit masks for the Flags value, following the PDF font descriptor flag bits; test one
        /// with (Flags &amp; ITALIC) != 0. For example, Flags = 66 is 64 | 2, so ITALIC and SERIF
        /// are set and FIXED_PITCH is not.
        /// </summary>
        public const int FIXED_PITCH = 1;
        public const int SERIF = 2;
        public const int SYMBOLIC = 4;
        public const int SCRIPT = 8;
        public const int NONSYMBOLIC = 32;
        public const int ITALIC = 64;
        /// <summary>
        /// The last three masks sit above the low sixteen bits: 0x10000 is bit 17 counting from 1,
        /// so ALLCAP, SMALLCAP and FORCEBOLD take bits 17 to 19.
        /// </summary>
        public const int ALLCAP = 0x10000;
        public const int SMALLCAP = 0x20000;
        public const int FORCEBOLD = 0x40000;

        private int ascent;
        private int capHeight;
        private int descent;
        private int flags;
        private string fontFamily;
        private bool reservedFlag;
        private string fontName;
        private string fontStretch;
        private int fontWeight;
        private byte[] rawData;
        private int italicAngle;
        private int stemV;
        private int avgWidth;
        private int leading;
        private int maxWidth;
        private string[] nameList;
        private int missingWidth;
        private int stemH;
        private bool[] flagList;
        private int xHeight;
        private string extraName;
        private System.Drawing.RectangleF fontBBox;

        /// <summary>
        /// Creates a descriptor carrying only a name; the integer metrics read 0 and the other
        /// string fields stay null.
        /// </summary>
        public PDFFontDescriptor(string basefont)
        {
            this.avgWidth = 0;
            this.leading = 0;
            this.maxWidth = 0;
            this.missingWidth = 0;
            this.stemH = 0;
            this.xHeight = 0;
            this.FontName = basefont;
        }

        /// <summary>
        /// Passes the object and the key A_1 to PDFFontViewer; HasObject treats a null result from
        /// here as an absent key.
        /// </summary>
        internal PdfObject ResolveObject(PdfObject A_0, string A_1)
        {
            return PDFFontViewer.ᜁ(A_0, A_1);
        }

        internal string ResolveString(PdfObject A_0, string A_1)
        {
            return PDFFontViewer.ᜀ(A_0, A_1);
        }

        /// <summary>
        /// Reports presence only, so a non-null entry of another type still passes, and a later as
        /// PdfNumber cast on it yields null.
        /// </summary>
        internal bool HasObject(PdfObject A_0, string A_1)
        {
            return (this.ResolveObject(A_0, A_1) != null);
        }
        /// <summary>
        /// Builds the descriptor from a parsed descriptor object. The unguarded numeric reads below
        /// use an as cast, so if one of those keys is absent or not a PdfNumber the cast yields
        /// null, calling ᜀ on it throws NullReferenceException, and construction stops.
        /// </summary>
        internal PDFFontDescriptor(PdfObject A_0)
        {
            // These optional metrics stay 0 whenever their guarded lookup below finds nothing.
            this.avgWidth = 0;
            this.leading = 0;
            this.maxWidth = 0;
            this.missingWidth = 0;
            this.stemH = 0;
            this.xHeight = 0;
            this.Ascent = (this.ResolveObject(A_0, "Ascent") as PdfNumber).ᜀ();
            this.CapHeight = (this.ResolveObject(A_0, "CapHeight") as PdfNumber).ᜀ();
            this.Descent = (this.ResolveObject(A_0, "Descent") as PdfNumber).ᜀ();
            this.Flags = (this.ResolveObject(A_0, "Flags") as PdfNumber).ᜀ();
            this.FontName = this.ResolveString(A_0, "FontName");
            this.ItalicAngle = (this.ResolveObject(A_0, "ItalicAngle") as PdfNumber).ᜀ();
            this.StemV = (this.ResolveObject(A_0, "StemV") as PdfNumber).ᜀ();
            // The bounding box is not a single number; PDFFontViewer turns the resolved entry into
            // a RectangleF.
            this.FontBBox = PDFFontViewer.ᜀ(this.ResolveObject(A_0, "FontBBox"));
            // Each optional key is resolved twice, once by HasObject and once for its value; when
            // absent, the property keeps its earlier value.
            if (this.HasObject(A_0, "AvgWidth"))
            {
                this.AvgWidth = (this.ResolveObject(A_0, "AvgWidth") as PdfNumber).ᜀ();
            }
            if (this.HasObject(A_0, "CharSet"))
            {
                // CharSet and the three font file entries are kept as the PdfObject returned by
                // ResolveObject instead of being converted to a value.
                this.CharSet = this.ResolveObject(A_0, "CharSet");
            }
            if (this.HasObject(A_0, "FontFamily"))
            {
                this.FontFamily = this.ResolveString(A_0, "FontFamily");
            }
            // Under the PDF standard, FontFile holds an embedded Type 1 program, FontFile2 a
            // TrueType program and FontFile3 a program whose format its Subtype names; each is
            // stored separately, so more than one can be set.
            if (this.HasObject(A_0, "FontFile"))
            {
                this.FontFile = this.ResolveObject(A_0, "FontFile");
            }
            if (this.HasObject(A_0, "FontFile2"))
            {
                this.FontFile2 = this.ResolveObject(A_0, "FontFile2");
            }
            if (this.HasObject(A_0, "FontFile3"))
            {
                this.FontFile3 = this.ResolveObject(A_0, "FontFile3");
            }
            if (this.HasObject(A_0, "FontWeight"))
            {
                this.FontWeight = (this.ResolveObject(A_0, "FontWeight") as PdfNumber).ᜀ();
            }
            if (this.HasObject(A_0, "Leading"))
            {
                this.Leading = (this.ResolveObject(A_0, "Leading") as PdfNumber).ᜀ();
            }
            if (this.HasObject(A_0, "MaxWidth"))
            {
                this.MaxWidth = (this.ResolveObject(A_0, "MaxWidth") as PdfNumber).ᜀ();
            }
            if (this.HasObject(A_0, "MissingWidth"))
            {
                this.MissingWidth = (this.ResolveObject(A_0, "MissingWidth") as PdfNumber).ᜀ();
            }
            if (this.HasObject(A_0, "StemH"))
            {
                this.StemH = (this.ResolveObject(A_0, "StemH") as PdfNumber).ᜀ();
            }
            if (this.HasObject(A_0, "XHeight"))
            {
                this.XHeight = (this.ResolveObject(A_0, "XHeight") as PdfNumber).ᜀ();
            }
            if (this.HasObject(A_0, "FontStretch"))
            {
                this.FontStretch = this.ResolveString(A_0, "FontStretch");
            }
        }

        public int Ascent
        {
            get
            {
                return this.ascent;
            }
            set
            {
                this.ascent = value;
            }
        }

        public int CapHeight
        {
            get
            {
                return this.capHeight;
            }
            set
            {
                this.capHeight = value;
            }
        }

        /// <summary>
        /// In PDF this is usually negative because it is measured below the baseline; the value is
        /// stored as read, with no sign change.
        /// </summary>
        public int Descent
        {
            get
            {
                return this.descent;
            }
            set
            {
                this.descent = value;
            }
        }

        /// <summary>
        /// The setter accepts any integer and does not check which bits are set.
        /// </summary>
        public int Flags
        {
            get
            {
                return this.flags;
            }
            set
            {
                this.flags = value;
            }
        }

        public string FontFamily
        {
            get
            {
                return this.fontFamily;
            }
            set
            {
                this.fontFamily = value;
            }
        }

        public string FontName
        {
            get
            {
                return this.fontName;
            }
            set
            {
                this.fontName = value;
            }
        }

        public string FontStretch
        {
            get
            {
                return this.fontStretch;
            }
            set
            {
                this.fontStretch = value;
            }
        }

        public int FontWeight
        {
            get
            {
                return this.fontWeight;
            }
            set
            {
                this.fontWeight = value;
            }
        }

        /// <summary>
        /// Measured in degrees counterclockwise from the vertical under the PDF standard, so an
        /// upright font has 0.
        /// </summary>
        public int ItalicAngle
        {
            get
            {
                return this.italicAngle;
            }
            set
            {
                this.italicAngle = value;
            }
        }

        public int StemV
        {
            get
            {
                return this.stemV;
            }
            set
            {
                this.stemV = value;
            }
        }

        public int AvgWidth
        {
            get
            {
                return this.avgWidth;
            }
            set
            {
                this.avgWidth = value;
            }
        }

        /// <summary>
        /// Assigned only when the descriptor object has a FontFile entry.
        /// </summary>
        internal PdfObject FontFile
        {
            get { return this.ᜋ; }
            set { this.ᜋ = value; }
        }

        internal PdfObject FontFile2
        {
            get { return ᜌ; }
            set { ᜌ = value; }
        }

        internal PdfObject FontFile3
        {
            get
            {
                return this.ᜍ;
            }
            set
            {
                this.ᜍ = value;
            }
        }

        public int Leading
        {
            get { return this.leading; }
            set { this.leading = value; }
        }

        public int MaxWidth
        {
            get { return this.maxWidth; }
            set { this.maxWidth = value; }
        }

        /// <summary>
        /// Under PDF, the width used for glyphs the font's width table does not cover; 0 when the
        /// descriptor omits it.
        /// </summary>
        public int MissingWidth
        {
            get { return this.missingWidth; }
            set { this.missingWidth = value; }
        }

        public int StemH
        {
            get { return this.stemH; }
            set { this.stemH = value; }
        }

        public int XHeight
        {
            get { return this.xHeight; }
            set
            {
                this.xHeight = value;
            }
        }

        /// <summary>
        /// Assigned only when a CharSet entry exists, which in PDF lists the glyph names a subset
        /// font contains.
        /// </summary>
        internal PdfObject CharSet
        {
            get { return qe; }
            set { qe = value; }
        }

        /// <summary>
        /// Filled by PDFFontViewer from the FontBBox entry in the object constructor; the name-only
        /// constructor does not set it.
        /// </summary>
        public System.Drawing.RectangleF FontBBox
        {
            get
            {
                return this.fontBBox;
            }
            set
            {
                this.fontBBox = value;
            }
        }
    }
}
