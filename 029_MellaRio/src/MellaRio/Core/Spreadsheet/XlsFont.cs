// Class held by no folder: a font of the workbook's font list (XlsWorkbook.InnerFonts), the object behind
// IFont in the spreadsheet model. Written from its callers: the xlsx/xml readers fill it (BorderReader,
// WorksheetReader4, Service.Serialization, the chart text readers through IInternalFont.Font), the writers
// read it back (WorksheetXmlWriter5: CharSet, Scheme, OColor), the workbook adds and remaps it
// (XlsWorkbook, XlsFontsCollection, RichTextString2). The BIFF font record is read into it through the
// FontFormat the record parser fills (AppHost.tex(book, FontFormat)).
using System;
using System.Collections.Generic;
using System.Drawing;
using MellaRio.Core.Interfaces;
using MellaRio.Core.Spreadsheet.Collections;
using MellaRio.Core.Spreadsheet.XmlReaders;

namespace MellaRio.Core.Spreadsheet
{
    public class XlsFont : XlsObject, IFont, IInternalFont, ICloneable
    {
        // Excel's default font (the "Normal" style of a new workbook).
        internal const string DefaultFontName = "Calibri";
        internal const double DefaultFontSize = 11;

        private string m_fontName = DefaultFontName;
        private double m_size = DefaultFontSize;
        private bool m_bold;
        private bool m_italic;
        private bool m_strikethrough;
        private string m_strikeType;
        private FontUnderlineType m_underline = FontUnderlineType.None;
        private FontVertialAlignmentType m_verticalAlignment = FontVertialAlignmentType.Baseline;
        private OColor m_color;
        private int m_index = -1;
        private int m_charSet = 1;
        private int m_family;
        private string m_scheme;

        internal XlsFont(IApplicationContext application, object parent)
            : base(application, parent)
        {
            m_color = new OColor(ExcelColors.Black);
            m_color.IsAuto = true;
        }

        // A font read from the BIFF font record.
        internal XlsFont(IApplicationContext application, object parent, FontFormat format)
            : this(application, parent)
        {
            if (format == null)
                throw new ArgumentNullException("format");
            m_fontName = format.FontName();
            m_size = format.Size();
            m_bold = format.IsBold();
            m_italic = format.IsItalic();
            m_strikethrough = format.IsStrikeout();
            if (format.IsSuperscript())
                m_verticalAlignment = FontVertialAlignmentType.Superscript;
            else if (format.IsSubscript())
                m_verticalAlignment = FontVertialAlignmentType.Subscript;
            m_charSet = format.CharSet;
            m_family = format.FontFamily;
            int colorIndex = format.MeasuredWidth();
            m_color = new OColor(ColorType.Known, colorIndex);
            m_color.IsAuto = colorIndex == 32767;
        }

        // A copy of another font, in the same workbook font list.
        public XlsFont(IFont basedOn)
            : this(GetApplication(basedOn), GetParent(basedOn))
        {
            XlsFont font = basedOn as XlsFont;
            if (font == null && basedOn is IInternalFont)
                font = ((IInternalFont)basedOn).Font;
            if (font != null)
            {
                font.CopyTo(this);
                m_index = -1;
                return;
            }
            m_fontName = basedOn.FontName;
            m_size = basedOn.Size;
            m_bold = basedOn.IsBold;
            m_italic = basedOn.IsItalic;
            m_strikethrough = basedOn.IsStrikethrough;
            m_strikeType = basedOn.StrikethroughType;
            m_underline = basedOn.Underline;
            m_verticalAlignment = basedOn.VerticalAlignment;
            if (!basedOn.IsAutoColor)
                m_color = new OColor(basedOn.Color);
        }

        private static IApplicationContext GetApplication(IFont font)
        {
            if (font == null)
                throw new ArgumentNullException("basedOn");
            XlsObject obj = font as XlsObject;
            return obj != null ? obj.AppImplementation : null;
        }

        private static object GetParent(IFont font)
        {
            XlsObject obj = font as XlsObject;
            return obj != null ? obj.Parent : null;
        }

        internal XlsWorkbook ParentWorkbook
        {
            get { return FindParent(typeof(XlsWorkbook), true) as XlsWorkbook; }
        }

        #region IFont

