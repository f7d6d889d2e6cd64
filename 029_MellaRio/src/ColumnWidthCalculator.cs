/*
 * Resolves a text value for a locale in two stages. First a culture string or a CellKind becomes
 * an integer id, either through the instance Hashtable filled by InitMap or through the fixed
 * switch in GetLcidForKey. Then GetAndProcess picks a string from one of two ExportSettings
 * objects. The bool disableCultureMap chooses PrimaryNames when true and AlternateNames when
 * false, and the id chooses Format, Path or an Options slot within that set. The constructor fills
 * both Hashtables, so every lookup relies on construction having finished; the two static name
 * helpers instead share lazily built dictionaries stored on LookupTables.
 */
using MellaRio.Core.Spreadsheet.Collections;
using System;
using System.Collections;
using System.Collections.Generic;
internal partial class ColumnWidthCalculator
{
	internal string _culture;
	/// <summary>
	/// Chosen by GetAndProcess when disableCultureMap is true; its Format, Path and Options supply
	/// the string that is returned.
	/// </summary>
	internal ExportSettings PrimaryNames = new ExportSettings();
	/// <summary>
	/// Used when disableCultureMap is false. There is no fallback between the two sets, so an entry
	/// missing here gives null even if PrimaryNames has one.
	/// </summary>
	internal ExportSettings AlternateNames = new ExportSettings();
	/// <summary>
	/// Maps the keys added by InitMap to integer ids and uses the default ordinal string
	/// comparison. GetLcid lowercases its argument before the lookup, so only keys stored in that
	/// form can match. The field initializer runs before the constructor body calls InitMap.
	/// </summary>
	private Hashtable cultureCodeToLocale = new Hashtable();
	/// <summary>
	/// Filled by FillCodePageTable and read only by GetCodePageByName, which uppercases its
	/// argument before looking it up.
	/// </summary>
	private Hashtable countryCodeToLocale = new Hashtable();
	/// <summary>
	/// Both tables are filled once per instance here. Calling either fill method again would throw,
	/// because Hashtable.Add rejects a key that is already present.
	/// </summary>
	internal ColumnWidthCalculator()
	{
		// InitMap must run before any GetLcid call. Its order relative to FillCodePageTable does
		// not matter, since the two methods fill separate tables.
		this.InitMap();
		this.FillCodePageTable();
	}
	/// <summary>
	/// Returns the id stored for the lowercased culture, or -1 when there is no entry, because the
	/// Hashtable indexer yields null for a missing key instead of throwing. A null culture throws
	/// at ToLower.
	/// </summary>
	internal int GetLcid(string culture)
	{
		object code = this.cultureCodeToLocale[culture.ToLower()];
		if (code == null)
		{
			return -1;
		}
		return (int)code;
	}
	/// <summary>
	/// Turns a CellKind into an id with GetLcidForKey and hands it straight to GetAndProcess with
	/// the caller's flag. For example, CellKind.Germany gives 7, which GetAndProcess then tests
	/// against LocaleIdentifiers.
	/// </summary>
	internal string GetLanguageName(CellKind kind, bool disableCultureMap)
	{
		// The default enum value is treated as UnitedStates, so it resolves to 1033.
		if (kind == default(CellKind))
		{
			kind = CellKind.UnitedStates;
		}
		// An unlisted member still reaches the switch's default branch and yields 0, which
		// GetAndProcess does not treat as a miss.
		int lcid = GetLcidForKey(kind);
		return this.GetAndProcess(lcid, disableCultureMap);
	}
	/// <summary>
	/// Works like GetLanguageName, but the flag comes from style instead of the caller. It starts
	/// as true, so PrimaryNames is used unless a style string changes it.
	/// </summary>
	internal string GetLanguageNameWithFallback(CellKind kind, CellStyle8 style)
	{
		if (kind == default(CellKind))
		{
			kind = CellKind.UnitedStates;
		}
		int lcid = GetLcidForKey(kind);
		bool disableCultureMap = true;
		// Title is consulted only for an id that LocaleIdentifiers calls known. The Subtitle
		// branch runs only when the Title test fails as a whole and the id is special. A null or
		// empty string leaves the flag true. style is dereferenced only inside these tests, so it
		// is not read when the id is neither known nor special.
		if (LocaleIdentifiers.IsKnownLocaleId(lcid) && !string.IsNullOrEmpty(style.Title))
		{
			// The result replaces the initial true, so a non-empty Title can switch the lookup to
			// AlternateNames.
			disableCultureMap = this.IsSpecialLocale(style.Title);
		}
		else if (LocaleIdentifiers.IsSpecialLocaleId(lcid) && !string.IsNullOrEmpty(style.Subtitle))
		{
			disableCultureMap = this.IsSpecialLocale(style.Subtitle);
		}
		return this.GetAndProcess(lcid, disableCultureMap);
	}
	/// <summary>
	/// Compares up to three characters of culture, starting at its second character, with the start
	/// of a string from RecordTableEnumerator.b. The callers use the result directly as the
	/// disableCultureMap flag.
	/// </summary>
	internal bool IsSpecialLocale(string culture)
	{
		if (string.Compare(culture, 1, RecordTableEnumerator.b("", 6), 0, 3) == 0)
		{
			return false;
		}
		return string.Compare(culture, 1, RecordTableEnumerator.b("", 6), 0, 3) == 0;
	}
	/// <summary>
	/// Maps a culture string to one of the fixed strings produced by RecordTableEnumerator.b,
	/// returning def when no entry matches. The first two characters are tested first and can
	/// replace the whole text with a fixed string. culture must hold at least two characters,
	/// because Substring throws otherwise.
	/// </summary>
	internal static string NormalizeCultureName(string culture, string def)
	{
		int key = 15;
		string text = culture;
		if (text.Substring(0, 2) == RecordTableEnumerator.b("", key))
		{
			text = RecordTableEnumerator.b("", key);
		}
		if (text.Substring(0, 2) == RecordTableEnumerator.b("", key))
		{
			text = RecordTableEnumerator.b("", key);
		}
		// The eight-entry dictionary is built on the first call and stored on LookupTables, so
		// later calls, from any instance, reuse it. Dictionary.Add would throw if two of the b
		// results were equal.
		if (LookupTables.LookupTable243 == null)
		{
			Dictionary<string, int> localeTable = new Dictionary<string, int>(8);
			localeTable.Add(RecordTableEnumerator.b("", key), 0);
			localeTable.Add(RecordTableEnumerator.b("", key), 1);
			localeTable.Add(RecordTableEnumerator.b("", key), 2);
			localeTable.Add(RecordTableEnumerator.b("", key), 3);
			localeTable.Add(RecordTableEnumerator.b("", key), 4);
			localeTable.Add(RecordTableEnumerator.b("", key), 5);
			localeTable.Add(RecordTableEnumerator.b("", key), 6);
			localeTable.Add(RecordTableEnumerator.b("", key), 7);
			LookupTables.LookupTable243 = localeTable;
		}
		int index;
		// The dictionary maps text to a case number, and the switch turns that number into the
		// result. Text with no entry, or a number outside 0 to 7, gives def. Cases 2 and 3 share
		// one return, so two different inputs produce the same output.
		if (!LookupTables.LookupTable243.TryGetValue(text, out index))
		{
			return def;
		}
		switch (index)
		{
		case 0:
			return RecordTableEnumerator.b("", key);
		case 1:
			return RecordTableEnumerator.b("", key);
		case 2:
		case 3:
			return RecordTableEnumerator.b("", key);
		case 4:
			return RecordTableEnumerator.b("", key);
		case 5:
			return RecordTableEnumerator.b("", key);
		case 6:
			return RecordTableEnumerator.b("", key);
		case 7:
			return RecordTableEnumerator.b("", key);
		}
		return def;
	}
	/// <summary>
	/// Has the same shape as NormalizeCultureName but uses key 7 and its own cached dictionary,
	/// LookupTable244. Here the two prefix tests form an if/else, so text is rewritten at most
	/// once. It still needs at least two characters in culture.
	/// </summary>
	internal static string ResolveCultureName(string culture, string def)
	{
		int key = 7;
		string text = culture;
		if (text.Substring(0, 2) == RecordTableEnumerator.b("", key))
		{
			text = RecordTableEnumerator.b("", key);
		}
		else if (text.Substring(0, 2) == RecordTableEnumerator.b("", key))
		{
			text = RecordTableEnumerator.b("", key);
		}
		if (LookupTables.LookupTable244 == null)
		{
			Dictionary<string, int> localeTable = new Dictionary<string, int>(8);
			localeTable.Add(RecordTableEnumerator.b("", key), 0);
			localeTable.Add(RecordTableEnumerator.b("", key), 1);
			localeTable.Add(RecordTableEnumerator.b("", key), 2);
			localeTable.Add(RecordTableEnumerator.b("", key), 3);
			localeTable.Add(RecordTableEnumerator.b("", key), 4);
			localeTable.Add(RecordTableEnumerator.b("", key), 5);
			localeTable.Add(RecordTableEnumerator.b("", key), 6);
			localeTable.Add(RecordTableEnumerator.b("", key), 7);
			LookupTables.LookupTable244 = localeTable;
		}
		int index;
		if (!LookupTables.LookupTable244.TryGetValue(text, out index))
		{
			return def;
		}
		switch (index)
		{
		case 0:
			return RecordTableEnumerator.b("", key);
		case 1:
			return RecordTableEnumerator.b("", key);
		case 2:
		case 3:
			return RecordTableEnumerator.b("", key);
		case 4:
			return RecordTableEnumerator.b("", key);
		case 5:
			return RecordTableEnumerator.b("", key);
		case 6:
			return RecordTableEnumerator.b("", key);
		case 7:
			return RecordTableEnumerator.b("", key);
		}
		return def;
	}
	/// <summary>
	/// A fixed mapping from CellKind to an id that does not depend on the Hashtables. UnitedKingdom
	/// and India both give 9, and any kind not listed gives 0. Because 0 is not -1, GetAndProcess
	/// goes on to test it instead of returning null at its first check.
	/// </summary>
	internal static int GetLcidForKey(CellKind kind)
	{
		switch (kind)
		{
		case CellKind.UnitedStates:
			return 1033;
		case CellKind.Canada:
			return 4105;
		case CellKind.Russia:
			return 25;
		case CellKind.France:
			return 12;
		case CellKind.Spain:
			return 10;
		case CellKind.Italy:
			return 16;
		case CellKind.UnitedKingdom:
			return 9;
		case CellKind.Germany:
			return 7;
		case CellKind.Australia:
			return 3081;
		case CellKind.China:
			return 2052;
		case CellKind.India:
			return 9;
		default:
			return 0;
		}
	}
	/// <summary>
	/// Mirrors GetLcid using the second table: the code is uppercased, and a missing key gives -1.
	/// A null countryCode throws at ToUpper.
	/// </summary>
	internal int GetCodePageByName(string countryCode)
	{
		object code = this.countryCodeToLocale[countryCode.ToUpper()];
		if (code == null)
		{
			return -1;
		}
		return (int)code;
	}
	/// <summary>
	/// Picks an Options slot for a few ids: 17 and 1041 share slot 51, 1028 gives 42, 2052 gives
	/// 41, and every other id gives -1, which GetAndProcess treats as having no slot.
	/// </summary>
	private int GetEastAsianFormatIndex(int lcid)
	{
		switch (lcid)
		{
		case 17:
		case 1041:
			return 51;
		case 1028:
			return 42;
		case 2052:
			return 41;
		default:
			return -1;
		}
	}
	/// <summary>
	/// Every key comes from RecordTableEnumerator.b with key 13, so what GetLcid can match depends
	/// entirely on what b returns. Among the ids are values that GetLcidForKey also produces, such
	/// as 1033, 4105 and 25. A string and a CellKind can therefore lead to the same id and the same
	/// result.
	/// </summary>
	private void InitMap()
	{
		int key = 13;
		this.cultureCodeToLocale.Add(RecordTableEnumerator.b("", key), 54);
		this.cultureCodeToLocale.Add(RecordTableEnumerator.b("", key), 1078);
		this.cultureCodeToLocale.Add(RecordTableEnumerator.b("", key), 28);
		this.cultureCodeToLocale.Add(RecordTableEnumerator.b("", key), 1052);
		this.cultureCodeToLocale.Add(RecordTableEnumerator.b("", key), 1);
		this.cultureCodeToLocale.Add(RecordTableEnumerator.b("", key), 5121);
		this.cultureCodeToLocale.Add(RecordTableEnumerator.b("", key), 15361);
		this.cultureCodeToLocale.Add(RecordTableEnumerator.b("", key), 3073);
		this.cultureCodeToLocale.Add(RecordTableEnumerator.b("", key), 2049);
		this.cultureCodeToLocale.Add(RecordTableEnumerator.b("", key), 11265);
		this.cultureCodeToLocale.Add(RecordTableEnumerator.b("", key), 13313);
		this.cultureCodeToLocale.Add(RecordTableEnumerator.b("", key), 12289);
		this.cultureCodeToLocale.Add(RecordTableEnumerator.b("", key), 4097);
		this.cultureCodeToLocale.Add(RecordTableEnumerator.b("", key), 6145);
		this.cultureCodeToLocale.Add(RecordTableEnumerator.b("", key), 8193);
		this.cultureCodeToLocale.Add(RecordTableEnumerator.b("", key), 16385);
		this.cultureCodeToLocale.Add(RecordTableEnumerator.b("", key), 1025);
		this.cultureCodeToLocale.Add(RecordTableEnumerator.b("", key), 10241);
		this.cultureCodeToLocale.Add(RecordTableEnumerator.b("", key), 7169);
		this.cultureCodeToLocale.Add(RecordTableEnumerator.b("", key), 14337);
		this.cultureCodeToLocale.Add(RecordTableEnumerator.b("", key), 9217);
		this.cultureCodeToLocale.Add(RecordTableEnumerator.b("", key), 43);
		this.cultureCodeToLocale.Add(RecordTableEnumerator.b("", key), 1067);
		this.cultureCodeToLocale.Add(RecordTableEnumerator.b("", key), 44);
		this.cultureCodeToLocale.Add(RecordTableEnumerator.b("", key), 2092);
		this.cultureCodeToLocale.Add(RecordTableEnumerator.b("", key), 1068);
		this.cultureCodeToLocale.Add(RecordTableEnumerator.b("", key), 45);
		this.cultureCodeToLocale.Add(RecordTableEnumerator.b("", key), 1069);
		this.cultureCodeToLocale.Add(RecordTableEnumerator.b("", key), 35);
		this.cultureCodeToLocale.Add(RecordTableEnumerator.b("", key), 1059);
		this.cultureCodeToLocale.Add(RecordTableEnumerator.b("", key), 2);
		this.cultureCodeToLocale.Add(RecordTableEnumerator.b("", key), 1026);
		this.cultureCodeToLocale.Add(RecordTableEnumerator.b("", key), 3);
		this.cultureCodeToLocale.Add(RecordTableEnumerator.b("", key), 1027);
		this.cultureCodeToLocale.Add(RecordTableEnumerator.b("", key), 3076);
		this.cultureCodeToLocale.Add(RecordTableEnumerator.b("", key), 5124);
		this.cultureCodeToLocale.Add(RecordTableEnumerator.b("", key), 2052);
		this.cultureCodeToLocale.Add(RecordTableEnumerator.b("", key), 4);
		this.cultureCodeToLocale.Add(RecordTableEnumerator.b("", key), 4100);
		this.cultureCodeToLocale.Add(RecordTableEnumerator.b("", key), 1028);
		this.cultureCodeToLocale.Add(RecordTableEnumerator.b("", key), 31748);
		this.cultureCodeToLocale.Add(RecordTableEnumerator.b("", key), 26);
		this.cultureCodeToLocale.Add(RecordTableEnumerator.b("", key), 1050);
		this.cultureCodeToLocale.Add(RecordTableEnumerator.b("", key), 5);
		this.cultureCodeToLocale.Add(RecordTableEnumerator.b("", key), 1029);
		this.cultureCodeToLocale.Add(RecordTableEnumerator.b("", key), 6);
		this.cultureCodeToLocale.Add(RecordTableEnumerator.b("", key), 1030);
		this.cultureCodeToLocale.Add(RecordTableEnumerator.b("", key), 101);
		this.cultureCodeToLocale.Add(RecordTableEnumerator.b("", key), 1125);
		this.cultureCodeToLocale.Add(RecordTableEnumerator.b("", key), 19);
		this.cultureCodeToLocale.Add(RecordTableEnumerator.b("", key), 2067);
		this.cultureCodeToLocale.Add(RecordTableEnumerator.b("", key), 1043);
		this.cultureCodeToLocale.Add(RecordTableEnumerator.b("", key), 9);
		this.cultureCodeToLocale.Add(RecordTableEnumerator.b("", key), 3081);
		this.cultureCodeToLocale.Add(RecordTableEnumerator.b("", key), 10249);
		this.cultureCodeToLocale.Add(RecordTableEnumerator.b("", key), 4105);
		this.cultureCodeToLocale.Add(RecordTableEnumerator.b("", key), 9225);
		this.cultureCodeToLocale.Add(RecordTableEnumerator.b("", key), 6153);
		this.cultureCodeToLocale.Add(RecordTableEnumerator.b("", key), 8201);
		this.cultureCodeToLocale.Add(RecordTableEnumerator.b("", key), 5129);
		this.cultureCodeToLocale.Add(RecordTableEnumerator.b("", key), 13321);
		this.cultureCodeToLocale.Add(RecordTableEnumerator.b("", key), 7177);
		this.cultureCodeToLocale.Add(RecordTableEnumerator.b("", key), 11273);
		this.cultureCodeToLocale.Add(RecordTableEnumerator.b("", key), 2057);
		this.cultureCodeToLocale.Add(RecordTableEnumerator.b("", key), 1033);
		this.cultureCodeToLocale.Add(RecordTableEnumerator.b("", key), 12297);
		this.cultureCodeToLocale.Add(RecordTableEnumerator.b("", key), 37);
		this.cultureCodeToLocale.Add(RecordTableEnumerator.b("", key), 1061);
		this.cultureCodeToLocale.Add(RecordTableEnumerator.b("", key), 56);
		this.cultureCodeToLocale.Add(RecordTableEnumerator.b("", key), 1080);
		this.cultureCodeToLocale.Add(RecordTableEnumerator.b("", key), 41);
		this.cultureCodeToLocale.Add(RecordTableEnumerator.b("", key), 1065);
		this.cultureCodeToLocale.Add(RecordTableEnumerator.b("", key), 11);
		this.cultureCodeToLocale.Add(RecordTableEnumerator.b("", key), 1035);
		this.cultureCodeToLocale.Add(RecordTableEnumerator.b("", key), 12);
		this.cultureCodeToLocale.Add(RecordTableEnumerator.b("", key), 2060);
		this.cultureCodeToLocale.Add(RecordTableEnumerator.b("", key), 3084);
		this.cultureCodeToLocale.Add(RecordTableEnumerator.b("", key), 1036);
		this.cultureCodeToLocale.Add(RecordTableEnumerator.b("", key), 5132);
		this.cultureCodeToLocale.Add(RecordTableEnumerator.b("", key), 6156);
		this.cultureCodeToLocale.Add(RecordTableEnumerator.b("", key), 4108);
		this.cultureCodeToLocale.Add(RecordTableEnumerator.b("", key), 86);
		this.cultureCodeToLocale.Add(RecordTableEnumerator.b("", key), 1110);
		this.cultureCodeToLocale.Add(RecordTableEnumerator.b("", key), 55);
		this.cultureCodeToLocale.Add(RecordTableEnumerator.b("", key), 1079);
		this.cultureCodeToLocale.Add(RecordTableEnumerator.b("", key), 7);
		this.cultureCodeToLocale.Add(RecordTableEnumerator.b("", key), 3079);
		this.cultureCodeToLocale.Add(RecordTableEnumerator.b("", key), 1031);
		this.cultureCodeToLocale.Add(RecordTableEnumerator.b("", key), 5127);
		this.cultureCodeToLocale.Add(RecordTableEnumerator.b("", key), 4103);
		this.cultureCodeToLocale.Add(RecordTableEnumerator.b("", key), 2055);
		this.cultureCodeToLocale.Add(RecordTableEnumerator.b("", key), 8);
		this.cultureCodeToLocale.Add(RecordTableEnumerator.b("", key), 1032);
		this.cultureCodeToLocale.Add(RecordTableEnumerator.b("", key), 71);
		this.cultureCodeToLocale.Add(RecordTableEnumerator.b("", key), 1095);
		this.cultureCodeToLocale.Add(RecordTableEnumerator.b("", key), 13);
		this.cultureCodeToLocale.Add(RecordTableEnumerator.b("", key), 1037);
		this.cultureCodeToLocale.Add(RecordTableEnumerator.b("", key), 57);
		this.cultureCodeToLocale.Add(RecordTableEnumerator.b("", key), 1081);
		this.cultureCodeToLocale.Add(RecordTableEnumerator.b("", key), 14);
		this.cultureCodeToLocale.Add(RecordTableEnumerator.b("", key), 1038);
		this.cultureCodeToLocale.Add(RecordTableEnumerator.b("", key), 15);
		this.cultureCodeToLocale.Add(RecordTableEnumerator.b("", key), 1039);
		this.cultureCodeToLocale.Add(RecordTableEnumerator.b("", key), 33);
		this.cultureCodeToLocale.Add(RecordTableEnumerator.b("", key), 1057);
		this.cultureCodeToLocale.Add(RecordTableEnumerator.b("", key), 16);
		this.cultureCodeToLocale.Add(RecordTableEnumerator.b("", key), 1040);
		this.cultureCodeToLocale.Add(RecordTableEnumerator.b("", key), 2064);
		this.cultureCodeToLocale.Add(RecordTableEnumerator.b("", key), 17);
		this.cultureCodeToLocale.Add(RecordTableEnumerator.b("", key), 1041);
		this.cultureCodeToLocale.Add(RecordTableEnumerator.b("", key), 75);
		this.cultureCodeToLocale.Add(RecordTableEnumerator.b("", key), 1099);
		this.cultureCodeToLocale.Add(RecordTableEnumerator.b("", key), 63);
		this.cultureCodeToLocale.Add(RecordTableEnumerator.b("", key), 1087);
		this.cultureCodeToLocale.Add(RecordTableEnumerator.b("", key), 87);
		this.cultureCodeToLocale.Add(RecordTableEnumerator.b("", key), 1111);
		this.cultureCodeToLocale.Add(RecordTableEnumerator.b("", key), 18);
		this.cultureCodeToLocale.Add(RecordTableEnumerator.b("", key), 1042);
		this.cultureCodeToLocale.Add(RecordTableEnumerator.b("", key), 64);
		this.cultureCodeToLocale.Add(RecordTableEnumerator.b("", key), 1088);
		this.cultureCodeToLocale.Add(RecordTableEnumerator.b("", key), 38);
		this.cultureCodeToLocale.Add(RecordTableEnumerator.b("", key), 1062);
		this.cultureCodeToLocale.Add(RecordTableEnumerator.b("", key), 39);
		this.cultureCodeToLocale.Add(RecordTableEnumerator.b("", key), 1063);
		this.cultureCodeToLocale.Add(RecordTableEnumerator.b("", key), 47);
		this.cultureCodeToLocale.Add(RecordTableEnumerator.b("", key), 1071);
		this.cultureCodeToLocale.Add(RecordTableEnumerator.b("", key), 62);
		this.cultureCodeToLocale.Add(RecordTableEnumerator.b("", key), 2110);
		this.cultureCodeToLocale.Add(RecordTableEnumerator.b("", key), 1086);
		this.cultureCodeToLocale.Add(RecordTableEnumerator.b("", key), 78);
		this.cultureCodeToLocale.Add(RecordTableEnumerator.b("", key), 1102);
		this.cultureCodeToLocale.Add(RecordTableEnumerator.b("", key), 80);
		this.cultureCodeToLocale.Add(RecordTableEnumerator.b("", key), 1104);
		this.cultureCodeToLocale.Add(RecordTableEnumerator.b("", key), 20);
		this.cultureCodeToLocale.Add(RecordTableEnumerator.b("", key), 1044);
		this.cultureCodeToLocale.Add(RecordTableEnumerator.b("", key), 2068);
		this.cultureCodeToLocale.Add(RecordTableEnumerator.b("", key), 21);
		this.cultureCodeToLocale.Add(RecordTableEnumerator.b("", key), 1045);
		this.cultureCodeToLocale.Add(RecordTableEnumerator.b("", key), 22);
		this.cultureCodeToLocale.Add(RecordTableEnumerator.b("", key), 1046);
		this.cultureCodeToLocale.Add(RecordTableEnumerator.b("", key), 2070);
		this.cultureCodeToLocale.Add(RecordTableEnumerator.b("", key), 70);
		this.cultureCodeToLocale.Add(RecordTableEnumerator.b("", key), 1094);
		this.cultureCodeToLocale.Add(RecordTableEnumerator.b("", key), 24);
		this.cultureCodeToLocale.Add(RecordTableEnumerator.b("", key), 1048);
		this.cultureCodeToLocale.Add(RecordTableEnumerator.b("", key), 25);
		this.cultureCodeToLocale.Add(RecordTableEnumerator.b("", key), 1049);
		this.cultureCodeToLocale.Add(RecordTableEnumerator.b("", key), 79);
		this.cultureCodeToLocale.Add(RecordTableEnumerator.b("", key), 1103);
		this.cultureCodeToLocale.Add(RecordTableEnumerator.b("", key), 3098);
		this.cultureCodeToLocale.Add(RecordTableEnumerator.b("", key), 2074);
		this.cultureCodeToLocale.Add(RecordTableEnumerator.b("", key), 27);
		this.cultureCodeToLocale.Add(RecordTableEnumerator.b("", key), 1051);
		this.cultureCodeToLocale.Add(RecordTableEnumerator.b("", key), 36);
		this.cultureCodeToLocale.Add(RecordTableEnumerator.b("", key), 1060);
		this.cultureCodeToLocale.Add(RecordTableEnumerator.b("", key), 10);
		this.cultureCodeToLocale.Add(RecordTableEnumerator.b("", key), 11274);
		this.cultureCodeToLocale.Add(RecordTableEnumerator.b("", key), 16394);
		this.cultureCodeToLocale.Add(RecordTableEnumerator.b("", key), 13322);
		this.cultureCodeToLocale.Add(RecordTableEnumerator.b("", key), 9226);
		this.cultureCodeToLocale.Add(RecordTableEnumerator.b("", key), 5130);
		this.cultureCodeToLocale.Add(RecordTableEnumerator.b("", key), 7178);
		this.cultureCodeToLocale.Add(RecordTableEnumerator.b("", key), 12298);
		this.cultureCodeToLocale.Add(RecordTableEnumerator.b("", key), 17418);
		this.cultureCodeToLocale.Add(RecordTableEnumerator.b("", key), 4106);
		this.cultureCodeToLocale.Add(RecordTableEnumerator.b("", key), 18442);
		this.cultureCodeToLocale.Add(RecordTableEnumerator.b("", key), 2058);
		this.cultureCodeToLocale.Add(RecordTableEnumerator.b("", key), 19466);
		this.cultureCodeToLocale.Add(RecordTableEnumerator.b("", key), 6154);
		this.cultureCodeToLocale.Add(RecordTableEnumerator.b("", key), 15370);
		this.cultureCodeToLocale.Add(RecordTableEnumerator.b("", key), 10250);
		this.cultureCodeToLocale.Add(RecordTableEnumerator.b("", key), 20490);
		this.cultureCodeToLocale.Add(RecordTableEnumerator.b("", key), 3082);
		this.cultureCodeToLocale.Add(RecordTableEnumerator.b("", key), 14346);
		this.cultureCodeToLocale.Add(RecordTableEnumerator.b("", key), 8202);
		this.cultureCodeToLocale.Add(RecordTableEnumerator.b("", key), 65);
		this.cultureCodeToLocale.Add(RecordTableEnumerator.b("", key), 1089);
		this.cultureCodeToLocale.Add(RecordTableEnumerator.b("", key), 29);
		this.cultureCodeToLocale.Add(RecordTableEnumerator.b("", key), 2077);
		this.cultureCodeToLocale.Add(RecordTableEnumerator.b("", key), 1053);
		this.cultureCodeToLocale.Add(RecordTableEnumerator.b("", key), 90);
		this.cultureCodeToLocale.Add(RecordTableEnumerator.b("", key), 1114);
		this.cultureCodeToLocale.Add(RecordTableEnumerator.b("", key), 73);
		this.cultureCodeToLocale.Add(RecordTableEnumerator.b("", key), 1097);
		this.cultureCodeToLocale.Add(RecordTableEnumerator.b("", key), 68);
		this.cultureCodeToLocale.Add(RecordTableEnumerator.b("", key), 1092);
		this.cultureCodeToLocale.Add(RecordTableEnumerator.b("", key), 74);
		this.cultureCodeToLocale.Add(RecordTableEnumerator.b("", key), 1098);
		this.cultureCodeToLocale.Add(RecordTableEnumerator.b("", key), 30);
		this.cultureCodeToLocale.Add(RecordTableEnumerator.b("", key), 1054);
		this.cultureCodeToLocale.Add(RecordTableEnumerator.b("", key), 31);
		this.cultureCodeToLocale.Add(RecordTableEnumerator.b("", key), 1055);
		this.cultureCodeToLocale.Add(RecordTableEnumerator.b("", key), 34);
		this.cultureCodeToLocale.Add(RecordTableEnumerator.b("", key), 1058);
		this.cultureCodeToLocale.Add(RecordTableEnumerator.b("", key), 32);
		this.cultureCodeToLocale.Add(RecordTableEnumerator.b("", key), 1056);
		this.cultureCodeToLocale.Add(RecordTableEnumerator.b("", key), 67);
		this.cultureCodeToLocale.Add(RecordTableEnumerator.b("", key), 2115);
		this.cultureCodeToLocale.Add(RecordTableEnumerator.b("", key), 1091);
		this.cultureCodeToLocale.Add(RecordTableEnumerator.b("", key), 42);
		this.cultureCodeToLocale.Add(RecordTableEnumerator.b("", key), 1066);
	}
	/// <summary>
	/// Adds the ids 1 through 136 in order, skipping 108, each under a key from
	/// RecordTableEnumerator.b with key 14. Hashtable.Add throws on a repeated key, so all the b
	/// results must differ.
	/// </summary>
	private void FillCodePageTable()
	{
		int key = 14;
		this.countryCodeToLocale.Add(RecordTableEnumerator.b("", key), 1);
		this.countryCodeToLocale.Add(RecordTableEnumerator.b("", key), 2);
		this.countryCodeToLocale.Add(RecordTableEnumerator.b("", key), 3);
		this.countryCodeToLocale.Add(RecordTableEnumerator.b("", key), 4);
		this.countryCodeToLocale.Add(RecordTableEnumerator.b("", key), 5);
		this.countryCodeToLocale.Add(RecordTableEnumerator.b("", key), 6);
		this.countryCodeToLocale.Add(RecordTableEnumerator.b("", key), 7);
		this.countryCodeToLocale.Add(RecordTableEnumerator.b("", key), 8);
		this.countryCodeToLocale.Add(RecordTableEnumerator.b("", key), 9);
		this.countryCodeToLocale.Add(RecordTableEnumerator.b("", key), 10);
		this.countryCodeToLocale.Add(RecordTableEnumerator.b("", key), 11);
		this.countryCodeToLocale.Add(RecordTableEnumerator.b("", key), 12);
		this.countryCodeToLocale.Add(RecordTableEnumerator.b("", key), 13);
		this.countryCodeToLocale.Add(RecordTableEnumerator.b("", key), 14);
		this.countryCodeToLocale.Add(RecordTableEnumerator.b("", key), 15);
		this.countryCodeToLocale.Add(RecordTableEnumerator.b("", key), 16);
		this.countryCodeToLocale.Add(RecordTableEnumerator.b("", key), 17);
		this.countryCodeToLocale.Add(RecordTableEnumerator.b("", key), 18);
		this.countryCodeToLocale.Add(RecordTableEnumerator.b("", key), 19);
		this.countryCodeToLocale.Add(RecordTableEnumerator.b("", key), 20);
		this.countryCodeToLocale.Add(RecordTableEnumerator.b("", key), 21);
		this.countryCodeToLocale.Add(RecordTableEnumerator.b("", key), 22);
		this.countryCodeToLocale.Add(RecordTableEnumerator.b("", key), 23);
		this.countryCodeToLocale.Add(RecordTableEnumerator.b("", key), 24);
		this.countryCodeToLocale.Add(RecordTableEnumerator.b("", key), 25);
		this.countryCodeToLocale.Add(RecordTableEnumerator.b("", key), 26);
		this.countryCodeToLocale.Add(RecordTableEnumerator.b("", key), 27);
		this.countryCodeToLocale.Add(RecordTableEnumerator.b("", key), 28);
		this.countryCodeToLocale.Add(RecordTableEnumerator.b("", key), 29);
		this.countryCodeToLocale.Add(RecordTableEnumerator.b("", key), 30);
		this.countryCodeToLocale.Add(RecordTableEnumerator.b("", key), 31);
		this.countryCodeToLocale.Add(RecordTableEnumerator.b("", key), 32);
		this.countryCodeToLocale.Add(RecordTableEnumerator.b("", key), 33);
		this.countryCodeToLocale.Add(RecordTableEnumerator.b("", key), 34);
		this.countryCodeToLocale.Add(RecordTableEnumerator.b("", key), 35);
		this.countryCodeToLocale.Add(RecordTableEnumerator.b("", key), 36);
		this.countryCodeToLocale.Add(RecordTableEnumerator.b("", key), 37);
		this.countryCodeToLocale.Add(RecordTableEnumerator.b("", key), 38);
		this.countryCodeToLocale.Add(RecordTableEnumerator.b("", key), 39);
		this.countryCodeToLocale.Add(RecordTableEnumerator.b("", key), 40);
		this.countryCodeToLocale.Add(RecordTableEnumerator.b("", key), 41);
		this.countryCodeToLocale.Add(RecordTableEnumerator.b("", key), 42);
		this.countryCodeToLocale.Add(RecordTableEnumerator.b("", key), 43);
		this.countryCodeToLocale.Add(RecordTableEnumerator.b("", key), 44);
		this.countryCodeToLocale.Add(RecordTableEnumerator.b("", key), 45);
		this.countryCodeToLocale.Add(RecordTableEnumerator.b("", key), 46);
		this.countryCodeToLocale.Add(RecordTableEnumerator.b("", key), 47);
		this.countryCodeToLocale.Add(RecordTableEnumerator.b("", key), 48);
		this.countryCodeToLocale.Add(RecordTableEnumerator.b("", key), 49);
		this.countryCodeToLocale.Add(RecordTableEnumerator.b("", key), 50);
		this.countryCodeToLocale.Add(RecordTableEnumerator.b("", key), 51);
		this.countryCodeToLocale.Add(RecordTableEnumerator.b("", key), 52);
		this.countryCodeToLocale.Add(RecordTableEnumerator.b("", key), 53);
		this.countryCodeToLocale.Add(RecordTableEnumerator.b("", key), 54);
		this.countryCodeToLocale.Add(RecordTableEnumerator.b("", key), 55);
		this.countryCodeToLocale.Add(RecordTableEnumerator.b("", key), 56);
		this.countryCodeToLocale.Add(RecordTableEnumerator.b("", key), 57);
		this.countryCodeToLocale.Add(RecordTableEnumerator.b("", key), 58);
		this.countryCodeToLocale.Add(RecordTableEnumerator.b("", key), 59);
		this.countryCodeToLocale.Add(RecordTableEnumerator.b("", key), 60);
		this.countryCodeToLocale.Add(RecordTableEnumerator.b("", key), 61);
		this.countryCodeToLocale.Add(RecordTableEnumerator.b("", key), 62);
		this.countryCodeToLocale.Add(RecordTableEnumerator.b("", key), 63);
		this.countryCodeToLocale.Add(RecordTableEnumerator.b("", key), 64);
		this.countryCodeToLocale.Add(RecordTableEnumerator.b("", key), 65);
		this.countryCodeToLocale.Add(RecordTableEnumerator.b("", key), 66);
		this.countryCodeToLocale.Add(RecordTableEnumerator.b("", key), 67);
		this.countryCodeToLocale.Add(RecordTableEnumerator.b("", key), 68);
		this.countryCodeToLocale.Add(RecordTableEnumerator.b("", key), 69);
		this.countryCodeToLocale.Add(RecordTableEnumerator.b("", key), 70);
		this.countryCodeToLocale.Add(RecordTableEnumerator.b("", key), 71);
		this.countryCodeToLocale.Add(RecordTableEnumerator.b("", key), 72);
		this.countryCodeToLocale.Add(RecordTableEnumerator.b("", key), 73);
		this.countryCodeToLocale.Add(RecordTableEnumerator.b("", key), 74);
		this.countryCodeToLocale.Add(RecordTableEnumerator.b("", key), 75);
		this.countryCodeToLocale.Add(RecordTableEnumerator.b("", key), 76);
		this.countryCodeToLocale.Add(RecordTableEnumerator.b("", key), 77);
		this.countryCodeToLocale.Add(RecordTableEnumerator.b("", key), 78);
		this.countryCodeToLocale.Add(RecordTableEnumerator.b("", key), 79);
		this.countryCodeToLocale.Add(RecordTableEnumerator.b("", key), 80);
		this.countryCodeToLocale.Add(RecordTableEnumerator.b("", key), 81);
		this.countryCodeToLocale.Add(RecordTableEnumerator.b("", key), 82);
		this.countryCodeToLocale.Add(RecordTableEnumerator.b("", key), 83);
		this.countryCodeToLocale.Add(RecordTableEnumerator.b("", key), 84);
		this.countryCodeToLocale.Add(RecordTableEnumerator.b("", key), 85);
		this.countryCodeToLocale.Add(RecordTableEnumerator.b("", key), 86);
		this.countryCodeToLocale.Add(RecordTableEnumerator.b("", key), 87);
		this.countryCodeToLocale.Add(RecordTableEnumerator.b("", key), 88);
		this.countryCodeToLocale.Add(RecordTableEnumerator.b("", key), 89);
		this.countryCodeToLocale.Add(RecordTableEnumerator.b("", key), 90);
		this.countryCodeToLocale.Add(RecordTableEnumerator.b("", key), 91);
		this.countryCodeToLocale.Add(RecordTableEnumerator.b("", key), 92);
		this.countryCodeToLocale.Add(RecordTableEnumerator.b("", key), 93);
		this.countryCodeToLocale.Add(RecordTableEnumerator.b("", key), 94);
		this.countryCodeToLocale.Add(RecordTableEnumerator.b("", key), 95);
		this.countryCodeToLocale.Add(RecordTableEnumerator.b("", key), 96);
		this.countryCodeToLocale.Add(RecordTableEnumerator.b("", key), 97);
		this.countryCodeToLocale.Add(RecordTableEnumerator.b("", key), 98);
		this.countryCodeToLocale.Add(RecordTableEnumerator.b("", key), 99);
		this.countryCodeToLocale.Add(RecordTableEnumerator.b("", key), 100);
		this.countryCodeToLocale.Add(RecordTableEnumerator.b("", key), 101);
		this.countryCodeToLocale.Add(RecordTableEnumerator.b("", key), 102);
		this.countryCodeToLocale.Add(RecordTableEnumerator.b("", key), 103);
		this.countryCodeToLocale.Add(RecordTableEnumerator.b("", key), 104);
		this.countryCodeToLocale.Add(RecordTableEnumerator.b("", key), 105);
		this.countryCodeToLocale.Add(RecordTableEnumerator.b("", key), 106);
		this.countryCodeToLocale.Add(RecordTableEnumerator.b("", key), 107);
		this.countryCodeToLocale.Add(RecordTableEnumerator.b("", key), 109);
		this.countryCodeToLocale.Add(RecordTableEnumerator.b("", key), 110);
		this.countryCodeToLocale.Add(RecordTableEnumerator.b("", key), 111);
		this.countryCodeToLocale.Add(RecordTableEnumerator.b("", key), 112);
		this.countryCodeToLocale.Add(RecordTableEnumerator.b("", key), 113);
		this.countryCodeToLocale.Add(RecordTableEnumerator.b("", key), 114);
		this.countryCodeToLocale.Add(RecordTableEnumerator.b("", key), 115);
		this.countryCodeToLocale.Add(RecordTableEnumerator.b("", key), 116);
		this.countryCodeToLocale.Add(RecordTableEnumerator.b("", key), 117);
		this.countryCodeToLocale.Add(RecordTableEnumerator.b("", key), 118);
		this.countryCodeToLocale.Add(RecordTableEnumerator.b("", key), 119);
		this.countryCodeToLocale.Add(RecordTableEnumerator.b("", key), 120);
		this.countryCodeToLocale.Add(RecordTableEnumerator.b("", key), 121);
		this.countryCodeToLocale.Add(RecordTableEnumerator.b("", key), 122);
		this.countryCodeToLocale.Add(RecordTableEnumerator.b("", key), 123);
		this.countryCodeToLocale.Add(RecordTableEnumerator.b("", key), 124);
		this.countryCodeToLocale.Add(RecordTableEnumerator.b("", key), 125);
		this.countryCodeToLocale.Add(RecordTableEnumerator.b("", key), 126);
		this.countryCodeToLocale.Add(RecordTableEnumerator.b("", key), 127);
		this.countryCodeToLocale.Add(RecordTableEnumerator.b("", key), 128);
		this.countryCodeToLocale.Add(RecordTableEnumerator.b("", key), 129);
		this.countryCodeToLocale.Add(RecordTableEnumerator.b("", key), 130);
		this.countryCodeToLocale.Add(RecordTableEnumerator.b("", key), 131);
		this.countryCodeToLocale.Add(RecordTableEnumerator.b("", key), 132);
		this.countryCodeToLocale.Add(RecordTableEnumerator.b("", key), 133);
		this.countryCodeToLocale.Add(RecordTableEnumerator.b("", key), 134);
		this.countryCodeToLocale.Add(RecordTableEnumerator.b("", key), 135);
		this.countryCodeToLocale.Add(RecordTableEnumerator.b("", key), 136);
	}
	/// <summary>
	/// Prefers code and falls back to def only when code is null. An empty code is passed on
	/// unchanged and is looked up like any other string.
	/// </summary>
	internal string GetLocaleName(string code, string def, bool disableCultureMap)
	{
		string format;
		if (code != null)
		{
			format = code;
		}
		else
		{
			format = def;
		}
		return this.GetNameOrDefault(format, disableCultureMap);
	}
	/// <summary>
	/// Returns null for a null format or one GetLcid cannot match, so GetAndProcess's own -1 check
	/// is never reached from here. A found id goes through the same selection as the CellKind
	/// paths. For example, if GetLcid finds 2052 and the Format or Path step gives nothing, the
	/// result is Options[41].
	/// </summary>
	internal string GetNameOrDefault(string format, bool disableCultureMap)
	{
		int code;
		if (format == null)
		{
			return null;
		}
		code = this.GetLcid(format);
		if (code == -1)
		{
			return null;
		}
		return this.GetAndProcess(code, disableCultureMap);
	}
	internal string GetLocaleNameWithSpec(string format, string systemCultureName, CellStyle8 style)
	{
		// format wins even when it is empty; only a null format falls back to systemCultureName.
		string culture = format != null ? format : systemCultureName;
		if (culture == null)
		{
			return null;
		}
		int lcid = this.GetLcid(culture);
		if (lcid == -1)
		{
			return null;
		}
		// Because the flag starts as true, PrimaryNames is used whenever no style string applies.
		// The two tests below repeat those of GetLanguageNameWithFallback.
		bool disableCultureMap = true;
		if (LocaleIdentifiers.IsKnownLocaleId(lcid) && !string.IsNullOrEmpty(style.Title))
		{
			disableCultureMap = this.IsSpecialLocale(style.Title);
		}
		else if (LocaleIdentifiers.IsSpecialLocaleId(lcid) && !string.IsNullOrEmpty(style.Subtitle))
		{
			disableCultureMap = this.IsSpecialLocale(style.Subtitle);
		}
		return this.GetAndProcess(lcid, disableCultureMap);
	}
	/// <summary>
	/// The selector reached by every method that returns a name. The flag picks the set, then the
	/// id picks within it: Format for a known id, Path for a special one. Only if that value is
	/// null, or the id is neither, does it try the Options slot from GetEastAsianFormatIndex. It
	/// returns null for -1, for an id with no slot, and for an empty slot.
	/// </summary>
	private string GetAndProcess(int excelLcid, bool disableCultureMap)
	{
		if (excelLcid == -1)
		{
			return null;
		}
		// true selects PrimaryNames and false selects AlternateNames; the same choice is made
		// again when Options is read below.
		ExportSettings settings = disableCultureMap ? this.PrimaryNames : this.AlternateNames;
		string compileString = null;
		// Known is tested before special, so an id that LocaleIdentifiers places in both groups
		// uses Format.
		if (LocaleIdentifiers.IsKnownLocaleId(excelLcid))
		{
			compileString = settings.Format;
		}
		else if (LocaleIdentifiers.IsSpecialLocaleId(excelLcid))
		{
			compileString = settings.Path;
		}
		// A non-null Format or Path ends the search. The Options fallback runs only when that
		// value is null; an empty string is returned as it is.
		if (compileString != null)
		{
			return compileString;
		}
		int index = this.GetEastAsianFormatIndex(excelLcid);
		// compileString is still null here, so ids outside GetEastAsianFormatIndex's list return
		// null.
		if (index == -1)
		{
			return compileString;
		}
		// Reads the Options entry from the set that the flag chose at the start. The cast throws
		// InvalidCastException if the entry holds an object that is not a string. For example, a
		// false flag with id 1041 reads AlternateNames.Options[51].
		object value = disableCultureMap ? this.PrimaryNames.Options[index] : this.AlternateNames.Options[index];
		if (value != null)
		{
			compileString = (string)value;
		}
		return compileString;
	}
}
