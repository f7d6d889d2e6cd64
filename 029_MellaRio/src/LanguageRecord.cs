/*
 * Builds a 4-byte packet tagged 140 that holds two country codes: a nonzero code is stored as
 * given, and a zero code is replaced by one derived from the current culture or region.
 */
using System;
using System.Globalization;

internal class LanguageRecord : PacketBase
{
	public LanguageRecord(CultureCode defaultCountry, CultureCode systemCountry)
	{
		Tag(140);
		Size(4);
		data = new byte[4];
		ushort value;
		CultureInfo cultureInfo = null;
		if (defaultCountry == 0)
		{
			cultureInfo = CultureInfo.CurrentCulture;
			value = GetCountryCode(cultureInfo);
		}
		else
		{
			value = (ushort)defaultCountry;
		}
		// This overload copies the first value into bytes 0 and 1, and the second value then goes
		// into bytes 2 and 3.
		System.Array.Copy(BitConverter.GetBytes(value), data, 2);
		if (systemCountry == 0)
		{
			if (cultureInfo == null)
			{
				cultureInfo = CultureInfo.CurrentCulture;
			}
			value = GetCountryCode(RegionInfo.CurrentRegion, cultureInfo);
		}
		else
		{
			value = (ushort)systemCountry;
		}
		System.Array.Copy(BitConverter.GetBytes(value), 0, data, 2, 2);
	}

	/// <summary>
	/// A region whose three-letter name is "CHS" maps to 32, while any other region, or an
	/// exception while reading the name, falls back to the culture lookup.
	/// </summary>
	private ushort GetCountryCode(RegionInfo region, CultureInfo culture)
	{
		try
		{
			if (region.ThreeLetterISORegionName == "CHS")
			{
				return 32;
			}
			return GetCountryCode(culture);
		}
		catch
		{
			return GetCountryCode(culture);
		}
	}

	private ushort GetCountryCode(CultureInfo culture)
	{
		// Language names not listed here map to 1.
		switch (culture.ThreeLetterISOLanguageName)
		{
		case "CHS":
			return 34;
		case "CHT":
			return 49;
		case "JPN":
		case "KOR":
		case "THA":
		case "ENU":
			return 33;
		}
		return 1;
	}
}