        public string FontName
        {
            get { return m_fontName; }
            set { m_fontName = value; }
        }

        public double Size
        {
            get { return m_size; }
            set
            {
                if (value < 1 || value > 409)
                    throw new ArgumentOutOfRangeException("Size");
                m_size = value;
            }
        }

        public bool IsBold
        {
            get { return m_bold; }
            set { m_bold = value; }
        }

        public bool IsItalic
        {
            get { return m_italic; }
            set { m_italic = value; }
        }

        public bool IsStrikethrough
        {
            get { return m_strikethrough; }
            set { m_strikethrough = value; }
        }

        // The xlsx strike type ("sngStrike"/"dblStrike") kept as read; null = plain strikethrough.
        public string StrikethroughType
        {
            get { return m_strikeType; }
            set { m_strikeType = value; }
        }

        public bool IsSubscript
        {
            get { return m_verticalAlignment == FontVertialAlignmentType.Subscript; }
            set
            {
                if (value)
                    m_verticalAlignment = FontVertialAlignmentType.Subscript;
                else if (m_verticalAlignment == FontVertialAlignmentType.Subscript)
                    m_verticalAlignment = FontVertialAlignmentType.Baseline;
            }
        }

        public bool IsSuperscript
        {
            get { return m_verticalAlignment == FontVertialAlignmentType.Superscript; }
            set
            {
                if (value)
                    m_verticalAlignment = FontVertialAlignmentType.Superscript;
                else if (m_verticalAlignment == FontVertialAlignmentType.Superscript)
                    m_verticalAlignment = FontVertialAlignmentType.Baseline;
            }
        }

        public FontUnderlineType Underline
        {
            get { return m_underline; }
            set { m_underline = value; }
        }

        public FontVertialAlignmentType VerticalAlignment
        {
            get { return m_verticalAlignment; }
            set { m_verticalAlignment = value; }
        }

        public bool IsAutoColor
        {
            get { return m_color.IsAuto; }
        }

        public Color Color
        {
            get
            {
                XlsWorkbook book = ParentWorkbook;
                if (book == null)
                    return m_color.ColorType == ColorType.RGB ? Color.FromArgb(m_color.Value) : Color.Black;
                return m_color.ToDrawingColor(book);
            }
            set
            {
                m_color.ApplyDrawingColor(value);
                m_color.IsAuto = false;
            }
        }

        public ExcelColors KnownColor
        {
            get
            {
                XlsWorkbook book = ParentWorkbook;
                if (book == null || m_color.ColorType == ColorType.Known)
                    return (ExcelColors)m_color.Value;
                return m_color.ResolveKnownColor(book);
            }
            set
            {
                m_color.ApplyKnownColor(value, true);
                m_color.IsAuto = false;
            }
        }

        #endregion

        #region Workbook font

        public OColor OColor
        {
            get { return m_color; }
        }

        // Place in the workbook font list (-1 while not in it).
        public int Index
        {
            get { return m_index; }
            set { m_index = value; }
        }

        XlsFont IInternalFont.Font
        {
            get { return this; }
        }

        // Character set of the file's font record (1 = default).
        public int CharSet
        {
            get { return m_charSet; }
            set { m_charSet = value; }
        }

        // Pitch and family byte of the font record.
        public int Family
        {
            get { return m_family; }
            set { m_family = value; }
        }

        // Theme font scheme of xlsx ("major"/"minor"), null when none.
        public string Scheme
        {
            get { return m_scheme; }
            set { m_scheme = value; }
        }

        public bool MacOSShadow { get; set; }

        public bool MacOSOutlineFont { get; set; }

        // The font name was given by the file's a:latin typeface, not taken from the theme.
        internal bool HasCustomFontName { get; set; }

        // Text run properties of chart/shape text (a:rPr) kept beside the font.
        internal TextSettings TextSettings { get; set; }

        internal string Language { get; set; }

        internal bool HasLatin { get; set; }

        internal bool HasComplexScripts { get; set; }

        internal bool HasEastAsianFont { get; set; }

        internal string ActualFontName { get; set; }

        internal bool HasUnderLineFill { get; set; }

        internal string UnderLineType { get; set; }

        internal Color UnderLineColor { get; set; }

        #endregion

        #region Measure

