using System;
using LanvoDex.Actions;
using LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.ComplexTypes;

internal class NumericDataValue : ChartLabel
{
    private readonly double value;
    private string formatPattern;

    public NumericDataValue(int index, double value, string formatPattern) : base(index, DmlChartValueType.Numeric)
    {
        this.value = value;
        this.SetFormatPattern(formatPattern);
    }

    internal override string GetDisplayText()
    {
        if (!StringHelper.zoy(this.formatPattern))
            return FormatHelper.apcs(this.value);
        if (this.__n5feceb66ffc86f38d952786c())
            return this.FormatAsDate();
        return this.value.ToString(this.formatPattern);
    }

    internal override float GetFloatValue()
    {
        return (float)this.value;
    }

    internal override bool __n5feceb66ffc86f38d952786c()
    {
        return ChartLayoutHelper.IsNumericString(this.GetFormatPattern());
    }

    public double GetValue()
    {
        return this.value;
    }

    public string GetFormatPattern()
    {
        return this.formatPattern;
    }

    public void SetFormatPattern(string pattern)
    {
        if (!StringHelper.zoy(pattern))
            return;
        if (StringHelper.zot(pattern, PdfNamedAction.b("", 0)))
            return;
        if (StringHelper.zot(pattern, PdfNamedAction.b("", 0)))
            return;
        this.formatPattern = pattern;
    }

    private string FormatAsDate()
    {
        DateTime date = DateTime.FromOADate((double)this.GetFloatValue());
        string pattern = this.GetFormatPattern();
        if (!StringHelper.zoy(pattern))
            pattern = FormatHelper.apdc();
        return date.ToString(ChartLayoutHelper.NormalizeCasing(pattern));
    }
}
