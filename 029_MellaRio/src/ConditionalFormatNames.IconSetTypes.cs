// Written from its callers: the name lists the xlsx conditional format reader
// (WorksheetXmlReader.ReadColorScale) maps attribute values through by position: iconSet (ST_IconSetType, ECMA-376 Part 1,
// 18.18.42, in the order of the IconSetType enum) and cfvo type (ST_CfvoType, 18.18.15, with the x14 autoMin/autoMax,
// in the order of the ConditionValueType enum).
internal sealed partial class ConditionalFormatNames
{
    public static readonly string[] IconSetTypes = new string[]
    {
        "3Arrows", "3ArrowsGray", "3Flags", "3TrafficLights1", "3TrafficLights2", "3Signs", "3Symbols", "3Symbols2",
        "4Arrows", "4ArrowsGray", "4RedToBlack", "4Rating", "4TrafficLights",
        "5Arrows", "5ArrowsGray", "5Rating", "5Quarters"
    };

    public static readonly string[] ConditionValueTypes = new string[]
    {
        "num", "percent", "max", "min", "formula", "percentile", "autoMin", "autoMax"
    };
}
