/*
 * Turns chart attribute strings into the enum values of the chart SimpleTypes namespace. The
 * static constructor builds one EnumNameMap per enum through CreateMap, pairing an array of names
 * with an array of integers. Each internal Parse method passes its map, the input string and a
 * schema type name to ParseValue. ParseValue looks the string up and either returns the integer,
 * which the caller casts to its enum, or throws an ArgumentException naming the schema type.
 * ParseTimeUnit is the only method that checks for null or empty input first, returning
 * TimeUnit.None without a lookup.
 */
using LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.SimpleTypes;
using System;

/// <summary>
/// A holder for static lookup tables. The maps are built once, so after type initialisation each
/// parse is just a lookup and a cast.
/// </summary>
internal class ChartEnumParser
{
    /// <summary>
    /// Each map below is assigned once in the static constructor and then only passed to ParseValue
    /// by its matching Parse method. Because they are static readonly, every caller shares the same
    /// instances.
    /// </summary>
    private static readonly EnumNameMap AxisPositionMap;

    private static readonly EnumNameMap BarDirectionMap;

    private static readonly EnumNameMap GroupingMap;

    private static readonly EnumNameMap BuiltInUnitMap;

    private static readonly EnumNameMap CrossBetweenMap;

    private static readonly EnumNameMap CrossesMap;

    private static readonly EnumNameMap DataLabelPositionMap;

    private static readonly EnumNameMap DisplayBlanksAsMap;

    private static readonly EnumNameMap ErrorBarDirectionMap;

    private static readonly EnumNameMap ErrorBarTypeMap;

    private static readonly EnumNameMap ErrorValueTypeMap;

    private static readonly EnumNameMap LabelAlignmentMap;

    private static readonly EnumNameMap LayoutModeMap;

    private static readonly EnumNameMap LayoutTargetMap;

    private static readonly EnumNameMap LegendPositionMap;

    private static readonly EnumNameMap MarkerStyleMap;

    private static readonly EnumNameMap OfPieTypeMap;

    private static readonly EnumNameMap OrientationMap;

    private static readonly EnumNameMap PageSetupOrientationMap;

    private static readonly EnumNameMap PictureFormatMap;

    private static readonly EnumNameMap RadarStyleMap;

    private static readonly EnumNameMap ScatterStyleMap;

    private static readonly EnumNameMap ShapeMap;

    private static readonly EnumNameMap SizeRepresentsMap;

    private static readonly EnumNameMap SplitTypeMap;

    private static readonly EnumNameMap TickLabelPositionMap;

    private static readonly EnumNameMap TickMarkMap;

    private static readonly EnumNameMap TimeUnitMap;

    private static readonly EnumNameMap TrendlineTypeMap;

