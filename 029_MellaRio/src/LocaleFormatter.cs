/*
 * Holds a formatter's locale state, which is a CultureInfo, a CultureCode and a locale id kept in
 * step, and lazily builds culture-derived helpers from it: a LocaleFormatParser, a
 * CultureSymbolMatcher, date and time format sets, a 59-slot table of built-in format strings, an
 * evaluator cache and a default NumberFormatter2. SetCulture and SetCultureCode update the three
 * identity fields together and then call ResetCaches. ResetCaches recreates the parser from the
 * new culture and drops every other derived object, so the next getter rebuilds it. Evaluation
 * calls resolve an Evaluator2 either by table index (FindEvaluator, through GetFormatString) or by
 * format text (LookupCached), and run it with this instance's ParseSettings. The date-pattern
 * helpers order the year, month and day parts by the parser's DateKind.
 */
using System;
using System.Globalization;
using System.Collections;
using System.Text;

internal class LocaleFormatter
{
	/// <summary>
	/// The setters keep this in step with culture and localeId. SetCulture(null) and
	/// SetCultureCode(None) store None when they fall back to CultureInfo.CurrentCulture, and
	/// SetCulture(null) reads None as a sign that no explicit code is in force.
	/// </summary>
	private CultureCode cultureCode;

	/// <summary>
	/// This is a plain flag: no culture setter or cache reset touches it, and only SetIsCustom and
	/// CopyFrom write it.
	/// </summary>
	private bool isCustom;

	/// <summary>
	/// CopyFrom does not copy this, and culture changes do not clear it.
	/// </summary>
	private FormatContext context;

	/// <summary>
	/// This is derived from culture or cultureCode through LocaleCodes, and GetFormatString
	/// branches on it to choose language-dependent slots.
	/// </summary>
	private short localeId;

	private CultureInfo culture;

	private CultureSymbolMatcher symbolMatcher;

	/// <summary>
	/// ResetCaches recreates this from culture. The other lazy helpers and the string table read
	/// their date parts and separator from it, so it must exist before any of them is built.
	/// </summary>
	private LocaleFormatParser formatParser;

	private DateFormatSet dateFormats;

	private TimeFormatSet timeFormats;

	private string[] formatStrings;

	/// <summary>
	/// This is created with capacity 50 only when a lookup asks for caching. It stays null until
	/// then, and becomes null again after any culture change or CopyFrom.
	/// </summary>
	private Hashtable formatCache;

	private NumberFormatter2 defaultEvaluator;

	/// <summary>
	/// One instance serves the formatter's whole lifetime and is passed to every evaluation.
	/// Culture changes and CopyFrom leave it as it is.
	/// </summary>
	private ParseSettings registry = new ParseSettings();

	/// <summary>
	/// This starts at 11 and changes only through SetRevision or CopyFrom.
	/// </summary>
	private int revision = 11;

	public LocaleFormatter()
	{
		SetCulture(null);
	}

	public LocaleFormatter(CultureInfo culture)
	{
		SetCulture(culture);
	}

	/// <summary>
	/// None is routed through SetCulture(null) so that culture gets filled from
	/// CultureInfo.CurrentCulture. On a fresh instance culture is still null, so the early return
	/// there cannot fire.
	/// </summary>
	public LocaleFormatter(CultureCode code)
	{
		if (code == CultureCode.None)
		{
			SetCulture(null);
		}
		else
		{
			SetCultureCode(code);
		}
	}

	/// <summary>
	/// Takes the other instance's culture identity, flag and revision, and assigns its parser and
	/// symbol matcher. It nulls the format sets, string table, evaluator cache and default
	/// evaluator, so this instance rebuilds them lazily. context and registry stay this instance's
	/// own.
	/// </summary>
	internal void CopyFrom(LocaleFormatter other)
	{
		isCustom = other.isCustom;
		cultureCode = other.cultureCode;
		culture = other.culture;
		localeId = other.localeId;
		formatParser = other.formatParser;
		symbolMatcher = other.symbolMatcher;
		revision = other.revision;
		timeFormats = null;
		dateFormats = null;
		formatStrings = null;
		formatCache = null;
		defaultEvaluator = null;
	}

