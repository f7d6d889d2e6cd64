// Written from its callers (ShapeXmlReader.ReadShapeProperties/.ParseBevelType/.ReadShadowElement, ChartEffectParser.9/.10, ChartTextAreaWriter.WriteChartFillBorder/.WriteShadow/.ElementAttributes/.WriteLineJoin, ErrorBars, XlsShape, the chart
// frame/data-format gaps): the DrawingML shadow (a:outerShdw / a:innerShdw / perspective shadow) and 3-D format (a:sp3d, a:scene3d) of a
// chart element or shape, their preset enums, and the shape-fill interface the fill readers and writers use.
using System.Drawing;
using MellaRio.Core.Interfaces;
using MellaRio.Core.Spreadsheet;

namespace MellaRio
{
    // 0: no outer shadow; 1..9: the rows of ChartTextAreaWriter.LinePatternLabelsB (value = row + 1). The rows' names are not known
    // from the code (its preset strings are hidden), so only the names callers use are declared.
    public enum XLSXChartShadowOuterType
    {
        None = 0,
        NoShadow = None
    }

    // 0: no inner shadow; 1..9: the rows of ChartTextAreaWriter.LinePatternLabelsC (value = row + 1).
    public enum XLSXChartShadowInnerType
    {
        None = 0,
        NoShadow = None,
        // what the readers give a custom inner shadow; no table gives its row, so it takes the first one
        InsideBottom
    }

    // 0: none; the rows of ChartTextAreaWriter.EffectValues (value = row)
    public enum XLSXChartPrespectiveType
    {
        None = 0,
        NoShadow = None
    }

    // ECMA-376 ST_BevelPresetType; 0: none, then the 13 rows of ChartTextAreaWriter.LinePatternLabelsE (value = row)
    public enum XLSXChartBevelType
    {
        None,
        RelaxedInset,
        Circle,
        Slope,
        Cross,
        Angle,
        SoftRound,
        Convex,
        CoolSlant,
        Divot,
        Riblet,
        HardEdge,
        ArtDeco
    }

    // ECMA-376 ST_PresetMaterialType without the legacy kinds; 0: none, then the 11 rows of ChartTextAreaWriter.LinePatternLabelsF
    // (value = row + 1)
    public enum XLSXChartMaterialType
    {
        None,
        Matte,
        Plastic,
        Metal,
        WarmMatte,
        TranslucentPowder,
        Powder,
        DarkEdge,
        SoftEdge,
        Clear,
        Flat,
        SoftMetal
    }

    // ECMA-376 ST_LightRigType without the legacy kinds: the 15 rows of ChartTextAreaWriter.LightingNames (value = row)
    public enum XLSXChartLightingType
    {
        ThreePoint,
        Balanced,
        Soft,
        Harsh,
        Flood,
        Contrasting,
        Morning,
        Sunrise,
        Sunset,
        Chilly,
        Freezing,
        Flat,
        TwoPoint,
        Glow,
        BrightRoom
    }

    // the shadow of a chart element or shape: one preset kind (outer, inner or perspective) and, for a custom style, its own values
    // (Blur and Distance in points, Angle in degrees, Size in percent, Transparency in percent)
    public class ChartShadow : XlsObject, IShadow
    {
        private XLSXChartShadowOuterType m_outerType;
        private XLSXChartShadowInnerType m_innerType;
        private XLSXChartPrespectiveType m_prespectiveType;
        private bool m_hasCustomStyle;
        private int m_blur;
        private int m_size;
        private int m_distance;
        private int m_angle;
        private int m_transparency;
        private Color m_color;

        internal ChartShadow(IApplicationContext application, object parent)
            : base(application, parent)
        {
        }

        public XLSXChartShadowOuterType ShadowOuterType
        {
            get { return m_outerType; }
            set { m_outerType = value; }
        }

        public XLSXChartShadowInnerType ShadowInnerType
        {
            get { return m_innerType; }
            set { m_innerType = value; }
        }

