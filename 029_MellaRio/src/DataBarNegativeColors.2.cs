/*
 * Holds the fill and border color types for a data bar's negative values, and lets another
 * instance's two settings be copied in through CopyFrom.
 */
using MellaRio;
using MellaRio.Core.Spreadsheet.ConditionalFormatting;

internal class DataBarNegativeColors
{
    private DataBarNegativeColorType negativeFillColor;
    private DataBarNegativeColorType negativeBorderColor;

    internal DataBarNegativeColors(DataBar dataBar)
    {
    }

    /// <summary>
    /// Both fields are read directly from source, so source must not be null.
    /// </summary>
    internal void CopyFrom(DataBarNegativeColors source)
    {
        this.negativeFillColor = source.negativeFillColor;
        this.negativeBorderColor = source.negativeBorderColor;
    }

    public DataBarNegativeColorType NegativeFillColor
    {
        get { return negativeFillColor; }
        set { negativeFillColor = value; }
    }

    public DataBarNegativeColorType NegativeBorderColor
    {
        get { return negativeBorderColor; }
        set { negativeBorderColor = value; }
    }
}
