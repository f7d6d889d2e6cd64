/*
 * Captures the current culture, UI culture and number format when constructed. It also builds a
 * new DateTimeFormatInfo, a RegionInfo named by a string from PdfNamedAction.b, and an empty
 * StringInfo.
 */
using System.Globalization;

internal class CultureSettings
{
	private CultureInfo currentCulture;

	private CultureInfo currentUICulture;

	private NumberFormatInfo numberFormat;

	private DateTimeFormatInfo dateTimeFormat;

	private RegionInfo region;

	private StringInfo stringInfo;

	public CultureSettings()
	{
		int num = '\r';
		currentCulture = CultureInfo.CurrentCulture;
		currentUICulture = CultureInfo.CurrentUICulture;
		numberFormat = NumberFormatInfo.CurrentInfo;
		// A newly constructed DateTimeFormatInfo holds culture-independent formats, not the
		// current culture's.
		dateTimeFormat = new DateTimeFormatInfo();
		region = new RegionInfo(LanvoDex.Actions.PdfNamedAction.b("", num));
		stringInfo = new StringInfo();
	}
}
