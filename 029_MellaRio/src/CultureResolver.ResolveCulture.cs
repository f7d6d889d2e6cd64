/*
 * Maps a BorderStyle2 to a culture through LocaleIdMapper, returning the invariant culture when
 * the locale id is zero or any step throws.
 */
using System.Globalization;

internal partial class CultureResolver
{
	internal static CultureInfo ResolveCulture(BorderStyle2 style)
	{
		CultureInfo result = null;
		try
		{
			short localeId = LocaleIdMapper.ToLocaleId(style);
			if (localeId == 0)
			{
				return CultureInfo.InvariantCulture;
			}
			result = LocaleIdMapper.CultureFromLocaleId(localeId);
		}
		catch
		{
			return CultureInfo.InvariantCulture;
		}
		return result;
	}
}
