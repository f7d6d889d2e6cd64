/*
 * Writes worksheet conditional formatting rules as SpreadsheetML cfRule elements.
 * SerializeConditionalFormat writes the rule's attributes, then its formulas, then, depending on
 * the rule type, a nested dataBar, colorScale or iconSet element. Those helpers write their
 * thresholds as cfvo elements through SerializeConditionValue. Differential formats go to a second
 * writer. Two counters passed by reference hand out dxfId and priority numbers to rules that have
 * none stored, so callers must pass the same counters for every rule to keep those numbers
 * distinct.
 */
using System;
using System.Xml;
using System.Collections.Generic;

using MellaRio;
using MellaRio.Core;
using MellaRio.Core.Spreadsheet;
using MellaRio.Core.Spreadsheet.ConditionalFormatting;

internal partial class WorksheetXmlWriter5
{
    #region ConditionalFormat(s)

    /// <summary>
    /// Attributes are all written before any child element, because XmlWriter cannot add attributes
    /// once element content has begun. The ref counters advance only when used: for example, a rule
    /// with a font format and DxfId of -1, entered with dxfCount 3, gets dxfId="3" and leaves
    /// dxfCount at 4.
    /// </summary>
    private void SerializeConditionalFormat(XmlWriter writer, XmlWriter differ, ConditionalFormatRule cf, ref int dxfCount,
        ref int priorityCount)
    {
        if (null == writer)
            throw new ArgumentNullException("writer");
        if (null == differ)
            throw new ArgumentNullException("differ");
        if (null == cf)
            throw new ArgumentNullException("cf");

        ConditionalFormatType type = cf.FormatType;
        writer.WriteStartElement("cfRule");
        writer.WriteAttributeString("type", GetConditionalFormatType(cf.FormatType));

        // A rule with its own font, border or pattern has its differential format written to
        // differ first. A stored DxfId of 0 or more is reused; otherwise the next counter value is
        // taken.
        if (cf.IsFontFormatPresent || cf.IsBorderFormatPresent || cf.IsPatternFormatPresent)
        {
            WriteDifferentialFormat(differ, cf, null);
            if (cf.DxfId > -1)
                WriteIntAttribute(writer, "dxfId", cf.DxfId, int.MinValue);
            else
            {
                WriteIntAttribute(writer, "dxfId", dxfCount, int.MinValue);
                dxfCount++;
            }
        }
        else if (cf.DxfId > -1)
            WriteIntAttribute(writer, "dxfId", cf.DxfId, int.MinValue);

        switch (type)
        {
            case ConditionalFormatType.CellValue:
                // GetString maps None to an empty string and throws ArgumentOutOfRangeException
                // for an operator it does not list.
                WriteStringAttribute(writer, "operator", GetString(cf.Operator), String.Empty);
                break;

            case ConditionalFormatType.AboveAverage:
                // Only values that differ from the schema defaults are written: aboveAverage only
                // when false, equalAverage only when true, and stdDev only when nonzero.
                AboveAverage aboveAvg = (cf as XlsConditionalFormat).AboveAverage;
                if (!aboveAvg.IsAboveAverage)
                    writer.WriteAttributeString("aboveAverage", "0");
                if (aboveAvg.IsEqualAverage)
                    writer.WriteAttributeString("equalAverage", "1");
                if (aboveAvg.StdDev != 0)
                    writer.WriteAttributeString("stdDev", aboveAvg.StdDev.ToString());
                break;

            case ConditionalFormatType.Top10:
                Top10 top10 = (cf as XlsConditionalFormat).Top10;
                // A rank of 0 omits the attribute; bottom and percent appear only when set.
                if (top10.Rank != 0)
                    writer.WriteAttributeString("rank", top10.Rank.ToString());
                if (top10.IsBottom)
                    writer.WriteAttributeString("bottom", "1");
                if (top10.IsPercent)
                    writer.WriteAttributeString("percent", "1");
                break;

            case ConditionalFormatType.ContainsText:
                String text = (cf as XlsConditionalFormat).Text;
                // The text attribute is skipped only when the text looks like a formula: longer
                // than one character and starting with '='. For example, "=A1" is skipped, while
                // "abc" and a lone "=" are written.
                if (text == null || text.Length <= 1 || text[0] != '=')
                    writer.WriteAttributeString("text", text);
                break;
        }

        if ((cf as XlsConditionalFormat).StopIfTrue)
            writer.WriteAttributeString("stopIfTrue", "1");

        // This follows the same pattern as dxfId: a stored priority of 0 or more wins, otherwise
        // priorityCount supplies the value and is then increased.
        if (cf.Priority > -1)
            WriteIntAttribute(writer, "priority", cf.Priority, int.MinValue);
        else
        {
            WriteIntAttribute(writer, "priority", priorityCount, int.MinValue);
            priorityCount++;
        }

        XlsConditionalFormat xlsCF = (XlsConditionalFormat)cf;
        string str;
        // Each non-empty formula becomes its own formula element. SaveFormula's flag selects the
        // first (true) or second (false) formula, so the first one always comes first in the
        // output.
        if (cf.FirstFormula != null && cf.FirstFormula != string.Empty)
        {
            str = xlsCF.SaveFormula(formulaUtil, true);
            writer.WriteElementString("formula", str);
        }

        if (cf.SecondFormula != null && cf.SecondFormula != string.Empty)
        {
            str = xlsCF.SaveFormula(formulaUtil, false);
            writer.WriteElementString("formula", str);
        }

        switch (type)
        {
            case ConditionalFormatType.DataBar:
                // Data bars also get an extLst holding the rule's ID, after the dataBar element.
                SerializeDataBar(writer, (cf as XlsConditionalFormat).InnerDataBar);
                if (cf is XlsConditionalFormat)
                    SerializeExtension(writer, (cf as XlsConditionalFormat).ID);
                break;
            case ConditionalFormatType.ColorScale:
                SerializeColorScale(writer, cf.ColorScale.Wrapped);
                break;
            case ConditionalFormatType.IconSet:
                SerializeIconSet(writer, cf.IconSet.Wrapped);
                break;
        }

        writer.WriteEndElement();
    }

