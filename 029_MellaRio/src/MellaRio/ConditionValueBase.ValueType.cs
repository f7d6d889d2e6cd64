// Written from its callers: the type of a conditional format value (cfvo type, ECMA-376 Part 1,
// 18.18.15; IConditionValue.Type, ConditionValueBase, ConditionValue, the icon set and colour scale code), in the order of
// ConditionalFormatNames.ConditionValueTypes, and the setters the xlsx reader (WorksheetXmlReader.ReadColorScale) fills a value with.
namespace MellaRio
{
    public enum ConditionValueType
    {
        Number,
        Percent,
        Max,
        Min,
        Formula,
        Percentile,
        AutoMin,
        AutoMax
    }
}

internal partial class ConditionValueBase
{
    internal void SetType(MellaRio.ConditionValueType value)
    {
        type = value;
    }

    internal void SetValue(string value)
    {
        valueText = value;
    }

    internal void SetIsGTE(bool value)
    {
        isGTE = value;
    }
}