	/// <summary>
	/// This must run after culture is assigned, because the new parser is built from it. Every
	/// other helper is nulled rather than rebuilt, so the cost is paid on first use.
	/// </summary>
	private void ResetCaches()
	{
		formatParser = new LocaleFormatParser(culture);
		symbolMatcher = null;
		timeFormats = null;
		dateFormats = null;
		formatStrings = null;
		formatCache = null;
		defaultEvaluator = null;
	}

	public CultureInfo GetCulture()
	{
		return culture;
	}

	public void SetCulture(CultureInfo value)
	{
		// The early return tests only cultureCode, so any culture held while cultureCode is None
		// is kept as it is, even if CultureInfo.CurrentCulture has changed since.
		if (value == null)
		{
			if (culture != null && cultureCode == CultureCode.None)
			{
				return;
			}
			// This captures the current culture at this moment. Later changes to
			// CultureInfo.CurrentCulture are not followed until a setter runs again.
			culture = CultureInfo.CurrentCulture;
			cultureCode = CultureCode.None;
			localeId = LocaleCodes.GetLcidFromCulture(CultureInfo.CurrentCulture);
			ResetCaches();
		}
		else if (!value.Equals(culture))
		{
			// An equal culture skips the reset, so redundant calls keep the caches. Otherwise the
			// code is derived from the new locale id, not from the culture directly.
			culture = value;
			localeId = LocaleCodes.GetLcidFromCulture(value);
			cultureCode = LocaleCodes.ToLanguageCode(localeId);
			ResetCaches();
		}
	}

	public CultureCode GetCultureCode()
	{
		return cultureCode;
	}

	public void SetCultureCode(CultureCode value)
	{
		// An unchanged code returns without touching anything, including None: calling with None
		// while the code is already None does not refresh from CultureInfo.CurrentCulture.
		if (cultureCode == value)
		{
			return;
		}
		cultureCode = value;
		if (value != CultureCode.None)
		{
			// For an explicit code, the locale id comes from LocaleCodes.ToLcid and the culture
			// from CultureHelper.awax.
			localeId = LocaleCodes.ToLcid(value);
			culture = CultureHelper.awax(value);
		}
		else
		{
			culture = CultureInfo.CurrentCulture;
			localeId = LocaleCodes.GetLcidFromCulture(culture);
		}
		ResetCaches();
	}

	public bool GetIsCustom()
	{
		return isCustom;
	}

	public void SetIsCustom(bool value)
	{
		isCustom = value;
	}

	internal FormatContext GetContext()
	{
		return context;
	}

	internal void SetContext(FormatContext value)
	{
		context = value;
	}

	internal short GetLocaleId()
	{
		return localeId;
	}

	internal LocaleFormatParser GetSymbols()
	{
		return formatParser;
	}

	/// <summary>
	/// Built on first call from the current culture and parser. ResetCaches discards it, while
	/// CopyFrom carries it across.
	/// </summary>
	internal CultureSymbolMatcher GetNumberFormats()
	{
		if (symbolMatcher == null)
		{
			symbolMatcher = new CultureSymbolMatcher(culture, GetSymbols());
		}
		return symbolMatcher;
	}

	internal DateFormatSet GetDateFormats()
	{
		// Building the date set also forces GetNumberFormats. The builder is fed the symbol
		// matcher as an IFormatSource, then the culture, before builder.zwi() is taken, and the
		// builder itself is handed to the set as well.
		if (dateFormats == null)
		{
			FormatBuilder builder = new FormatBuilder();
			builder.zwg((IFormatSource)GetNumberFormats());
			builder.zwg(culture);
			dateFormats = new DateFormatSet(builder.zwi(), GetSymbols(), builder);
		}
		return dateFormats;
	}

