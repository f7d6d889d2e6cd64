/*
 * Maps a record's locale id to a CultureInfo, using the invariant culture when the id is zero or
 * any step throws.
 */
using System.Globalization;


#pragma warning disable 1591
internal partial class CultureResolver
{
	// Methods
	internal static CultureInfo ResolveCulture(CellKind record)
	{
		try
		{
			short languageID = LocaleIdentifiers.ToLocaleId(record);
			if (languageID != 0)
			{
				return LocaleIdentifiers.ToCultureInfo(languageID);
			}
		}
		catch
		{
		}
		return CultureInfo.InvariantCulture;
	}
}
