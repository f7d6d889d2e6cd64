/*
 * Builds a 4-byte record holding two 16-bit country codes. Each code is the matching nonzero
 * argument, or is derived from the current culture and region when that argument is zero. The
 * derived codes come from a shared lookup table that is built on first use.
 */
using System;
using System.Collections.Generic;
using System.Globalization;

internal class LcidRecord : PacketBase
{
public LcidRecord(CellKind defaultCountry, CellKind windowsCountry)
{
	this.Tag(140);
	this.Size(4);
	this.data = new Byte[4];
	UInt16 countryCode;
	CultureInfo culture = null;

	if (defaultCountry != 0)
	{
		countryCode = (UInt16)defaultCountry;
	}
	else
	{
		culture = CultureInfo.CurrentCulture;
		countryCode = this.GetCountryCode(culture);
	}

	// This overload copies the first two bytes to offset 0.
	Array.Copy(BitConverter.GetBytes(countryCode), this.data, 2);

	if (windowsCountry != 0)
	{
		countryCode = (UInt16)windowsCountry;
	}
	else
	{
		// The culture is reused if the first code already fetched it.
		if (culture == null)
		{
			culture = CultureInfo.CurrentCulture;
		}
		countryCode = this.GetCountryCode(RegionInfo.CurrentRegion, culture);
	}

	Array.Copy(BitConverter.GetBytes(countryCode), 0, this.data, 2, 2);
}

/// <summary>
/// Returns 32 when the region name matches. Otherwise, or if reading the region throws, it falls
/// back to the language-based code.
/// </summary>
private UInt16 GetCountryCode(RegionInfo region, CultureInfo culture)
{
	UInt16 countryCode;
	try
	{
		String regionName = region.ThreeLetterISORegionName;
		if (regionName != null && regionName == (""))
		{
			countryCode = 32;
		}
		else
		{
			countryCode = this.GetCountryCode(culture);
		}
	}
	catch
	{
		countryCode = this.GetCountryCode(culture);
	}
	return countryCode;
}

private UInt16 GetCountryCode(CultureInfo culture)
{
	String languageName = culture.ThreeLetterISOLanguageName;
	if (languageName == null)
	{
		return 1;
	}

	// The six-entry table is stored in a shared static field, so it is built only once.
	if (LookupTables.LookupTable019 == null)
	{
		Dictionary<String, Int32> table = new Dictionary<String, Int32>(6);
		table.Add(string.Format("{0}{1}{2}{3}{4}{5}{6}{7}{8}", "m", "s", "j", "q", "o", "s", "n", "r", "m"), 0);
		table.Add(string.Format("{0}{1}{2}{3}{4}{5}{6}{7}", "t", "i", "l", "n", "c", "s", "f", "d"), 1);
		table.Add(string.Format("{0}{1}{2}{3}{4}{5}{6}", "a", "j", "b", "g", "s", "a", "l"), 2);
		table.Add(string.Format("{0}{1}{2}{3}{4}{5}{6}{7}{8}", "b", "j", "q", "h", "u", "q", "i", "k", "d"), 3);
		table.Add(string.Format("{0}{1}{2}{3}{4}{5}{6}{7}{8}{9}{10}", "e", "f", "f", "l", "b", "g", "g", "x", "h", "k", "q"), 4);
		table.Add(string.Format("{0}{1}{2}{3}{4}{5}{6}{7}{8}{9}{10}{11}", "h", "j", "d", "y", "t", "l", "w", "p", "y", "z", "!", "."), 5);
		LookupTables.LookupTable019 = table;
	}

	Int32 languageIndex;
	// Both a null language name and an unknown name yield 1.
	if (!LookupTables.LookupTable019.TryGetValue(languageName, out languageIndex))
	{
		return 1;
	}

	// Index 0 returns 34, index 1 returns 49, and indexes 2 to 5 return 33.
	switch (languageIndex)
	{
		case 0:
			return 34;
		case 1:
			return 49;
		case 2:
		case 3:
		case 4:
		case 5:
			return 33;
	}
	return 1;
}
}
