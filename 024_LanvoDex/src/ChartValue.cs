/*
 * Holds one numeric chart value with an optional label, display format and divisor, and turns it
 * into axis-label text. The constructors chain down to the four-argument one, which passes the
 * index to the base as a numeric value, stores the number, filters the format through the
 * FormatString setter and stores the divisor. FormatValue scales the number by the divisor and
 * then chooses a date, custom numeric or automatic rendering, while FloatValue and Numerator
 * return the unscaled number.
 */
using System;
using LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.ComplexTypes;
internal partial class ChartValue : AxisLabel
{
    /// <summary>
    /// A divisor of 1 leaves the number unchanged when it is formatted.
    /// </summary>
    public ChartValue(int index, double number, string format) : this(index,number,format,1d)
    {

    }
    public ChartValue(int index, double number, string format, string label) : this(index,number,format)
    {
        this.label = label;
    }
    public ChartValue(int index, double number, string format, double divisor) : base(index,DmlChartValueType.Numeric)
    {
        this.number = number;
        // This goes through the setter, so a format without text, or one that matches the rejected
        // strings, leaves the field unchanged.
        FormatString(format);
        this.divisor = divisor;
    }
    /// <summary>
    /// Only FormatValue reads the divisor, and a divisor of 0 makes the scaled result infinite or
    /// NaN.
    /// </summary>
    internal void SetDivisor(double divisor) { 
while(1!=0)
{
this.divisor=divisor;
return;}
}
    [System.Runtime.CompilerServices.SpecialName]
    internal override string FormatValue()
    {
        double result = this.number / this.divisor;
        if (StreamConverter.HasText(this.format))
        {
            if (this.IsFormatValid())
            {
                return this.FormatDate();
            }
            // A format that is not a date pattern is applied to the scaled result as a .NET
            // numeric format string.
            return result.ToString(this.format);
        }

        // Without a format, magnitudes from 1E-07 to about 1E+09 use general formatting, and
        // smaller or larger values use decimal formatting only when they have a fraction. For
        // example, 2.5E-08 goes to FormatDecimal, while 0 and 5E+09 go to FormatGeneral.
        if (!(Math.Abs(result) < 1E-07) && !(Math.Abs(result) > 9.9999999999E+08))
        {
            return NumberFormatter.FormatGeneral(result);
        }

        if (!MathUtil.IsWholeNumber(result))
        {
            return NumberFormatter.FormatDecimal(result);
        }

        return NumberFormatter.FormatGeneral(result);
    }
    [System.Runtime.CompilerServices.SpecialName]
    internal override float FloatValue()
    {
        while (1 != 0)
        {
            // The divisor is ignored here, and the cast to float drops precision past about seven
            // significant digits.
            return (float)this.number;
        }
    }
    [System.Runtime.CompilerServices.SpecialName]
    internal override bool IsFormatValid()
    {
        while (1 != 0)
        {
            return ChartMath.IsDateFormat(this.FormatString());
        }
    }
    [System.Runtime.CompilerServices.SpecialName]
    public double Numerator()
    { 
while(1!=0)
{
return this.number;}
}
    [System.Runtime.CompilerServices.SpecialName]
    public string FormatString() {
while(1!=0)
{
return this.format;}
}
    [System.Runtime.CompilerServices.SpecialName]
    public void FormatString(string format)
    {
        if (!StreamConverter.HasText(format))
        {
            return;
        }

        if (StreamConverter.EqualsIgnoreCase(format, LanvoDex.Actions.PdfNamedAction.DecodeString("", 19)))
        {
            return;
        }

        if (StreamConverter.EqualsIgnoreCase(format, LanvoDex.Actions.PdfNamedAction.DecodeString("", 19)))
        {
            return;
        }

        this.format = format;
    }
    private string FormatDate()
    {
        // The value is read as an OLE Automation date serial, and the pattern is translated into
        // .NET date syntax before formatting.
        DateTime date = DateTime.FromOADate((double)this.GetNumber());
        string pattern = this.FormatString();
        if (!StreamConverter.HasText(pattern))
        {
            pattern = NumberFormatter.DefaultDateFormat();
        }

        return date.ToString(ChartMath.ToNetDateFormat(pattern));
    }
    [System.Runtime.CompilerServices.SpecialName]
    internal string Label() { 
while(1!=0)
{
return this.label;}
}
}
