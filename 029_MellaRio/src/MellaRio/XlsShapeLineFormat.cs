// Written from its callers (XlsShape, XlsLineShape, ShapeXmlWriter/.2/3/3.2, TextBoxXmlParser, ShapeXmlParser, TextBoxShapeXmlWriter,
// RadioButtonWriter, ShapeXmlSerializer): the outline of a drawing shape, read from and written to the MS-ODRAW line style property
// set (ids 0x01C0-0x01FF); the pattern of XlsShapeFill's property reader.
using System;
using System.Collections.Generic;
using System.Drawing;
using MellaRio.Core.Interfaces;

namespace MellaRio
{
    // ECMA-376 ST_CompoundLine (a:ln cmpd) in its order; the callers cast ShapeLineStyleType to it, so the values are that enum's
    public enum XLSXShapeLineStyle
    {
        sng = 1,
        dbl = 2,
        thickThin = 3,
        thinThick = 4,
        tri = 5
    }
}

namespace MellaRio.Core
{
    public interface IShapeLineFormat
    {
        double Weight { get; set; }
        Color ForeColor { get; set; }
        Color BackColor { get; set; }
        ShapeLineStyleType Style { get; set; }
        ShapeDashLineStyleType DashStyle { get; set; }
        double Transparency { get; set; }
        GradientPatternType Pattern { get; set; }
        bool HasPattern { get; set; }
        bool Visible { get; set; }
        ShapeArrowStyleType BeginArrowHeadStyle { get; set; }
        ShapeArrowStyleType EndArrowHeadStyle { get; set; }
        ShapeArrowWidthType BeginArrowheadWidth { get; set; }
        ShapeArrowWidthType EndArrowheadWidth { get; set; }
        ShapeArrowLengthType BeginArrowheadLength { get; set; }
        ShapeArrowLengthType EndArrowheadLength { get; set; }
    }
}

namespace MellaRio.Core.Spreadsheet.Shapes
{
    internal class XlsShapeLineFormat : XlsObject, IShapeLineFormat
    {
        // MS-ODRAW lineWidth is in EMUs: 12700 to the point
        private const double EmuPerPoint = 12700.0;
        // MS-ODRAW lineOpacity: 16.16 fixed point, 0x10000 = opaque
        private const double OpacityUnit = 65536.0;
        // MS-ODRAW OfficeArtCOLORREF flag byte: fSchemeIndex (the low byte is a palette index)
        private const uint PaletteIndexFlag = 0x08000000;
        // MS-ODRAW line style boolean properties: fLine and its use bit fUsefLine
        private const uint LineBit = 0x00000008;
        private const uint UseLineBit = 0x00080000;

        // MS-ODRAW defaults: lineWidth 9525 EMUs (0.75 pt), lineColor black, lineBackColor white, lineStyle simple
        private double m_weight = 0.75;
        private OColor m_foreColor = new OColor(Color.Black);
        private OColor m_backColor = new OColor(Color.White);
        private ShapeLineStyleType m_style = ShapeLineStyleType.LineSingle;
        private ShapeDashLineStyleType m_dashStyle = ShapeDashLineStyleType.Solid;
        private double m_transparency;
        private GradientPatternType m_pattern;
        private bool m_hasPattern;
        private bool m_visible = true;
        private bool m_noFill;
        private bool m_isRound;
        private ShapeArrowStyleType m_beginArrowStyle;
        private ShapeArrowStyleType m_endArrowStyle;
        private ShapeArrowWidthType m_beginArrowWidth;
        private ShapeArrowWidthType m_endArrowWidth;
        private ShapeArrowLengthType m_beginArrowLength;
        private ShapeArrowLengthType m_endArrowLength;
        private uint m_lineBooleans;
        // the line options this class keeps as read (pattern blip, join and cap styles, ...), written back unchanged
        private List<OptionTable.OptionEntry> m_otherOptions = new List<OptionTable.OptionEntry>();

        internal XlsShapeLineFormat(IApplicationContext application, object parent)
            : base(application, parent)
        {
        }

        public object Workbook
        {
            get { return FindParent(typeof(XlsWorkbook), true); }
        }

