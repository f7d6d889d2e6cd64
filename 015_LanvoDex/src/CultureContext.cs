using System.Globalization;

internal class CultureContext
{
    // Returns the current culture.
    private CultureInfo _currentCulture;

    // Returns the current UI culture.
    private CultureInfo _currentUICulture;

    // Returns the current NumberFormatInfo.
    private NumberFormatInfo _currentNumberFormatInfo;

    // Returns the current DateTimeFormatInfo.
    private DateTimeFormatInfo _currentDateTimeFormatInfo;

    // Returns the current RegionInfo.
    private RegionInfo _currentRegionInfo;

    // Returns the current StringInfo.
    private StringInfo _currentStringInfo;

    /// <summary>
    /// Constructor.
    /// </summary>
    public CultureContext()
    {
        _currentCulture = System.Globalization.CultureInfo.CurrentCulture;
        _currentUICulture = CultureInfo.CurrentUICulture;
        _currentNumberFormatInfo = NumberFormatInfo.CurrentInfo;
        _currentDateTimeFormatInfo = new DateTimeFormatInfo();
        _currentRegionInfo = new RegionInfo(RegionInfo.CurrentRegion.Name);
        _currentStringInfo = new StringInfo();
    }
}
