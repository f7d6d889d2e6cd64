/*
 * A numeric chart value that keeps a double and an optional format pattern. Text picks default
 * invariant formatting when there is no pattern, date formatting when HasValue accepts the
 * pattern, and double.ToString with the pattern otherwise.
 */
using System;
using LanvoDex.Actions;
using LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.ComplexTypes;

internal class NumericDataValue : ChartValue
{
    private readonly double value;
    private string formatPattern;

    public NumericDataValue(int index, double value, string formatPattern) : base(index, DmlChartValueType.Numeric)
    {
        this.value = value;
        this.SetFormatPattern(formatPattern);
    }

    internal override string Text()
    {
        if (!DataUtilities.IsNonEmpty(this.formatPattern))
            return InvariantConvert.FormatDoublePatternC(this.value);
        if (this.HasValue())
            return this.FormatAsDate();
        // double.ToString with a format string uses the current culture.
        return this.value.ToString(this.formatPattern);
    }

    internal override float Value()
    {
        return (float)this.value;
    }

    internal override bool HasValue()
    {
        return TextLayoutHelper.IsValidNumber(this.GetFormatPattern());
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
        // Empty patterns and the two listed values are ignored, so the field keeps its earlier
        // value, which is null at first.
        if (!DataUtilities.IsNonEmpty(pattern))
            return;
        if (DataUtilities.AreEqual(pattern, PdfNamedAction.b("", 0)))
            return;
        if (DataUtilities.AreEqual(pattern, PdfNamedAction.b("", 0)))
            return;
        this.formatPattern = pattern;
    }

    private string FormatAsDate()
    {
        // The date is built from the float returned by Value, and DateTime.FromOADate throws
        // ArgumentException for values outside its range.
        DateTime date = DateTime.FromOADate((double)this.Value());
        string pattern = this.GetFormatPattern();
        if (!DataUtilities.IsNonEmpty(pattern))
            pattern = InvariantConvert.GetShortDatePattern();
        return date.ToString(TextLayoutHelper.NormalizeUnits(pattern));
    }
}