    /// <summary>
    /// The runtime runs this once, before the type is first used. If any CreateMap call throws
    /// here, for example because its two arrays differ in length, the type fails to initialise and
    /// every later call into the class throws a TypeInitializationException. A bad table therefore
    /// breaks all parsing, not just its own enum. Keys are scoped to their map: "bar" gives 0 in
    /// BarDirectionMap but 1 in OfPieTypeMap.
    /// </summary>
    static ChartEnumParser()
    {
        // Names pair with numbers by position, so "top" is third and gives 2. Reordering one array
        // without the other silently changes results, because only the lengths are checked.
        AxisPositionMap = CreateMap(new string[]
        {
            "left",
            "right",
            "top",
            "bottom"
        }, new int[] { 0, 1, 2, 3 });
        BarDirectionMap = CreateMap(new string[]
        {
            "bar",
            "col"
        }, new int[] { 0, 1 });
        GroupingMap = CreateMap(new string[]
        {
            "percentStacked",
            "stacked",
            "clustered",
            "standard"
        }, new int[] { 0, 1, 2, 3 });
        // Numbering starts at 1 here rather than 0, so "hundreds" gives 1 and "trillions" gives 9.
        // No name in this map produces 0.
        BuiltInUnitMap = CreateMap(new string[]
        {
            "hundreds",
            "thousands",
            "tenThousands",
            "hundredThousands",
            "millions",
            "tenMillions",
            "hundredMillions",
            "billions",
            "trillions"
        }, new int[] { 1, 2, 3, 4, 5, 6, 7, 8, 9 });
        CrossBetweenMap = CreateMap(new string[]
        {
            "between",
            "midCat"
        }, new int[] { 0, 1 });
        CrossesMap = CreateMap(new string[]
        {
            "autoZero",
            "max",
            "min"
        }, new int[] { 0, 1, 2 });
        // This map also starts at 1: "bestFit" gives 1 and "b" gives 9. "ctr" gives 2 here but 0
        // in ErrorValueTypeMap and 2 in TrendlineTypeMap, which shows that each table keeps its
        // own numbering.
        DataLabelPositionMap = CreateMap(new string[]
        {
            "bestFit",
            "ctr",
            "inBase",
            "inEnd",
            "l",
            "outEnd",
            "r",
            "t",
            "b"
        }, new int[] { 1, 2, 3, 4, 5, 6, 7, 8, 9 });
        DisplayBlanksAsMap = CreateMap(new string[]
        {
            "gap",
            "span",
            "zero"
        }, new int[] { 0, 1, 2 });
        ErrorBarDirectionMap = CreateMap(new string[]
        {
            "both",
            "minus"
        }, new int[] { 0, 1 });
        ErrorBarTypeMap = CreateMap(new string[]
        {
            "cap",
            "fixedVal",
            "percentage"
        }, new int[] { 0, 1, 2 });
        ErrorValueTypeMap = CreateMap(new string[]
        {
            "ctr",
            "inBase",
            "inEnd",
            "outEnd",
            "bestFit"
        }, new int[] { 0, 1, 2, 3, 4 });
        LabelAlignmentMap = CreateMap(new string[]
        {
            "b",
            "l",
            "r"
        }, new int[] { 0, 1, 2 });
        LayoutModeMap = CreateMap(new string[]
        {
            "edge",
            "factor"
        }, new int[] { 0, 1 });
        LayoutTargetMap = CreateMap(new string[]
        {
            "inner",
            "outer"
        }, new int[] { 0, 1 });
        // Starts at 1, so "b" gives 1 and "tr" gives 5.
        LegendPositionMap = CreateMap(new string[]
        {
            "b",
            "l",
            "r",
            "t",
            "tr"
        }, new int[] { 1, 2, 3, 4, 5 });
        // This is the largest table, with twelve names numbered 0 to 11 in order. "auto" comes
        // last and gives 11, even though "none" sits in the middle at 4.
        MarkerStyleMap = CreateMap(new string[]
        {
            "circle",
            "dash",
            "diamond",
            "dot",
            "none",
            "picture",
            "plus",
            "square",
            "star",
            "triangle",
            "x",
            "auto"
        }, new int[] { 0, 1, 2, 3, 4, 5, 6, 7, 8, 9, 10, 11 });
        OfPieTypeMap = CreateMap(new string[]
        {
            "pie",
            "bar"
        }, new int[] { 0, 1 });
        OrientationMap = CreateMap(new string[]
        {
            "maxMin",
            "minMax"
        }, new int[] { 0, 1 });
        PageSetupOrientationMap = CreateMap(new string[]
        {
            "default",
            "landscape",
            "portrait"
        }, new int[] { 0, 1, 2 });
        PictureFormatMap = CreateMap(new string[]
        {
            "normal",
            "portrait",
            "landscape"
        }, new int[] { 0, 1, 2 });
        RadarStyleMap = CreateMap(new string[]
        {
            "marker",
            "filled",
            "standard"
        }, new int[] { 0, 1, 2 });
        ScatterStyleMap = CreateMap(new string[]
        {
            "line",
            "lineMarker",
            "marker",
            "none",
            "smooth",
            "smoothMarker"
        }, new int[] { 0, 1, 2, 3, 4, 5 });
        ShapeMap = CreateMap(new string[]
        {
            "circle",
            "none",
            "percent",
            "bubble",
            "cone",
            "cylinder"
        }, new int[] { 0, 1, 2, 3, 4, 5 });
        SizeRepresentsMap = CreateMap(new string[]
        {
            "auto",
            "pos"
        }, new int[] { 0, 1 });
        SplitTypeMap = CreateMap(new string[]
        {
            "cross",
            "in",
            "none",
            "out",
            "auto"
        }, new int[] { 0, 1, 2, 3, 4 });
        TickLabelPositionMap = CreateMap(new string[]
        {
            "high",
            "low",
            "nextTo",
            "none"
        }, new int[] { 0, 1, 2, 3 });
        TickMarkMap = CreateMap(new string[]
        {
            "exp",
            "linear",
            "log",
            "movingAvg"
        }, new int[] { 0, 1, 2, 3 });
        // Starts at 1, so "months" gives 2. ParseTimeUnit returns TimeUnit.None itself for null or
        // empty input, and that result never comes from this map.
        TimeUnitMap = CreateMap(new string[]
        {
            "days",
            "months",
            "years"
        }, new int[] { 1, 2, 3 });
        TrendlineTypeMap = CreateMap(new string[]
        {
            "auto",
            "cross",
            "ctr",
            "in",
            "inEnd",
            "out"
        }, new int[] { 0, 1, 2, 3, 4, 5 });
    }

    /// <summary>
    /// A private constructor stops instances from being created, since every member is static.
    /// </summary>
    private ChartEnumParser()
    {
    }

