using System;
using LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.ComplexTypes;

internal abstract class ChartValue : IComparable
{
    private readonly int index;

    private readonly DmlChartValueType valueKind;

    internal abstract string Text();

    internal abstract float Value();

    internal abstract bool HasValue();

    internal ChartValue(int order, DmlChartValueType chartValueType)
    {
        index = order;
        valueKind = chartValueType;
    }

    internal int Index
    {
        get
        {
            return index;
        }
    }

    internal DmlChartValueType ValueKind
    {
        get
        {
            return valueKind;
        }
    }

    public int CompareTo(object other)
    {
        return Value().CompareTo(((ChartValue)other).Value());
    }

#if LANVODEX_062_CHART_RENDERERS // the value's label shape for the 062 chart renderers (062 PlacedShape); no built caller, the 062 renderer copy is out (LanvoDex.Graphics.props)
    internal PlacedShape CreateElement(float width, spr᳨ font, SeriesStyle style, ChartContext2 context)
    {
        spr᷐ document = TextLayoutHelper.CreateFromLines(GetLabelLines());
        return PlacedShape.Create(document, font, style, context.StyleResolver().ᜑ().ᜀ(), width, context,
            (ThemedShapeBase)context.StyleResolver().ᜊ(), false);
    }
#endif

#if LANVODEX_062_CHART_RENDERERS // GetLabelLines: the label lines of CreateElement above, its one caller (no override is built: 062 MultiLevelLabels is not); its truncator sprᾫ is 062 ChartTextHelper.TruncateLabel, not built
    protected virtual string[] GetLabelLines()
    {
        int spaceIndex = Text().IndexOf(' ');
        if (spaceIndex >= 22)
        {
            return new[] { sprᾫ.TruncateLabel(this) };
        }

        if (spaceIndex >= 0)
        {
            return new[] { Text() };
        }

        if (Text().Length > 22)
        {
            return new[] { sprᾫ.TruncateLabel(this) };
        }

        return new[] { Text() };
    }
#endif

    internal ChartValue Clone()
    {
        return (ChartValue)MemberwiseClone();
    }
}
