// Written from its callers: the colour scale of a conditional format rule (cfRule colorScale), which the
// xlsx reader (WorksheetXmlReader.ReadConditionalFormattings ReadRuleContent -> ReadColorScale: cfvo points, then one colour per point) fills and the
// xlsx writer (XLS.FormatSerialization SerializeColorScale) writes, both through ColorScale.Wrapped, as the rule's IconSet
// (ConditionalFormatRule) stands over its IconSetRule. The built files hold no IColorScale list (ColorScale2.2.cs and
// ConditionalColorScale.cs, out, wrap one held nowhere), so ColorScaleRule is that list: the points in order, minimum first.
using System.Collections.Generic;
using System.Drawing;
using MellaRio.Core;

namespace MellaRio.Core.Spreadsheet
{
    public partial class ConditionalFormatRule
    {
        private MellaRio.ColorScale m_colorScale = new MellaRio.ColorScale(new ColorScaleRule());

        // The rule's colour scale (cfRule colorScale), read into and written from through Wrapped.
        public MellaRio.ColorScale ColorScale
        {
            get { return m_colorScale; }
        }
    }
}

internal class ColorScaleRule : IColorScale
{
    private List<IColorConditionValue> criteria = new List<IColorConditionValue>();

    public IList<IColorConditionValue> Criteria
    {
        get { return criteria; }
    }

    // Two points (minimum, maximum) or three (minimum, 50th percentile, maximum); the points kept keep their colours.
    public void SetConditionCount(int count)
    {
        List<IColorConditionValue> points = new List<IColorConditionValue>(count);
        for (int i = 0; i < count; i++)
        {
            MellaRio.ConditionValueType type;
            string value;
            if (i == 0)
            {
                type = MellaRio.ConditionValueType.Min;
                value = "0";
            }
            else if (i == count - 1)
            {
                type = MellaRio.ConditionValueType.Max;
                value = "0";
            }
            else
            {
                type = MellaRio.ConditionValueType.Percentile;
                value = "50";
            }
            Color color = i < criteria.Count ? criteria[i].FormatColor : Color.Empty;
            points.Add(new ColorConditionValue(type, value, color));
        }
        criteria = points;
    }
}