    /// <summary>
    /// The schema type name is used only to build the exception message if the lookup fails. For
    /// example, "bottom" looks up 3 and is cast to AxisPosition. Every Parse method below follows
    /// this pattern, except ParseTimeUnit.
    /// </summary>
    internal static LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.SimpleTypes.AxisPosition ParseAxisPosition(string value)
    {
        return (LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.SimpleTypes.AxisPosition)ParseValue(AxisPositionMap, value, "ST_AxisPos");
    }

    internal static LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.SimpleTypes.BarDirection ParseBarDirection(string value)
    {
        return (LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.SimpleTypes.BarDirection)ParseValue(BarDirectionMap, value, "ST_BarDir");
    }

    internal static LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.SimpleTypes.Grouping ParseGrouping(string value)
    {
        return (LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.SimpleTypes.Grouping)ParseValue(GroupingMap, value, "ST_Grouping");
    }

    internal static LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.SimpleTypes.BuiltInUnit ParseBuiltInUnit(string value)
    {
        return (LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.SimpleTypes.BuiltInUnit)ParseValue(BuiltInUnitMap, value, "ST_BuiltInUnit");
    }

    internal static LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.SimpleTypes.CrossBetween ParseCrossBetween(string value)
    {
        return (LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.SimpleTypes.CrossBetween)ParseValue(CrossBetweenMap, value, "ST_CrossBetween");
    }

    internal static LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.SimpleTypes.Crosses ParseCrosses(string value)
    {
        return (LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.SimpleTypes.Crosses)ParseValue(CrossesMap, value, "ST_Crosses");
    }

    internal static LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.SimpleTypes.DataLabelPosition ParseDataLabelPosition(string value)
    {
        // The number cast here comes from the map, which starts at 1. So "ctr" becomes the
        // DataLabelPosition whose underlying value is 2.
        return (LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.SimpleTypes.DataLabelPosition)ParseValue(DataLabelPositionMap, value, "ST_DLblPos");
    }

    internal static LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.SimpleTypes.DisplayBlanksAs ParseDisplayBlanksAs(string value)
    {
        return (LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.SimpleTypes.DisplayBlanksAs)ParseValue(DisplayBlanksAsMap, value, "ST_DispBlanksAs");
    }

    internal static LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.SimpleTypes.ErrorBarDirection ParseErrorBarDirection(string value)
    {
        return (LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.SimpleTypes.ErrorBarDirection)ParseValue(ErrorBarDirectionMap, value, "ST_ErrDir");
    }

    internal static LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.SimpleTypes.ErrorBarType ParseErrorBarType(string value)
    {
        return (LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.SimpleTypes.ErrorBarType)ParseValue(ErrorBarTypeMap, value, "ST_ErrBarType");
    }

    internal static LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.SimpleTypes.ErrorValueType ParseErrorValueType(string value)
    {
        return (LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.SimpleTypes.ErrorValueType)ParseValue(ErrorValueTypeMap, value, "ST_ErrValType");
    }

    internal static LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.SimpleTypes.LabelAlignment ParseLabelAlignment(string value)
    {
        return (LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.SimpleTypes.LabelAlignment)ParseValue(LabelAlignmentMap, value, "ST_LblAlgn");
    }

    internal static LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.SimpleTypes.LayoutMode ParseLayoutMode(string value)
    {
        return (LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.SimpleTypes.LayoutMode)ParseValue(LayoutModeMap, value, "ST_LayoutMode");
    }

    internal static LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.SimpleTypes.LayoutTarget ParseLayoutTarget(string value)
    {
        return (LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.SimpleTypes.LayoutTarget)ParseValue(LayoutTargetMap, value, "ST_LayoutTarget");
    }

    internal static LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.SimpleTypes.LegendPosition ParseLegendPosition(string value)
    {
        // As with the data label table, this map starts at 1. So "l" becomes the LegendPosition
        // whose underlying value is 2.
        return (LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.SimpleTypes.LegendPosition)ParseValue(LegendPositionMap, value, "ST_LegendPos");
    }

    internal static LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.SimpleTypes.MarkerStyle ParseMarkerStyle(string value)
    {
        return (LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.SimpleTypes.MarkerStyle)ParseValue(MarkerStyleMap, value, "ST_MarkerStyle");
    }

    internal static LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.SimpleTypes.OfPieType ParseOfPieType(string value)
    {
        return (LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.SimpleTypes.OfPieType)ParseValue(OfPieTypeMap, value, "ST_OfPieType");
    }

    internal static LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.SimpleTypes.Orientation ParseOrientation(string value)
    {
        return (LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.SimpleTypes.Orientation)ParseValue(OrientationMap, value, "ST_Orientation");
    }

    internal static LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.SimpleTypes.PageSetupOrientation ParsePageSetupOrientation(string value)
    {
        return (LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.SimpleTypes.PageSetupOrientation)ParseValue(PageSetupOrientationMap, value, "ST_PageSetupOrientation");
    }