        private IWorkbook Book
        {
            get { return Workbook as IWorkbook; }
        }

        public double Weight
        {
            get { return m_weight; }
            set { m_weight = value; }
        }

        public Color ForeColor
        {
            get { return m_foreColor.ToDrawingColor(Book); }
            set { m_foreColor.ApplyDrawingColor(value); }
        }

        public Color BackColor
        {
            get { return m_backColor.ToDrawingColor(Book); }
            set { m_backColor.ApplyDrawingColor(value); }
        }

        public ShapeLineStyleType Style
        {
            get { return m_style; }
            set { m_style = value; }
        }

        public ShapeDashLineStyleType DashStyle
        {
            get { return m_dashStyle; }
            set { m_dashStyle = value; }
        }

        public double Transparency
        {
            get { return m_transparency; }
            set { m_transparency = value; }
        }

        public GradientPatternType Pattern
        {
            get { return m_pattern; }
            set { m_pattern = value; }
        }

        public bool HasPattern
        {
            get { return m_hasPattern; }
            set { m_hasPattern = value; }
        }

        public bool Visible
        {
            get { return m_visible; }
            set { m_visible = value; }
        }

        // no line colour (a:noFill): the outline is not drawn
        public bool NoFill
        {
            get { return m_noFill; }
            set { m_noFill = value; }
        }

        // round line joins (a:round)
        public bool IsRound
        {
            get { return m_isRound; }
            set { m_isRound = value; }
        }

        public ShapeArrowStyleType BeginArrowHeadStyle
        {
            get { return m_beginArrowStyle; }
            set { m_beginArrowStyle = value; }
        }

        public ShapeArrowStyleType EndArrowHeadStyle
        {
            get { return m_endArrowStyle; }
            set { m_endArrowStyle = value; }
        }

        public ShapeArrowWidthType BeginArrowheadWidth
        {
            get { return m_beginArrowWidth; }
            set { m_beginArrowWidth = value; }
        }

        public ShapeArrowWidthType EndArrowheadWidth
        {
            get { return m_endArrowWidth; }
            set { m_endArrowWidth = value; }
        }

        public ShapeArrowLengthType BeginArrowheadLength
        {
            get { return m_beginArrowLength; }
            set { m_beginArrowLength = value; }
        }

        public ShapeArrowLengthType EndArrowheadLength
        {
            get { return m_endArrowLength; }
            set { m_endArrowLength = value; }
        }

        public XlsShapeLineFormat Clone(object parent)
        {
            XlsShapeLineFormat result = (XlsShapeLineFormat)MemberwiseClone();
            result.SetParent(parent);
            result.m_foreColor = m_foreColor.Clone();
            result.m_backColor = m_backColor.Clone();
            result.m_otherOptions = new List<OptionTable.OptionEntry>();
            for (int i = 0; i < m_otherOptions.Count; i++)
                result.m_otherOptions.Add((OptionTable.OptionEntry)m_otherOptions[i].Clone());
            return result;
        }

