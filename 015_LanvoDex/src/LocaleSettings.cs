/// <summary>
/// Reads the current thread's culture, UI culture and number format once, at construction. It also
/// creates a new culture-independent date-time format, a region built from the string returned by
/// PdfNamedAction.b, and an empty StringInfo, and keeps all of them in private fields.
/// </summary>
internal class LocaleSettings
{
    private System.Globalization.CultureInfo culture;
    private System.Globalization.CultureInfo uiCulture;
    private System.Globalization.NumberFormatInfo numberFormat;
    private System.Globalization.DateTimeFormatInfo dateTimeFormat;
    private System.Globalization.RegionInfo region;
    private System.Globalization.StringInfo stringInfo;

    public LocaleSettings()
    {
        int num = 4;
        this.culture = System.Globalization.CultureInfo.CurrentCulture;
        this.uiCulture = System.Globalization.CultureInfo.CurrentUICulture;
        this.numberFormat = System.Globalization.NumberFormatInfo.CurrentInfo;
        this.dateTimeFormat = new System.Globalization.DateTimeFormatInfo();
        this.region = new System.Globalization.RegionInfo(LanvoDex.Actions.PdfNamedAction.b("", num));
        this.stringInfo = new System.Globalization.StringInfo();
    }
}
