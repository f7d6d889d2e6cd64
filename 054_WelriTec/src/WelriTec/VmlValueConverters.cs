// Written from its callers: ColorConverter2 is the VML colour parser ColorParser2 (ParseColor = ryo(string));
// ryo(Color) is its FormatColor, hvm the named-colour table ColorNameTable (ColorForName / NameForColor), as in the twin
// ColorStringConverter (out). the EnumConverter2 calls name 055 ShapeEnumConverter, the VML enum converter; below are the
// members it calls that no file declares: DictionaryHelper.AddMappings (= FillMap), LookupTables.FillTypeNames, and its enums, valued
// by [MS-ODRAW] (the Office drawing property values the .doc shape records carry) where the spec fixes them, else fresh.
global using ColorConverter2 = ColorParser2;
using System.Collections;
using System.Collections.Generic;

internal partial class ColorParser2
{
    internal static System.Drawing.Color ryo(string value)
    {
        return ParseColor(value);
    }

    internal static string ryo(System.Drawing.Color color)
    {
        return FormatColor(color);
    }

    internal static System.Drawing.Color hvm(string name)
    {
        return ColorNameTable.ColorForName(name);
    }

    internal static string hvm(System.Drawing.Color color)
    {
        return ColorNameTable.NameForColor(color);
    }
}

internal partial class DictionaryHelper
{
    internal static void AddMappings(object[] pairs, IDictionary map, IDictionary reverseMap)
    {
        FillMap(pairs, map, reverseMap);
    }

    // the other fill routine of DictionaryHelper: keys lower-cased (GetValue(map, string, ..) looks up lower-cased)
    internal static void AddMappingsAlternate(object[] pairs, IDictionary map, IDictionary reverseMap)
    {
        FillMapLowerCase(pairs, map, reverseMap);
    }
}

internal partial class LookupTables
{
    internal static Dictionary<string, int> FillTypeNames;
}

namespace WelriTec
{
    // MSOLINEJOIN
    public enum StrokeJoinStyle { Bevel = 0, Miter = 1, Round = 2 }
    // MSOLINECAP
    public enum StrokeEndCap { Round = 0, Square = 1, Flat = 2 }
    // MSOLINEENDWIDTH
    public enum StrokeArrowWidth { Narrow = 0, Medium = 1, Wide = 2 }
    // MSOLINEENDLENGTH
    public enum StrokeArrowLength { Short = 0, Medium = 1, Long = 2 }
    // VML group editas (no binary value fixes it)
    public enum EditAs { Group = 0, Canvas = 1, OrgChart = 2, Radial = 3, Cycle = 4, stacked = 5, Venn = 6, BullSeye = 7 }
}

namespace WelriTec.Documents
{
    // VML o:OLEObject link types (no binary value fixes it)
    public enum ShapeOleLinkType { Picture = 0, Bitmap = 1, Html = 2, Rtf = 3, Text = 4, Unicode = 5 }
}

namespace WelriTec.Core.DataStreamParser.Escher
{
    // ECMA-376 ST_RectAlignment, in the spec's order
    public enum RectAlignment { TopLeft = 0, Top = 1, TopRight = 2, Left = 3, Center = 4, Right = 5, BottomLeft = 6, Bottom = 7, BottomRight = 8 }
}

namespace WelriTec.Fields.Shape
{
    // scriptLang: 1 = JavaScript
    public enum ScriptLanguage { None = 0, JavaScript = 1 }
    // SG formula sgf values (0x0000-0x0010)
    public enum Operation { Sum = 0, Prod = 1, Mid = 2, Abs = 3, Min = 4, Max = 5, If = 6, Mod = 7, Atan2 = 8, Sin = 9, Cos = 10, CosAtan2 = 11, SinAtan2 = 12, Sqrt = 13, SumAngle = 14, Ellipse = 15, Tan = 16 }
    // MSOGTEXTALIGN (gtextAlign)
    public enum TextPathAlignment { Stretch = 0, Center = 1, Left = 2, Right = 3, LetterJustify = 4, WordJustify = 5 }
    // MSOCXK (cxk)
    public enum ConnectionSiteType { None = 0, Segments = 1, Custom = 2, Rect = 3 }
    // MSOSPCOD (spcod)
    public enum CalloutDropType { Top = 0, Center = 1, Bottom = 2, Specified = 3 }
    // MSOSPCOA (spcoa)
    public enum CalloutAngle { Any = 0, Angle30 = 1, Angle45 = 2, Angle60 = 3, Angle90 = 4 }
    // MSOLINETYPE (lineType)
    public enum LineFillType { Solid = 0, Pattern = 1, Texture = 2, Picture = 3 }
    // MSO3DEXTRUDEPLANE (c3DExtrudePlane)
    public enum PlaneType { XY = 0, ZX = 1, YZ = 2 }
    // MSO3DRENDERMODE (c3DRenderMode)
    public enum ThreeDRenderMode { FullRender = 0, Wireframe = 1, BoundingCube = 2 }
    // MSOSHADOWTYPE (shadowType)
    public enum ShadowType { Offset = 0, Double = 1, Rich = 2, Shape = 3, Drawing = 4, EmbossOrEngrave = 5 }
    // MSOSPCOT (spcot)
    public enum CalloutType { RightAngle = 1, OneSegment = 2, TwoSegment = 3, ThreeSegment = 4 }
    // fillDztype (VML fill aspect; no value beyond Default = 0 fixed)
    public enum FillDimensionType { Default = 0, FixedAspect = 1, FixedRatioEnlarge = 2, Auto = 3, Custom = 4, Max = 5 }
}