	internal TimeFormatSet GetTimeFormats()
	{
		// Same construction as GetDateFormats, but yields a TimeFormatSet. The two sets are cached
		// separately, and each is rebuilt after a culture change.
		if (timeFormats == null)
		{
			FormatBuilder builder = new FormatBuilder();
			builder.zwg((IFormatSource)GetNumberFormats());
			builder.zwg(culture);
			timeFormats = new TimeFormatSet(builder.zwi(), GetSymbols(), builder);
		}
		return timeFormats;
	}

	/// <summary>
	/// Builds the whole 59-slot table on first call and serves later calls from it until
	/// ResetCaches or CopyFrom drops it. Every slot from 0 through 58 is assigned. An index outside
	/// that range returns null instead of throwing, and FindEvaluator turns that null into the
	/// default evaluator.
	/// </summary>
	internal string GetFormatString(int index)
	{
		if (formatStrings == null)
		{
			// The culture's currency symbol is wrapped between two CellsColor.b values, and the
			// result is reused by slots 5 to 8, 42 and 44.
			string currencyFormat = MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", 19) + culture.NumberFormat.CurrencySymbol + MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", 19);
			// One builder is reused for every composed slot, so each use first sets Length to 0.
			// Skipping that would prepend the previous slot's text.
			StringBuilder builder = new StringBuilder(20);
			formatStrings = new string[59];
			formatStrings[0] = MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", 19);
			formatStrings[1] = MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", 19);
			formatStrings[2] = MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", 19);
			formatStrings[3] = MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", 19);
			formatStrings[4] = MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", 19);
			// Slots 5 to 8 and 37 to 44 are filled in one of two branches, chosen by
			// LocaleCodes.IsValidLcid(localeId).
			if (!LocaleCodes.IsValidLcid(localeId))
			{
				builder.Length = 0;
				formatStrings[5] = builder.Append(currencyFormat).Append(MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", 19)).Append(currencyFormat)
					.Append(MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", 19))
					.ToString();
				builder.Length = 0;
				formatStrings[6] = builder.Append(currencyFormat).Append(MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", 19)).Append(currencyFormat)
					.Append(MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", 19))
					.ToString();
				builder.Length = 0;
				formatStrings[7] = builder.Append(currencyFormat).Append(MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", 19)).Append(currencyFormat)
					.Append(MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", 19))
					.ToString();
				builder.Length = 0;
				formatStrings[8] = builder.Append(currencyFormat).Append(MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", 19)).Append(currencyFormat)
					.Append(MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", 19))
					.ToString();
				formatStrings[37] = MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", 19);
				formatStrings[38] = MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", 19);
				formatStrings[39] = MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", 19);
				formatStrings[40] = MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", 19);
				formatStrings[41] = MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", 19);
				builder.Length = 0;
				formatStrings[42] = builder.Append(MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", 19)).Append(currencyFormat).Append(MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", 19))
					.Append(currencyFormat)
					.Append(MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", 19))
					.Append(currencyFormat)
					.Append(MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", 19))
					.ToString();
				formatStrings[43] = MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", 19);
				builder.Length = 0;
				formatStrings[44] = builder.Append(MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", 19)).Append(currencyFormat).Append(MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", 19))
					.Append(currencyFormat)
					.Append(MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", 19))
					.Append(currencyFormat)
					.Append(MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", 19))
					.ToString();
			}
			else
			{
				builder.Length = 0;
				formatStrings[5] = builder.Append(currencyFormat).Append(MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", 19)).Append(currencyFormat)
					.Append(MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", 19))
					.ToString();
				builder.Length = 0;
				formatStrings[6] = builder.Append(currencyFormat).Append(MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", 19)).Append(currencyFormat)
					.Append(MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", 19))
					.ToString();
				builder.Length = 0;
				formatStrings[7] = builder.Append(currencyFormat).Append(MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", 19)).Append(currencyFormat)
					.Append(MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", 19))
					.ToString();
				builder.Length = 0;
				formatStrings[8] = builder.Append(currencyFormat).Append(MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", 19)).Append(currencyFormat)
					.Append(MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", 19))
					.ToString();
				formatStrings[37] = MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", 19);
				formatStrings[38] = MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", 19);
				formatStrings[39] = MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", 19);
				formatStrings[40] = MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", 19);
				formatStrings[41] = MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", 19);
				builder.Length = 0;
				formatStrings[42] = builder.Append(MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", 19)).Append(currencyFormat).Append(MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", 19))
					.Append(currencyFormat)
					.Append(MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", 19))
					.Append(currencyFormat)
					.Append(MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", 19))
					.ToString();
				formatStrings[43] = MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", 19);
				builder.Length = 0;
				formatStrings[44] = builder.Append(MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", 19)).Append(currencyFormat).Append(MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", 19))
					.Append(currencyFormat)
					.Append(MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", 19))
					.Append(currencyFormat)
					.Append(MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", 19))
					.ToString();
			}
			formatStrings[9] = MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", 19);
			formatStrings[10] = MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", 19);
			formatStrings[11] = MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", 19);
			formatStrings[12] = MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", 19);
			formatStrings[13] = MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", 19);
			builder.Length = 0;
			// Slot 14 orders a fixed year string with the parser's month and day by DateKind. For
			// example, with DayMonthYear, separator '/', MonthPart M and DayPart D, the result is
			// D/M/ followed by that fixed string.
			formatStrings[14] = AppendFormatParts(MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", 19), formatParser.MonthPart, formatParser.DayPart, builder).ToString();
			// Slots 15 and 16 are chosen by whether localeId shares a language with id 7.
			if (!LocaleCodes.AreLanguagesEqual(7, localeId))
			{
				builder.Length = 0;
				formatStrings[15] = builder.Append(formatParser.DayPart).Append(MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", 19))
					.ToString();
				builder.Length = 0;
				formatStrings[16] = builder.Append(formatParser.DayPart).Append(MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", 19))
					.ToString();
			}
			else
			{
				builder.Length = 0;
				formatStrings[15] = builder.Append(formatParser.DayPart).Append(MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", 19))
					.ToString();
				builder.Length = 0;
				formatStrings[16] = builder.Append(formatParser.DayPart).Append(MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", 19))
					.ToString();
			}
			formatStrings[17] = MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", 19);
			formatStrings[18] = MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", 19);
			formatStrings[19] = MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", 19);
			formatStrings[20] = MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", 19);
			builder.Length = 0;
			// The parser's hour, minute and second parts are joined by CellsColor.b values.
			formatStrings[21] = builder.Append(formatParser.HourPart).Append(MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", 19)).Append(formatParser.MinutePart)
				.Append(MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", 19))
				.Append(formatParser.SecondPart)
				.ToString();
			builder.Length = 0;
			// Slot 22 extends slot 14, so slot 14 must be built first.
			formatStrings[22] = builder.Append(formatStrings[14]).Append(MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", 19)).ToString();
			formatStrings[23] = MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", 19);
			// Several slots alias earlier ones instead of being built: 24 and 26 here, and below
			// 29, 36, 50 to 55, 57 and 58. Changing a source slot changes its aliases too.
			formatStrings[24] = formatStrings[23];
			formatStrings[25] = MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", 19);
			formatStrings[26] = formatStrings[25];
			builder.Length = 0;
			// Slot 27 is a CellsColor.b value followed by 年, then the month part in quotes, then 月
			// and an opening quote. With MonthPart m the tail is 年"m"月". Slots 36, 50, 52 and 57
			// reuse it.
			formatStrings[27] = builder.Append(MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", 19)).Append('年').Append('"')
				.Append(formatParser.MonthPart)
				.Append('"')
				.Append('月')
				.Append('"')
				.ToString();
			builder.Length = 0;
			// With MonthPart m and DayPart d this yields m"月"d"日". Slots 29, 51, 53, 54 and 58
			// reuse it.
			formatStrings[28] = builder.Append(formatParser.MonthPart).Append('"').Append('月')
				.Append('"')
				.Append(formatParser.DayPart)
				.Append('"')
				.Append('日')
				.Append('"')
				.ToString();
			formatStrings[29] = formatStrings[28];
			builder.Length = 0;
			// This slot uses the parser's DateSeparator in a fixed month, day order, not in
			// DateKind order.
			formatStrings[30] = builder.Append(formatParser.MonthPart).Append(formatParser.DateSeparator).Append(formatParser.DayPart)
				.Append(formatParser.DateSeparator)
				.Append(MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", 19))
				.ToString();
			builder.Length = 0;
			// Slot 31 pairs each part with its own suffix in DateKind order through
			// AppendFormatPartsWide. It is overwritten below when localeId shares a language with
			// 17.
			formatStrings[31] = AppendFormatPartsWide(MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", 19), MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", 19) + '年' + MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", 19), formatParser.MonthPart, MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", 19) + '月' + MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", 19), formatParser.DayPart, MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", 19) + '日' + MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", 19), builder).ToString();
			builder.Length = 0;
			// Slot 32 is the base for 33 and 34, and through 34 for 35, 55 and, in the last case
			// below, 56. It must be built before all of them.
			formatStrings[32] = builder.Append(formatParser.HourPart).Append('"').Append('时')
				.Append(MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", 19))
				.Append('分')
				.Append('"')
				.ToString();
			builder.Length = 0;
			formatStrings[33] = builder.Append(formatStrings[32]).Append(MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", 19)).Append('秒')
				.Append('"')
				.ToString();
			builder.Length = 0;
			// UnitScale.aryj and UnitScale.aryk are joined by '/' and followed by slot 32.
			formatStrings[34] = builder.Append(UnitScale.aryj).Append('/').Append(UnitScale.aryk)
				.Append(formatStrings[32])
				.ToString();
			builder.Length = 0;
			formatStrings[35] = builder.Append(formatStrings[34]).Append(MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", 19)).Append('秒')
				.Append('"')
				.ToString();
			formatStrings[36] = formatStrings[27];
			formatStrings[45] = MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", 19);
			formatStrings[46] = MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", 19);
			formatStrings[47] = MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", 19);
			formatStrings[48] = MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", 19);
			formatStrings[49] = MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", 19);
			formatStrings[50] = formatStrings[27];
			formatStrings[51] = formatStrings[28];
			formatStrings[52] = formatStrings[27];
			formatStrings[53] = formatStrings[28];
			formatStrings[54] = formatStrings[28];
			formatStrings[55] = formatStrings[34];
			// Slot 56 takes one of three forms. When localeId shares a language with 17, it is a
			// built string and slot 31 is also replaced. When it shares one with 18, it is a
			// CellsColor.b value. Otherwise it is an alias of slot 35.
			if (LocaleCodes.AreLanguagesEqual(17, localeId))
			{
				builder.Length = 0;
				formatStrings[31] = builder.Append(MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", 19)).Append('年').Append(MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", 19))
					.Append('月')
					.Append(MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", 19))
					.Append('日')
					.ToString();
				builder.Length = 0;
				formatStrings[56] = builder.Append(MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", 19)).Append('月').Append(MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", 19))
					.Append('日')
					.Append('"')
					.ToString();
			}
			else if (!LocaleCodes.AreLanguagesEqual(18, localeId))
			{
				formatStrings[56] = formatStrings[35];
			}
			else
			{
				builder.Length = 0;
				formatStrings[56] = MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", 19);
			}
			formatStrings[57] = formatStrings[27];
			formatStrings[58] = formatStrings[28];
		}
		// The table is built before this check, so even an out-of-range request pays the one-time
		// construction.
		if (index < 0 || index >= formatStrings.Length)
		{
			return null;
		}
		return formatStrings[index];
	}

	/// <summary>
	/// Returns the same ParseSettings instance that every evaluation receives, so changes made
	/// through it affect later calls.
	/// </summary>
	internal ParseSettings GetRegistry()
	{
		return registry;
	}

	/// <summary>
	/// FindEvaluator resolves the table slot, and the evaluator then runs with registry and value.
	/// </summary>
	internal StyledText EvaluateByIndex(int index, object value)
	{
		return FindEvaluator(index).__n5feceb66ffc86f38d952786c(registry, value);
	}

	/// <summary>
	/// Resolves by format text through LookupCached, so useCache decides whether the evaluator
	/// cache gets created.
	/// </summary>
	internal StyledText EvaluateByName(string format, object value, bool useCache)
	{
		return LookupCached(format, useCache).__n5feceb66ffc86f38d952786c(registry, value);
	}

	/// <summary>
	/// Same as EvaluateByIndex, but forwards typeCode to the evaluator's overload.
	/// </summary>
	internal StyledText EvaluateByIndexAs(int index, TypeCode typeCode, object value)
	{
		return FindEvaluator(index).__n5feceb66ffc86f38d952786c(registry, typeCode, value);
	}

	internal StyledText EvaluateByNameAs(string format, TypeCode typeCode, object value, bool useCache)
	{
		return LookupCached(format, useCache).__n5feceb66ffc86f38d952786c(registry, typeCode, value);
	}

	/// <summary>
	/// Index 0 goes straight to the default evaluator without building the string table. Other
	/// indices map through GetFormatString and LookupCached with caching on, and the null from an
	/// out-of-range index falls back to the default.
	/// </summary>
	internal Evaluator2 FindEvaluator(int index)
	{
		if (index == 0)
		{
			return GetDefaultEvaluator();
		}
		string format = GetFormatString(index);
		if (format != null)
		{
			return LookupCached(format, true);
		}
		return GetDefaultEvaluator();
	}

	/// <summary>
	/// A null format, or one equal to CellsColor.b("", 15), gets the default evaluator. An existing
	/// cache is read even when useCache is false, and a hit is returned as is. On a miss, the cache
	/// is created only if useCache is true, a new EvaluatorFallback's tdg produces the result, and
	/// this method stores nothing in formatCache itself.
	/// </summary>
	internal Evaluator2 LookupCached(string format, bool useCache)
	{
		if (format == null || format.Equals(MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", 15)))
		{
			return GetDefaultEvaluator();
		}
		if (formatCache != null)
		{
			object cached = formatCache[format];
			if (cached != null)
			{
				return (Evaluator2)cached;
			}
		}
		else if (useCache)
		{
			formatCache = new Hashtable(50);
		}
		return new EvaluatorFallback(this).tdg(format, useCache);
	}

	/// <summary>
	/// Unlike LookupCached, this never reads formatCache. It only creates the table when caching is
	/// wanted, and always goes through a new EvaluatorFallback's tdg. Its default check compares
	/// against CellsColor.b("", 3).
	/// </summary>
	internal Evaluator2 ResolveEvaluator(string format, bool useCache)
	{
		if (format == null || format.Equals(MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", 3)))
		{
			return GetDefaultEvaluator();
		}
		if (useCache && formatCache == null)
		{
			formatCache = new Hashtable(50);
		}
		return new EvaluatorFallback(this).tdg(format, useCache);
	}

	/// <summary>
	/// Built once per culture from a ColorTagParser that is given this formatter through woo and
	/// wrapped in a NumberFormatter2 with two null arguments. ResetCaches and CopyFrom drop it.
	/// </summary>
	internal NumberFormatter2 GetDefaultEvaluator()
	{
		if (defaultEvaluator == null)
		{
			ColorTagParser parser = new ColorTagParser();
			parser.woo(this);
			defaultEvaluator = new NumberFormatter2(parser, null, null);
		}
		return defaultEvaluator;
	}

	internal int GetRevision()
	{
		return revision;
	}

	internal void SetRevision(int value)
	{
		revision = value;
	}

	/// <summary>
	/// Returns null when no lookup has asked for caching since the last culture change or CopyFrom.
	/// </summary>
	internal Hashtable GetFormatCache()
	{
		return formatCache;
	}

	/// <summary>
	/// Produces the full locale date pattern from the parser's own year, month and day parts, in
	/// DateKind order.
	/// </summary>
	internal StringBuilder AppendLocaleFormat(StringBuilder builder)
	{
		return AppendFormatParts(formatParser.YearPart, formatParser.MonthPart, formatParser.DayPart, builder);
	}

	/// <summary>
	/// Appends to whatever the builder already holds, so callers clear it first, and a null builder
	/// is replaced by a fresh one. The parts are joined by the parser's DateSeparator: for example,
	/// YearMonthDay with separator '-' gives year-month-day. A DateKind outside the six handled
	/// cases appends nothing and returns the builder unchanged.
	/// </summary>
	internal StringBuilder AppendFormatParts(string year, string month, string day, StringBuilder builder)
	{
		if (builder == null)
		{
			builder = new StringBuilder();
		}
		switch (formatParser.DateKind)
		{
		case DateFormatKind.YearMonthDay:
			builder.Append(year);
			builder.Append(formatParser.DateSeparator);
			builder.Append(month);
			builder.Append(formatParser.DateSeparator);
			builder.Append(day);
			break;
		case DateFormatKind.DayMonthYear:
			builder.Append(day);
			builder.Append(formatParser.DateSeparator);
			builder.Append(month);
			builder.Append(formatParser.DateSeparator);
			builder.Append(year);
			break;
		case DateFormatKind.MonthDayYear:
			builder.Append(month);
			builder.Append(formatParser.DateSeparator);
			builder.Append(day);
			builder.Append(formatParser.DateSeparator);
			builder.Append(year);
			break;
		case DateFormatKind.YearDayMonth:
			builder.Append(year);
			builder.Append(formatParser.DateSeparator);
			builder.Append(day);
			builder.Append(formatParser.DateSeparator);
			builder.Append(month);
			break;
		case DateFormatKind.MonthYearDay:
			builder.Append(month);
			builder.Append(formatParser.DateSeparator);
			builder.Append(year);
			builder.Append(formatParser.DateSeparator);
			builder.Append(day);
			break;
		case DateFormatKind.DayYearMonth:
			builder.Append(day);
			builder.Append(formatParser.DateSeparator);
			builder.Append(year);
			builder.Append(formatParser.DateSeparator);
			builder.Append(month);
			break;
		}
		return builder;
	}

	/// <summary>
	/// Works like AppendFormatParts, but each part is followed by its own suffix and no separator
	/// is inserted. For example, MonthDayYear gives month, monthSuffix, day, daySuffix, year,
	/// yearSuffix. Unhandled kinds likewise append nothing.
	/// </summary>
	internal StringBuilder AppendFormatPartsWide(string year, string yearSuffix, string month, string monthSuffix, string day, string daySuffix, StringBuilder builder)
	{
		if (builder == null)
		{
			builder = new StringBuilder();
		}
		switch (formatParser.DateKind)
		{
		case DateFormatKind.YearMonthDay:
			builder.Append(year);
			builder.Append(yearSuffix);
			builder.Append(month);
			builder.Append(monthSuffix);
			builder.Append(day);
			builder.Append(daySuffix);
			break;
		case DateFormatKind.DayMonthYear:
			builder.Append(day);
			builder.Append(daySuffix);
			builder.Append(month);
			builder.Append(monthSuffix);
			builder.Append(year);
			builder.Append(yearSuffix);
			break;
		case DateFormatKind.MonthDayYear:
			builder.Append(month);
			builder.Append(monthSuffix);
			builder.Append(day);
			builder.Append(daySuffix);
			builder.Append(year);
			builder.Append(yearSuffix);
			break;
		case DateFormatKind.YearDayMonth:
			builder.Append(year);
			builder.Append(yearSuffix);
			builder.Append(day);
			builder.Append(daySuffix);
			builder.Append(month);
			builder.Append(monthSuffix);
			break;
		case DateFormatKind.MonthYearDay:
			builder.Append(month);
			builder.Append(monthSuffix);
			builder.Append(year);
			builder.Append(yearSuffix);
			builder.Append(day);
			builder.Append(daySuffix);
			break;
		case DateFormatKind.DayYearMonth:
			builder.Append(day);
			builder.Append(daySuffix);
			builder.Append(year);
			builder.Append(yearSuffix);
			builder.Append(month);
			builder.Append(monthSuffix);
			break;
		}
		return builder;
	}
}
