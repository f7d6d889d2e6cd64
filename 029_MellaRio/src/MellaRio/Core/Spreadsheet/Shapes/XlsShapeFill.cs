// Written from its callers (XlsShape, XlsInterior, GradientShapeFill, ExtendedFormat2/XlsExtendedFormat, WorksheetXmlReader.30, ShapeXmlReader.ReadShapeFill/.ReadShadowElement/.ResolveStyle,
// ShapeXmlWriter3/.2, ChartTextAreaWriter.WriteLineJoin, ChartEffectParser.10/.11, XlsWorkbook.SetPaletteColor): the fill of a drawing shape or cell gradient, read from and
// written to the MS-ODRAW fill style property set (ids 0x0180-0x01BF).
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using MellaRio.Core.Interfaces;

namespace MellaRio.Core.Spreadsheet.Shapes
{
    internal class XlsShapeFill : XlsObject, IShapeFill, IGradient, FillFormat4
    {
        // the background of a comment (palette index 80)
        internal static readonly Color DEF_COMENT_PARSE_COLOR = Color.FromArgb(255, 255, 225);

        // a:fillToRect of the four "from corner" shading variants (ECMA-376 a:path; l, t, r, b in 1/1000 percent)
        internal static readonly Rectangle[] dcn = new Rectangle[]
        {
            Rectangle.FromLTRB(0, 0, 100000, 100000),
            Rectangle.FromLTRB(100000, 0, 0, 100000),
            Rectangle.FromLTRB(0, 100000, 100000, 0),
            Rectangle.FromLTRB(100000, 100000, 0, 0)
        };

        internal static readonly Rectangle[] dad = dcn;

        // a:fillToRect of the "from center" shading
        internal static readonly Rectangle dcm = Rectangle.FromLTRB(50000, 50000, 50000, 50000);

        internal static readonly Rectangle fromCenter = dcm;

        // MS-ODRAW fillOpacity / fillBackOpacity: 16.16 fixed point, 0x10000 = opaque
        private const double OpacityUnit = 65536.0;
        // MS-ODRAW OfficeArtCOLORREF flag byte: fSchemeIndex (the low byte is a palette index)
        private const uint PaletteIndexFlag = 0x08000000;
        // MS-ODRAW fill style boolean properties: fFilled and its use bit fUsefFilled
        private const uint FilledBit = 0x00000010;
        private const uint UseFilledBit = 0x00100000;

        private ShapeFillType m_fillType = ShapeFillType.SolidColor;
        private OColor m_foreColor = new OColor(Color.White);
        private OColor m_backColor = new OColor(Color.White);
        private double m_transparency;
        private double m_transparencyFrom;
        private double m_transparencyTo;
        private GradientPatternType m_pattern;
        private GradientColorType m_gradientColorType;
        private GradientStyleType m_gradientStyle;
        private GradientVariantsType m_gradientVariant = GradientVariantsType.ShadingVariants1;
        private double m_gradientDegree;
        private GradientTextureType m_texture;
        private GradientPresetType m_presetGradient;
        private Image m_picture;
        private string m_pictureName;
        private bool m_visible = true;
        private bool m_tile;
        private bool m_isGradientSupported = true;
        private GradientStops m_gradientStops;
        private GradientStops m_preservedGradient;
        private PicTile m_picTile;
        private PicStretch m_picStretch;
        private uint m_fillBooleans;
        // the fill options this class keeps as read (blip, angle, focus, ...), written back unchanged
        private List<OptionTable.OptionEntry> m_otherOptions = new List<OptionTable.OptionEntry>();

        internal XlsShapeFill(IApplicationContext application, object parent)
            : base(application, parent)
        {
        }

        internal XlsShapeFill(IApplicationContext application, object parent, ShapeFillType fillType)
            : base(application, parent)
        {
            m_fillType = fillType;
        }

        private IWorkbook Book
        {
            get { return FindParent(typeof(XlsWorkbook), true) as IWorkbook; }
        }

        public bool Visible
        {
            get { return m_visible; }
            set { m_visible = value; }
        }

