/*
 * Holds one numeric chart value and turns it into text: ᜁ prints it plainly, as a date, or through
 * a .NET numeric format string, depending on the format kept by SetFormat.
 */
using System;
using LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.ComplexTypes;

internal class NumericChartValue : xr
{
    #region Constructors

    public NumericChartValue(int index, double value, string format)
        : base(index, DmlChartValueType.Numeric)
    {
        _value = value;
        SetFormat(format);
    }

    #endregion

    #region Ovveride property

    internal override string ᜁ()
    {
        // When sprⅴ.ᜋ rejects the format, the value goes to sprᬖ.ᜀ. The date check runs before the
        // numeric branch, so a format accepted by sprᨅ.ᜁ never reaches double.ToString.
        if (!sprⅴ.ᜋ(_format))
        {
            return sprᬖ.ᜀ(_value);
        }
        if (ᜂ())
        {
            return FormatAsDate();
        }
        double num3 = _value;
        return num3.ToString(_format);
    }

    internal override float ᜀ()
    {
        return (float)_value;
    }

    internal override bool ᜂ()
    {
        return sprᨅ.ᜁ(GetFormat());
    }

    #endregion

    #region Public properties

    public double GetValue()
    {
        return _value;
    }

    public string GetFormat()
    {
        return _format;
    }

    /// <summary>
    /// A rejected value, "General" or an empty quoted pair leaves _format unchanged, which after
    /// the constructor means null.
    /// </summary>
    public void SetFormat(string value)
    {
        if (!sprⅴ.ᜋ(value))
        {
            return;
        }
        if (sprⅴ.ᜀ(value, "General"))
        {
            return;
        }
        if (sprⅴ.ᜀ(value, "\"\""))
        {
            return;
        }
        _format = value;
    }

    #endregion

    #region Private methods

    private string FormatAsDate()
    {
        // FromOADate reads whole days plus a fraction for the time of day, so a .5 fraction gives
        // noon. It throws for values outside its range.
        DateTime time = DateTime.FromOADate((double)ᜀ());
        string str = GetFormat();
        if (!sprⅴ.ᜋ(str))
        {
            str = sprᬖ.ᜈ();
        }
        return time.ToString(sprᨅ.ᜂ(str));
    }

    #endregion

    #region Fields

    private readonly double _value;
    private string _format;
    #endregion
}