    /// <summary>
    /// Serializes the ext element.
    /// </summary>
    /// <param name="writer">The writer.</param>
    /// <param name="id">The identifier.</param>
    private void SerializeExtension(XmlWriter writer, string id)
    {
        // The x14 namespace is declared on ext itself, so the x14:id element below can use that
        // prefix. The three closing calls end id, ext and extLst in that order.
        writer.WriteStartElement("extLst");
        writer.WriteStartElement("ext");
        writer.WriteAttributeString("xmlns", "x14", null, X14SpreadsheetNamespace);
        writer.WriteAttributeString("uri", ApplicationValues.ExcelGUID);
        writer.WriteStartElement("x14", "id", X14SpreadsheetNamespace);
        writer.WriteString(id);
        writer.WriteEndElement();
        writer.WriteEndElement();
        writer.WriteEndElement();
    }

    private void SerializeColorScale(XmlWriter writer, IColorScale colorScale)
    {
        IList<IColorConditionValue> criteria;
        int count, index;

        if (null == writer)
            throw new ArgumentNullException("writer");
        if (colorScale == null)
            throw new ArgumentNullException("colorScale");
        writer.WriteStartElement("colorScale");

        criteria = colorScale.Criteria;
        count = criteria.Count;

        // All cfvo elements are written before any color, with one color per criterion in the same
        // order. For example, three criteria give cfvo, cfvo, cfvo, then color, color, color.
        for (index = 0; index < count; index++)
            SerializeConditionValue(writer, criteria[index]);

        index = 0;
        count = criteria.Count;
        while (index < count)
        {
            WriteRgbColor(writer, "color", (OColor)criteria[index].FormatColor);
            index++;
        }

        writer.WriteEndElement();
    }