        public ShapeFillType FillType
        {
            get { return m_fillType; }
            set { m_fillType = value; }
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

        public OColor ForeColorObject
        {
            get { return m_foreColor; }
        }

        public OColor BackColorObject
        {
            get { return m_backColor; }
        }

        public ExcelColors ForeKnownColor
        {
            get { return m_foreColor.ResolveKnownColor(Book); }
            set { m_foreColor.SetKnownColorValue(value); }
        }

        public ExcelColors BackKnownColor
        {
            get { return m_backColor.ResolveKnownColor(Book); }
            set { m_backColor.SetKnownColorValue(value); }
        }

        public OColor GetForeColorObject()
        {
            return m_foreColor;
        }

        public OColor GetBackColorObject()
        {
            return m_backColor;
        }

        public double Transparency
        {
            get { return m_transparency; }
            set { m_transparency = value; }
        }

        public double TransparencyFrom
        {
            get { return m_transparencyFrom; }
            set { m_transparencyFrom = value; }
        }

        public double TransparencyTo
        {
            get { return m_transparencyTo; }
            set { m_transparencyTo = value; }
        }

        public GradientPatternType Pattern
        {
            get { return m_pattern; }
            set
            {
                m_pattern = value;
                m_fillType = ShapeFillType.Pattern;
            }
        }

        public GradientColorType GradientColorType
        {
            get { return m_gradientColorType; }
            set { m_gradientColorType = value; }
        }

        public GradientStyleType GradientStyle
        {
            get { return m_gradientStyle; }
            set { m_gradientStyle = value; }
        }

        public GradientVariantsType GradientVariant
        {
            get { return m_gradientVariant; }
            set { m_gradientVariant = value; }
        }

        public double GradientDegree
        {
            get { return m_gradientDegree; }
            set { m_gradientDegree = value; }
        }

        public GradientTextureType Texture
        {
            get { return m_texture; }
            set
            {
                m_texture = value;
                m_fillType = ShapeFillType.Texture;
            }
        }

        public GradientPresetType PresetGradientType
        {
            get { return m_presetGradient; }
        }

        public Image Picture
        {
            get { return m_picture; }
        }

        public string PictureName
        {
            get { return m_pictureName; }
        }

        public bool Tile
        {
            get { return m_tile; }
            set { m_tile = value; }
        }

        public GradientStops PreservedGradient
        {
            get { return m_preservedGradient; }
            set { m_preservedGradient = value; }
        }

        public bool IsGradientSupported
        {
            get { return m_isGradientSupported; }
            set { m_isGradientSupported = value; }
        }

        public GradientStops GradientStops
        {
            get { return m_gradientStops; }
            set { m_gradientStops = value; }
        }

        public PicTile PicTile
        {
            get { return m_picTile; }
            set { m_picTile = value; }
        }

        public PicStretch PicStretch
        {
            get { return m_picStretch; }
            set { m_picStretch = value; }
        }

        public void PresetGradient(GradientPresetType type)
        {
            m_presetGradient = type;
            m_gradientColorType = GradientColorType.Preset;
            m_fillType = ShapeFillType.Gradient;
            m_gradientStops = ddm(type);
        }

        public void CustomPicture(Image image, string name)
        {
            m_picture = image;
            m_pictureName = name;
            m_fillType = ShapeFillType.Picture;
        }

        public void CustomTexture(Image image, string name)
        {
            m_picture = image;
            m_pictureName = name;
            m_fillType = ShapeFillType.Texture;
        }

        public void TwoColorGradient()
        {
            m_gradientColorType = GradientColorType.TwoColor;
            m_fillType = ShapeFillType.Gradient;
        }

        public void TwoColorGradient(GradientStyleType style, GradientVariantsType variant)
        {
            TwoColorGradient();
            m_gradientStyle = style;
            m_gradientVariant = variant;
        }

        // 0 when the other gradient has the same colors, style and variant
        public int CompareTo(IGradient gradient)
        {
            if (gradient == null)
                return 1;
            if (m_foreColor != gradient.ForeColorObject || m_backColor != gradient.BackColorObject
                || m_gradientStyle != gradient.GradientStyle || m_gradientVariant != gradient.GradientVariant)
                return 1;
            return 0;
        }

        public override int GetHashCode()
        {
            return m_foreColor.GetHashCode() ^ m_backColor.GetHashCode() ^ m_gradientStyle.GetHashCode() ^ m_gradientVariant.GetHashCode();
        }

        public XlsShapeFill Clone(object parent)
        {
            XlsShapeFill result = (XlsShapeFill)MemberwiseClone();
            result.SetParent(parent);
            result.m_foreColor = m_foreColor.Clone();
            result.m_backColor = m_backColor.Clone();
            if (m_gradientStops != null)
                result.m_gradientStops = m_gradientStops.Clone();
            if (m_preservedGradient != null)
                result.m_preservedGradient = m_preservedGradient.Clone();
            result.m_otherOptions = new List<OptionTable.OptionEntry>();
            for (int i = 0; i < m_otherOptions.Count; i++)
                result.m_otherOptions.Add((OptionTable.OptionEntry)m_otherOptions[i].Clone());
            return result;
        }

        // reads one option of the fill style property set; false when the option is not a fill option
        internal bool ParseOption(OptionTable.OptionEntry option)
        {
            if (option == null)
                throw new ArgumentNullException("option");
            int id = (int)option.Id;
            if (id < (int)MsoOptions.FillType || id > (int)MsoOptions.NoFillHitTest)
                return false;

            switch (option.Id)
            {
                case MsoOptions.FillType:
                    // MS-ODRAW MSOFILLTYPE: 0..3 as ShapeFillType, 4..8 the shade (gradient) kinds
                    if (Enum.IsDefined(typeof(ShapeFillType), (int)option.Value))
                        m_fillType = (ShapeFillType)option.Value;
                    else if (option.Value <= 8)
                        m_fillType = ShapeFillType.Gradient;
                    else
                        m_fillType = ShapeFillType.SolidColor;
                    break;
                case MsoOptions.ForeColor:
                    m_foreColor = ReadColor(option.Value);
                    break;
                case MsoOptions.BackColor:
                    m_backColor = ReadColor(option.Value);
                    break;
                case MsoOptions.Transparency:
                    m_transparency = 1.0 - option.Value / OpacityUnit;
                    m_transparencyFrom = m_transparency;
                    break;
                case MsoOptions.GradientTransparency:
                    m_transparencyTo = 1.0 - option.Value / OpacityUnit;
                    break;
                case MsoOptions.NoFillHitTest:
                    m_fillBooleans = option.Value;
                    if ((option.Value & UseFilledBit) != 0)
                        m_visible = (option.Value & FilledBit) != 0;
                    break;
                default:
                    m_otherOptions.Add(option);
                    break;
            }
            return true;
        }

        // writes the fill into the shape's option table
        internal OptionTable SerializeOptions(OptionTable options)
        {
            if (options == null)
                throw new ArgumentNullException("options");

            AddOption(options, MsoOptions.FillType, (uint)m_fillType);
            AddOption(options, MsoOptions.ForeColor, WriteColor(m_foreColor));
            if (m_transparency != 0)
                AddOption(options, MsoOptions.Transparency, (uint)((1.0 - m_transparency) * OpacityUnit));
            AddOption(options, MsoOptions.BackColor, WriteColor(m_backColor));
            if (m_transparencyTo != 0)
                AddOption(options, MsoOptions.GradientTransparency, (uint)((1.0 - m_transparencyTo) * OpacityUnit));
            for (int i = 0; i < m_otherOptions.Count; i++)
                options.InsertSorted((OptionTable.OptionEntry)m_otherOptions[i].Clone());

            uint booleans = m_fillBooleans | UseFilledBit;
            booleans = m_visible ? booleans | FilledBit : booleans & ~FilledBit;
            AddOption(options, MsoOptions.NoFillHitTest, booleans);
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

        // The texture and pattern bitmaps ("GradientTextures"n, "GradientPattern"n) are resources that do not ship with
        // the library: there is no data to give.
        internal static byte[] GetResData(string name)
        {
            return null;
        }

        // writes the BITMAPFILEHEADER of the device-independent bitmap that follows the resource's 25-byte head
        internal static void WriteBitmapHeader(Stream stream, byte[] data)
        {
            if (stream == null)
                throw new ArgumentNullException("stream");
            if (data == null)
                throw new ArgumentNullException("data");

            const int ResourceHead = 25;
            const int FileHeaderSize = 14;
            int headerSize = BitConverter.ToInt32(data, ResourceHead);
            int bitCount = BitConverter.ToInt16(data, ResourceHead + 14);
            int colorsUsed = BitConverter.ToInt32(data, ResourceHead + 32);
            if (colorsUsed == 0 && bitCount <= 8)
                colorsUsed = 1 << bitCount;

            BinaryWriter writer = new BinaryWriter(stream);
            writer.Write((byte)'B');
            writer.Write((byte)'M');
            writer.Write(FileHeaderSize + data.Length - ResourceHead);
            writer.Write(0);
            writer.Write(FileHeaderSize + headerSize + colorsUsed * 4);
            writer.Flush();
        }

        internal static void WriteImageHeader(Stream stream, byte[] data)
        {
            WriteBitmapHeader(stream, data);
        }

        internal static void ddm(Stream stream, byte[] data)
        {
            WriteBitmapHeader(stream, data);
        }

        // The stops of the preset gradients: the library holds no table of their colors, so a preset gives an empty stop list.
        internal static GradientStops ddm(GradientPresetType type)
        {
            return new GradientStops();
        }

        internal static GradientStops getPresetGradientStops(GradientPresetType type)
        {
            return ddm(type);
        }
    }
}