        // Size of the text in pixels, as the column widths measure it (maximum digit width).
        internal SizeF MeasureString(string text)
        {
            using (Font font = CreateNativeFont())
            using (Bitmap bitmap = new Bitmap(1, 1))
            using (Graphics graphics = Graphics.FromImage(bitmap))
            {
                graphics.PageUnit = GraphicsUnit.Pixel;
                return graphics.MeasureString(text, font, PointF.Empty, StringFormat.GenericTypographic);
            }
        }

        internal SizeF MeasureCharacter(char character)
        {
            return MeasureString(character.ToString());
        }

        public Font GenerateNativeFont()
        {
            return CreateNativeFont();
        }

        // Each change is made on the font itself, so there is nothing to hold back between these two.
        public void BeginUpdate()
        {
        }

        public void EndUpdate()
        {
        }

        private Font CreateNativeFont()
        {
            FontStyle style = FontStyle.Regular;
            if (m_bold)
                style |= FontStyle.Bold;
            if (m_italic)
                style |= FontStyle.Italic;
            if (m_strikethrough)
                style |= FontStyle.Strikeout;
            if (m_underline != FontUnderlineType.None)
                style |= FontStyle.Underline;
            return new Font(string.IsNullOrEmpty(m_fontName) ? DefaultFontName : m_fontName, (float)m_size, style, GraphicsUnit.Point);
        }

        #endregion

        #region Copy

        object ICloneable.Clone()
        {
            return Clone();
        }

        // A copy with the same parent, not in the font list.
        public XlsFont Clone()
        {
            return Clone(Parent);
        }

        public XlsFont Clone(object parent)
        {
            XlsFont result = (XlsFont)MemberwiseClone();
            result.SetParent(parent);
            result.m_color = m_color.Clone();
            result.m_index = -1;
            return result;
        }

        // Copies every property of this font into target; target keeps its place in the list.
        internal void CopyTo(XlsFont target)
        {
            if (target == null)
                throw new ArgumentNullException("target");
            target.m_fontName = m_fontName;
            target.m_size = m_size;
            target.m_bold = m_bold;
            target.m_italic = m_italic;
            target.m_strikethrough = m_strikethrough;
            target.m_strikeType = m_strikeType;
            target.m_underline = m_underline;
            target.m_verticalAlignment = m_verticalAlignment;
            target.m_color = m_color.Clone();
            target.m_charSet = m_charSet;
            target.m_family = m_family;
            target.m_scheme = m_scheme;
            target.MacOSShadow = MacOSShadow;
            target.MacOSOutlineFont = MacOSOutlineFont;
            target.HasCustomFontName = HasCustomFontName;
            target.TextSettings = TextSettings;
            target.Language = Language;
            target.HasLatin = HasLatin;
            target.HasComplexScripts = HasComplexScripts;
            target.HasEastAsianFont = HasEastAsianFont;
            target.ActualFontName = ActualFontName;
            target.HasUnderLineFill = HasUnderLineFill;
            target.UnderLineType = UnderLineType;
            target.UnderLineColor = UnderLineColor;
        }

        // Same look as other (what the font list compares before adding a font).
        internal bool IsSameFont(XlsFont other)
        {
            return other != null
                && string.Equals(m_fontName, other.m_fontName, StringComparison.Ordinal)
                && m_size == other.m_size
                && m_bold == other.m_bold
                && m_italic == other.m_italic
                && m_strikethrough == other.m_strikethrough
                && m_strikeType == other.m_strikeType
                && m_underline == other.m_underline
                && m_verticalAlignment == other.m_verticalAlignment
                && m_color == other.m_color
                && m_color.IsAuto == other.m_color.IsAuto
                && m_charSet == other.m_charSet
                && m_family == other.m_family
                && m_scheme == other.m_scheme
                && MacOSShadow == other.MacOSShadow
                && MacOSOutlineFont == other.MacOSOutlineFont;
        }

        // Font index after the font list was rebuilt: the new index from the map, the old one when unmapped.
        internal static int MapFontIndex(int index, Dictionary<int, int> newIndexes, ExcelParseOptions options)
        {
            int result;
            if (newIndexes != null && newIndexes.TryGetValue(index, out result))
                return result;
            return index;
        }

        #endregion
    }
}
