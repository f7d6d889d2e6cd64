/*
 * Holds one numeric chart data point (a value, an optional format string, a scale divisor and an
 * optional label) and turns it into display text. The constructors chain down to the four-argument
 * one. It registers the point with the base as Numeric, stores the value, routes the format
 * through SetFormat and keeps the scale, which is 1 unless given. Format divides by the scale. It
 * then uses the stored format, a date rendering, or one of two NumberFormat2 helpers chosen by the
 * scaled value's magnitude.
 */
using System;
using LanvoDex.Actions;

internal class ChartNumericValue : DataPoint
{
    private double value;
    private string format;
    private double scale;
    private string label;

    public ChartNumericValue(int index, double value, string format) : this(index, value, format, 1d)
    {
    }

    public ChartNumericValue(int index, double value, string format, string label) : this(index, value, format)
    {
        // The label is set after the chained constructors run, so this overload always has a scale
        // of 1.
        this.label = label;
    }

    public ChartNumericValue(int index, double value, string format, double scale)
        : base(index, LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.ComplexTypes.DmlChartValueType.Numeric)
    {
        this.value = value;
        SetFormat(format);
        this.scale = scale;
    }

    internal void SetScale(double value)
    {
        scale = value;
    }

    internal override string Format()
    {
        // Worked example: a value of 2500 with a scale of 1000 gives 2.5. A scale of 0 gives
        // Infinity or NaN under double division rather than an exception. GetValue and ToSingle
        // ignore the scale.
        double scaled = value / scale;
        if (StringUtil.aaxq(format))
        {
            if (IsValidFormat())
            {
                // The date path does not use the scaled value; FormatAsDate reads its number from
                // the base through wbs().
                return FormatAsDate();
            }
            return scaled.ToString(format);
        }

        // Magnitudes below 1e-07 or above 9.9999999999e+08 go to asnv unless
        // MathHelper2.aiza(scaled) holds. For example, 2e9 and 0.00000005 take asnv and 12.5 takes
        // asnu. Zero also falls below 1e-07.
        if ((Math.Abs(scaled) < 1e-07 || Math.Abs(scaled) > 9.9999999999e+08) && !MathHelper2.aiza(scaled))
        {
            return NumberFormat2.asnv(scaled);
        }
        return NumberFormat2.asnu(scaled);
    }

    internal override float ToSingle()
    {
        return (float)value;
    }

    internal override bool IsValidFormat()
    {
        return FormatHelper.IsValidFormat(GetFormat());
    }

    public double GetValue()
    {
        return value;
    }

    public string GetFormat()
    {
        return format;
    }

    public void SetFormat(string value)
    {
        if (!StringUtil.aaxq(value))
        {
            return;
        }
        // A rejected value returns early and leaves the previous format in place, which is null
        // when called from the constructor.
        if (StringUtil.aaxl(value, PdfNamedAction.b("", 2)))
        {
            return;
        }
        format = value;
    }

    private string FormatAsDate()
    {
        // The base value is read as an OLE Automation date, where whole days count from 30
        // December 1899.
        DateTime date = DateTime.FromOADate((double)wbs());
        string dateFormat = GetFormat();
        if (!StringUtil.aaxq(dateFormat))
        {
            dateFormat = NumberFormat2.asoj();
        }
        return date.ToString(FormatHelper.NormalizeDateCode(dateFormat));
    }

    internal string GetLabel()
    {
        return label;
    }
}
