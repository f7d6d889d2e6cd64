/*
 * Holds a numeric chart value with an optional format and renders it as text. ToText picks one of
 * three paths: HexFormatter.aoaf when FileHelper.ylj rejects the format, ToDateText when
 * ShapeFormatter.afcl accepts it, and double.ToString with the format otherwise. ToDateText reads
 * the number as an OLE Automation date.
 */
using System;
using LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.ComplexTypes;

internal class ChartValue : ChartValue2
{
    private string format;
    private readonly double value;

    public ChartValue(int index, double value, string format) : base(index, DmlChartValueType.Numeric)
    {
        this.value = value;
        this.SetFormat(format);
    }

    internal override string ToText()
    {
        if (!FileHelper.ylj(this.format))
        {
            return HexFormatter.aoaf(this.value);
        }
        if (this.HasFormat())
        {
            return this.ToDateText();
        }
        double num = this.value;
        return num.ToString(this.format);
    }

    internal override float ToSingle()
    {
        return (float) this.value;
    }

    internal override bool HasFormat()
    {
        return ShapeFormatter.afcl(this.Format());
    }

    public double Value()
    {
        return this.value;
    }

    public string Format()
    {
        return this.format;
    }

    public void SetFormat(string format)
    {
        // Keeps a format only when ylj accepts it and yle rejects the pair with "000"; otherwise
        // the earlier format stays, so the constructor may leave the field null.
        if (FileHelper.ylj(format) && !FileHelper.yle(format, "000"))
        {
            this.format = format;
        }
    }

    private string ToDateText()
    {
        DateTime time = DateTime.FromOADate(this.ToSingle());
        string format = this.Format();
        if (!FileHelper.ylj(format))
        {
            format = HexFormatter.aoap();
        }
        return time.ToString(ShapeFormatter.afcm(format));
    }
}