    internal static LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.SimpleTypes.PictureFormat ParsePictureFormat(string value)
    {
        return (LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.SimpleTypes.PictureFormat)ParseValue(PictureFormatMap, value, "ST_PictureFormat");
    }

    internal static LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.SimpleTypes.RadarStyle ParseRadarStyle(string value)
    {
        return (LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.SimpleTypes.RadarStyle)ParseValue(RadarStyleMap, value, "ST_RadarStyle");
    }

    internal static LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.SimpleTypes.ScatterStyle ParseScatterStyle(string value)
    {
        return (LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.SimpleTypes.ScatterStyle)ParseValue(ScatterStyleMap, value, "ST_ScatterStyle");
    }

    internal static LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.SimpleTypes.Shape ParseShape(string value)
    {
        return (LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.SimpleTypes.Shape)ParseValue(ShapeMap, value, "ST_Shape");
    }

    internal static LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.SimpleTypes.SizeRepresents ParseSizeRepresents(string value)
    {
        return (LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.SimpleTypes.SizeRepresents)ParseValue(SizeRepresentsMap, value, "ST_SizeRepresents");
    }

    internal static LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.SimpleTypes.SplitType ParseSplitType(string value)
    {
        return (LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.SimpleTypes.SplitType)ParseValue(SplitTypeMap, value, "ST_SplitType");
    }

    internal static LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.SimpleTypes.TickLabelPosition ParseTickLabelPosition(string value)
    {
        return (LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.SimpleTypes.TickLabelPosition)ParseValue(TickLabelPositionMap, value, "ST_TickLblPos");
    }

    internal static LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.SimpleTypes.TickMark ParseTickMark(string value)
    {
        return (LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.SimpleTypes.TickMark)ParseValue(TickMarkMap, value, "ST_TickMark");
    }

    /// <summary>
    /// This method differs from the other Parse methods: a missing or empty attribute is treated as
    /// a valid "no unit" result rather than a lookup error.
    /// </summary>
    internal static LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.SimpleTypes.TimeUnit ParseTimeUnit(string value)
    {
        // string.IsNullOrEmpty catches both null and "". A string of only spaces is not caught and
        // goes on to the lookup.
        if (string.IsNullOrEmpty(value))
        {
            return LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.SimpleTypes.TimeUnit.None;
        }
        // For non-empty input the path matches the other Parse methods. "years" looks up 3 and is
        // cast to TimeUnit.
        return (LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.SimpleTypes.TimeUnit)ParseValue(TimeUnitMap, value, "ST_TimeUnit");
    }

    internal static LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.SimpleTypes.TrendlineType ParseTrendlineType(string value)
    {
        return (LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.SimpleTypes.TrendlineType)ParseValue(TrendlineTypeMap, value, "ST_TrendlineType");
    }

    /// <summary>
    /// This is the single lookup-and-validate step that every Parse method shares. It returns the
    /// raw integer so that each caller can cast it to its own enum type. That cast does not check
    /// that the number is a defined member of the enum, so each int array in the static constructor
    /// must stay in step with the values its enum declares.
    /// </summary>
    private static int ParseValue(EnumNameMap map, string value, string typeName)
    {
        int num;
        // The map's lookup result is stored before checking it, because the same number is either
        // returned or rejected.
        num = map.mbo(value);
        // When the static EnumNameMap.mbi check on the returned number is false, the number is
        // returned as the parsed value. When it is true, the method falls through to the
        // exception.
        if (!EnumNameMap.mbi(num))
        {
            return num;
        }
        // Only the schema type name goes into the message, not the rejected input. For example, a
        // bad axis position produces "Invalid ST_AxisPos value".
        throw new System.ArgumentException(string.Format("Invalid {0} value", typeName));
    }

    /// <summary>
    /// Builds a map from two parallel arrays, where keys[i] pairs with values[i]. It is called only
    /// from the static constructor, so any exception it raises surfaces as a type initialisation
    /// failure.
    /// </summary>
    private static EnumNameMap CreateMap(string[] keys, int[] values)
    {
        // The lengths must match exactly. If they did not, the loop would either read past the end
        // of values or leave trailing keys out. Null arrays are not checked, so a null argument
        // fails here on .Length with a NullReferenceException.
        if (keys.Length != values.Length)
        {
            throw new System.ArgumentException("The enumeration values length and the enumeration keys must be of same length.");
        }
        EnumNameMap result = new EnumNameMap();
        // Pairs are added in array order, so an empty pair of arrays yields an empty map. Any
        // handling of a repeated key is left to EnumNameMap.
        for (int num = 0; num < keys.Length; num++)
        {
            // The instance method mbi is called with each key and its number, in that order.
            result.mbi(keys[num], values[num]);
        }
        return result;
    }
}
