// Written from its callers (ChartTextAreaWriter.WriteLineJoin: the picture and texture fill of a chart element's c:spPr,
// a:blipFill with a:blip r:embed, a:tile or a:stretch/a:fillRect, and the line join; PicTile and ShapeXmlReader.ReadPicTile read the
// tile alignment): the names that writer uses, only values whose name and use match an ECMA-376 Part 1 DrawingML literal
// (20.1.8.14 blipFill, 20.1.8.13 blip, 20.1.8.58 tile, 20.1.8.56 stretch, 20.1.10.53 ST_RectAlignment, 20.1.10.86
// ST_TileFlipMode); OfficeKeyWord.ARG_WRITER is the parameter name its ArgumentNullException gives, by the constant's
// name. The element "namespaces" are the prefix letters, as ChartTextAreaWriter.WriteChartFillBorder passes "a" and "c" in the same place.
namespace MellaRio.Core.Spreadsheet.Shapes
{
    // ST_RectAlignment, in the order of the specification
    public enum RectAlignmentType
    {
        TopLeft,
        Top,
        TopRight,
        Left,
        Center,
        Right,
        BottomLeft,
        Bottom,
        BottomRight
    }
}

// a:round, a:bevel, a:miter (CT_LineJoinProperties)
internal enum XLSXBorderJoinType
{
    Round,
    Bevel,
    Mitter
}

internal partial class ChartTextAreaWriter
{
    private const string _constElmPrefixA = "a";
    private const string _constOfficeRelationPrefix = "r";
}

internal static class OfficeKeyWord
{
    internal const string ARG_WRITER = "writer";
    internal const string ELEMENT_BLIP = "blip";
    internal const string ELEMENT_TILE = "tile";
    internal const string ATTR_TX = "tx";
    internal const string ATTR_TY = "ty";
    internal const string ATTR_SX = "sx";
    internal const string ATTR_SY = "sy";
    internal const string ATTR_ALGN = "algn";
    internal const string ATTR_L = "l";
    internal const string ATTR_T = "t";
    internal const string ATTR_R = "r";
    internal const string ATTR_B = "b";
    internal const string VALUE_TL = "tl";
    internal const string VALUE_T = "t";
    internal const string VALUE_TR = "tr";
    internal const string VALUE_L = "l";
    internal const string VALUE_CTR = "ctr";
    internal const string VALUE_R = "r";
    internal const string VALUE_BL = "bl";
    internal const string VALUE_B = "b";
    internal const string VALUE_BR = "br";
}

internal static class SharedKeyWords
{
    internal const string ELEMENT_BLIPFILL = "blipFill";
    internal const string ELEMENT_STRETCH = "stretch";
    internal const string ELEMENT_FILLRECT = "fillRect";
    // r:embed
    internal const string ATTR_RELEMBED = "embed";
    internal const string ATTR_FLIP = "flip";
    internal const string ATTR_VALUE_X = "x";
    internal const string ATTR_VALUE_Y = "y";
    internal const string ATTR_VALUE_XY = "xy";
}
