/*
 * Wraps a double as a numeric chart value and turns it into display text through an optional
 * format code. With no stored code, Text uses the shared number formatting. When
 * ChartRenderHelper.IsValidName accepts the code, the value is shown as an OLE Automation date.
 * Otherwise the code is passed to double.ToString.
 */
using System;
using LanvoDex.Actions;
using LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.ComplexTypes;

internal class NumericChartValue : ChartValue
{
    double number;
    string formatCode;

    public NumericChartValue(int index, double value, string format)
        : base(index, DmlChartValueType.Numeric)
    {
        number = value;
        FormatCode(format);
    }

    internal override string Text()
    {
        if (!StringHelper.IsNotEmpty(formatCode))
        {
            return NumberFormatHelper.FormatNumber(number);
        }
        if (HasValue())
        {
            return FormatAsDate();
        }
        return number.ToString(formatCode);
    }

    /// <summary>
    /// Narrows to float, so large or very precise numbers lose digits; NumericValue returns the
    /// full double.
    /// </summary>
    internal override float Value()
    {
        return (float)number;
    }

    internal override bool HasValue()
    {
        return ChartRenderHelper.IsValidName(FormatCode());
    }

    public double NumericValue()
    {
        return number;
    }

    public string FormatCode()
    {
        return formatCode;
    }

    /// <summary>
    /// Empty input and either of two fixed strings are ignored, and the earlier code, null by
    /// default, is kept.
    /// </summary>
    public void FormatCode(string format)
    {
        if (!StringHelper.IsNotEmpty(format))
        {
            return;
        }
        if (StringHelper.AreEqual(format, PdfNamedAction.DecryptString("䵵慮愮敧", 19)))
        {
            return;
        }
        if (StringHelper.AreEqual(format, PdfNamedAction.DecryptString("", 19)))
        {
            return;
        }
        formatCode = format;
    }

    string FormatAsDate()
    {
        // Built from the float Value, so the date comes from the narrowed number, not the stored
        // double.
        DateTime dateTime = DateTime.FromOADate(Value());
        string text = FormatCode();
        if (!StringHelper.IsNotEmpty(text))
        {
            text = NumberFormatHelper.DefaultDateFormat();
        }
        return dateTime.ToString(ChartRenderHelper.NormalizeCase(text));
    }
}