    private void SerializeIconSet(XmlWriter writer, IIconSet iconSet)
    {
        IList<IConditionValue> criteria;
        int count, index;

        if (null == writer)
            throw new ArgumentNullException("writer");
        if (iconSet == null)
            throw new ArgumentNullException("iconSet");

        writer.WriteStartElement("iconSet");

        // The enum value, cast to int, indexes the name table. None leaves the attribute out.
        if (iconSet.IconSet != IconSetType.None)
            writer.WriteAttributeString("iconSet", ConditionalFormatNames.IconSetTypes[(int)iconSet.IconSet]);

        WriteAttribute(writer, "percentiles", iconSet.PercentileValues, false);
        WriteAttribute(writer, "reverse", iconSet.IsReverseOrder, false);
        // showValue is the inverse of ShowIconOnly. The last argument to each WriteAttribute call
        // is that attribute's default value.
        WriteAttribute(writer, "showValue", !iconSet.ShowIconOnly, true);
        criteria = iconSet.IconCriteria;
        count = criteria.Count;

        for (index = 0; index < count; index++)
            SerializeConditionValue(writer, criteria[index]);

        writer.WriteEndElement();
    }

    private void SerializeDataBar(XmlWriter writer, IDataBar dataBar)
    {
        if (null == writer)
            throw new ArgumentNullException("writer");
        if (dataBar == null)
            throw new ArgumentNullException("dataBar");

        writer.WriteStartElement("dataBar");
        // 10 and 90 are passed as the default lengths for the bar's minimum and maximum.
        WriteIntAttribute(writer, "minLength", dataBar.PercentMin, 10);
        WriteIntAttribute(writer, "maxLength", dataBar.PercentMax, 90);
        WriteAttribute(writer, "showValue", dataBar.ShowValue, true);
        // The minimum threshold is written before the maximum, and both come before the bar color.
        SerializeConditionValue(writer, dataBar.MinPoint);
        SerializeConditionValue(writer, dataBar.MaxPoint);
        WriteRgbColor(writer, "color", (OColor)dataBar.BarColor);
        writer.WriteEndElement();
    }

    private void SerializeConditionValue(XmlWriter writer, IConditionValue cv)
    {
        if (null == writer)
            throw new ArgumentNullException("writer");
        writer.WriteStartElement("cfvo");
        // The condition value type, cast to int, indexes the name table for the type attribute.
        // The gte attribute is written only when IsGTE is false.
        int type = (int)cv.Type;
        string typeString = ConditionalFormatNames.ConditionValueTypes[type];
        writer.WriteAttributeString("type", typeString);
        writer.WriteAttributeString("val", cv.Value);

        if (!cv.IsGTE)
            writer.WriteAttributeString("gte", "0");
        writer.WriteEndElement();
    }

    /// <summary>
    /// Maps each comparison operator to its SpreadsheetML attribute text.
    /// </summary>
    private string GetString(ComparisonOperatorType value)
    {
        switch (value)
        {
            case ComparisonOperatorType.None:
                return "";
            case ComparisonOperatorType.Between:
                return "between";
            case ComparisonOperatorType.NotBetween:
                return "notBetween";
            case ComparisonOperatorType.Equal:
                return "equal";
            case ComparisonOperatorType.NotEqual:
                return "notEqual";
            case ComparisonOperatorType.Greater:
                return "greaterThan";
            case ComparisonOperatorType.Less:
                return "lessThan";
            case ComparisonOperatorType.GreaterOrEqual:
                return "greaterThanOrEqual";
            case ComparisonOperatorType.LessOrEqual:
                return "lessThanOrEqual";
            default:
                throw new ArgumentOutOfRangeException("type");
        }
    }
    #endregion
}