        // reads one option of the line style property set; false when the option is not a line option
        internal bool ParseOption(OptionTable.OptionEntry option)
        {
            if (option == null)
                throw new ArgumentNullException("option");
            int id = (int)option.Id;
            if (id < (int)MsoOptions.LineColor || id > (int)MsoOptions.NoLineDrawDash)
                return false;

            switch (option.Id)
            {
                case MsoOptions.LineColor:
                    m_foreColor = ReadColor(option.Value);
                    break;
                case MsoOptions.LineTransparency:
                    m_transparency = 1.0 - option.Value / OpacityUnit;
                    break;
                case MsoOptions.LineBackColor:
                    m_backColor = ReadColor(option.Value);
                    break;
                case MsoOptions.LineWeight:
                    m_weight = option.Value / EmuPerPoint;
                    break;
                case MsoOptions.LineStyle:
                    // MS-ODRAW MSOLINESTYLE starts at 0 (simple), ShapeLineStyleType at 1
                    m_style = (ShapeLineStyleType)(option.Value + 1);
                    break;
                case MsoOptions.LineDashStyle:
                    // MS-ODRAW MSOLINEDASHING has the values of ShapeDashLineStyleType
                    m_dashStyle = (ShapeDashLineStyleType)option.Value;
                    break;
                case MsoOptions.LineStartArrow:
                    m_beginArrowStyle = (ShapeArrowStyleType)option.Value;
                    break;
                case MsoOptions.LineEndArrow:
                    m_endArrowStyle = (ShapeArrowStyleType)option.Value;
                    break;
                case MsoOptions.StartArrowWidth:
                    m_beginArrowWidth = (ShapeArrowWidthType)option.Value;
                    break;
                case MsoOptions.StartArrowLength:
                    m_beginArrowLength = (ShapeArrowLengthType)option.Value;
                    break;
                case MsoOptions.EndArrowWidth:
                    m_endArrowWidth = (ShapeArrowWidthType)option.Value;
                    break;
                case MsoOptions.EndArrowLength:
                    m_endArrowLength = (ShapeArrowLengthType)option.Value;
                    break;
                case MsoOptions.NoLineDrawDash:
                    m_lineBooleans = option.Value;
                    if ((option.Value & UseLineBit) != 0)
                        m_visible = (option.Value & LineBit) != 0;
                    break;
                default:
                    m_otherOptions.Add(option);
                    break;
            }
            return true;
        }

        // writes the line into the shape's option table
        internal OptionTable SerializeOptions(OptionTable options)
        {
            if (options == null)
                throw new ArgumentNullException("options");

            AddOption(options, MsoOptions.LineColor, WriteColor(m_foreColor));
            if (m_transparency != 0)
                AddOption(options, MsoOptions.LineTransparency, (uint)((1.0 - m_transparency) * OpacityUnit));
            AddOption(options, MsoOptions.LineBackColor, WriteColor(m_backColor));
            AddOption(options, MsoOptions.LineWeight, (uint)Math.Round(m_weight * EmuPerPoint));
            AddOption(options, MsoOptions.LineStyle, (uint)m_style - 1);
            AddOption(options, MsoOptions.LineDashStyle, (uint)m_dashStyle);
            AddOption(options, MsoOptions.LineStartArrow, (uint)m_beginArrowStyle);
            AddOption(options, MsoOptions.LineEndArrow, (uint)m_endArrowStyle);
            AddOption(options, MsoOptions.StartArrowWidth, (uint)m_beginArrowWidth);
            AddOption(options, MsoOptions.StartArrowLength, (uint)m_beginArrowLength);
            AddOption(options, MsoOptions.EndArrowWidth, (uint)m_endArrowWidth);
            AddOption(options, MsoOptions.EndArrowLength, (uint)m_endArrowLength);
            for (int i = 0; i < m_otherOptions.Count; i++)
                options.InsertSorted((OptionTable.OptionEntry)m_otherOptions[i].Clone());

            uint booleans = m_lineBooleans | UseLineBit;
            booleans = m_visible ? booleans | LineBit : booleans & ~LineBit;
            AddOption(options, MsoOptions.NoLineDrawDash, booleans);
            return options;
        }

        private static void AddOption(OptionTable options, MsoOptions id, uint value)
        {
            OptionTable.OptionEntry entry = new OptionTable.OptionEntry();
            entry.Id = id;
            entry.Value = value;
            options.InsertSorted(entry);
        }

        // MS-ODRAW OfficeArtCOLORREF: red, green, blue, flags; with fSchemeIndex the red byte is a palette index
        private static OColor ReadColor(uint value)
        {
            byte[] bytes = BitConverter.GetBytes(value);
            if (bytes[3] == 8)
                return new OColor((ExcelColors)bytes[0]);
            return new OColor(Color.FromArgb(bytes[0], bytes[1], bytes[2]));
        }

        private uint WriteColor(OColor color)
        {
            if (color.ColorType == ColorType.Known)
                return (uint)(color.Value & 0xFF) | PaletteIndexFlag;
            Color rgb = color.ToDrawingColor(Book);
            return (uint)(rgb.R | (rgb.G << 8) | (rgb.B << 16));
        }
    }
}