        public XLSXChartPrespectiveType ShadowPrespectiveType
        {
            get { return m_prespectiveType; }
            set { m_prespectiveType = value; }
        }

        public bool HasCustomStyle
        {
            get { return m_hasCustomStyle; }
            set { m_hasCustomStyle = value; }
        }

        public int Blur
        {
            get { return m_blur; }
            set { m_blur = value; }
        }

        public int Size
        {
            get { return m_size; }
            set { m_size = value; }
        }

        public int Distance
        {
            get { return m_distance; }
            set { m_distance = value; }
        }

        public int Angle
        {
            get { return m_angle; }
            set { m_angle = value; }
        }

        public int Transparency
        {
            get { return m_transparency; }
            set { m_transparency = value; }
        }

        public Color Color
        {
            get { return m_color; }
            set { m_color = value; }
        }

        internal ChartShadow Clone(object parent)
        {
            ChartShadow result = (ChartShadow)MemberwiseClone();
            result.SetParent(parent);
            return result;
        }
    }

    // the 3-D format of a chart element or shape: top and bottom bevel, material and lighting
    public class Format3D : XlsObject, IFormat3D
    {
        private XLSXChartBevelType m_bevelTop;
        private XLSXChartBevelType m_bevelBottom;
        private XLSXChartMaterialType m_material;
        private XLSXChartLightingType m_lighting;

        internal Format3D(IApplicationContext application, object parent)
            : base(application, parent)
        {
        }

        public XLSXChartBevelType BevelTopType
        {
            get { return m_bevelTop; }
            set { m_bevelTop = value; }
        }

        public XLSXChartBevelType BevelBottomType
        {
            get { return m_bevelBottom; }
            set { m_bevelBottom = value; }
        }

        public XLSXChartMaterialType MaterialType
        {
            get { return m_material; }
            set { m_material = value; }
        }

        public XLSXChartLightingType LightingType
        {
            get { return m_lighting; }
            set { m_lighting = value; }
        }

        internal Format3D Clone(object parent)
        {
            Format3D result = (Format3D)MemberwiseClone();
            result.SetParent(parent);
            return result;
        }
    }
}

namespace MellaRio.Core.Interfaces
{
    public interface IShadow
    {
        XLSXChartShadowOuterType ShadowOuterType { get; set; }
        XLSXChartShadowInnerType ShadowInnerType { get; set; }
        XLSXChartPrespectiveType ShadowPrespectiveType { get; set; }
        bool HasCustomStyle { get; set; }
        int Blur { get; set; }
        int Size { get; set; }
        int Distance { get; set; }
        int Angle { get; set; }
        int Transparency { get; set; }
        Color Color { get; set; }
    }

    public interface IFormat3D
    {
        XLSXChartBevelType BevelTopType { get; set; }
        XLSXChartBevelType BevelBottomType { get; set; }
        XLSXChartMaterialType MaterialType { get; set; }
        XLSXChartLightingType LightingType { get; set; }
    }
}

namespace MellaRio.Core
{
    // the fill of a shape or chart element (solid, pattern, gradient, texture or picture), as the fill readers and the spPr writers use it
    public interface IShapeFill
    {
        ShapeFillType FillType { get; set; }
        Color ForeColor { get; set; }
        Color BackColor { get; set; }
        OColor GetForeColorObject();
        OColor GetBackColorObject();
        // 0 (opaque) .. 1 (clear); a gradient's transparency at its start and end
        double Transparency { get; set; }
        double TransparencyFrom { get; set; }
        double TransparencyTo { get; set; }
        GradientPatternType Pattern { get; set; }
        GradientColorType GradientColorType { get; set; }
        GradientStyleType GradientStyle { get; set; }
        GradientVariantsType GradientVariant { get; set; }
        double GradientDegree { get; set; }
        GradientTextureType Texture { get; set; }
        GradientPresetType PresetGradientType { get; }
        Image Picture { get; }
        string PictureName { get; }
        void PresetGradient(GradientPresetType type);
        void CustomPicture(Image image, string name);
        void CustomTexture(Image image, string name);
    }
}
