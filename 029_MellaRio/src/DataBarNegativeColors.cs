/// <summary>
/// Holds two color-type settings for negative data bars; both start at the enum's default value,
/// since the constructor assigns nothing.
/// </summary>
internal class DataBarNegativeColors
{
    private MellaRio.Core.Spreadsheet.ConditionalFormatting.DataBarNegativeColorType negativeBarColor;
    private MellaRio.Core.Spreadsheet.ConditionalFormatting.DataBarNegativeColorType negativeBorderColor;

    /// <summary>
    /// The dataBar argument is not read or stored here, so no settings come from it.
    /// </summary>
    internal DataBarNegativeColors(MellaRio.DataBar dataBar)
    {
    }

    /// <summary>
    /// Copies both values; a null source throws NullReferenceException.
    /// </summary>
    internal void CopyFrom(DataBarNegativeColors source)
    {
        negativeBarColor = source.negativeBarColor;
        negativeBorderColor = source.negativeBorderColor;
    }

    /// <summary>Gets or sets type for negative color.</summary>
    /// <value>The type for negative color.</value>
    public MellaRio.Core.Spreadsheet.ConditionalFormatting.DataBarNegativeColorType NegativeBarColor
    {
        get
        {
            return negativeBarColor;
        }
        set
        {
            negativeBarColor = value;
        }
    }

    /// <summary>Gets or sets type for negative border color.</summary>
    /// <value>The type for negative border color.</value>
    public MellaRio.Core.Spreadsheet.ConditionalFormatting.DataBarNegativeColorType NegativeBorderColor
    {
        get
        {
            return negativeBorderColor;
        }
        set
        {
            negativeBorderColor = value;
        }
    }
}
