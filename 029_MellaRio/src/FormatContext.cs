/// <summary>
/// Holds one locale choice (a culture, its numeric identifier and a CellKind value) and builds from
/// it, on demand, the locale-dependent objects used to format cell values: symbols, a digit
/// scanner, parsers, a table of built-in format strings and parsed format specs. The Culture and
/// LocaleId setters keep the three locale fields in step and then call Reset, which rebuilds the
/// symbols and drops every lazily built object so that the next accessor rebuilds it for the new
/// locale. The Resolve methods turn a built-in index or a format string into an IPtgFactory through
/// GetFormatSpec or FindSpec, falling back to the shared Proxy, and call Create with the shared
/// settings. The two AppendArranged helpers order date parts by the symbols' date order.
/// </summary>
internal class FormatContext
{
    /// <summary>
    /// The default value means "follow the current culture"; both setters test for it.
    /// </summary>
    private CellKind localeId;
    private bool isEnabled;
    private IColorPalette host;
    private short lcid;
    private System.Globalization.CultureInfo culture;
    private DigitScanner parser;
    private LocaleFormatInfo symbols;
    private NumberParser rule;
    private FormatRuleSet ruleSet;
    /// <summary>
    /// Table of 59 built-in format strings, filled on the first GetFormat call and cleared by Reset
    /// and CopyFrom.
    /// </summary>
    private string[] formats;
    /// <summary>
    /// Parsed specs keyed by format string; lookups cast the stored value to IPtgFactory. Created
    /// lazily, only when a caller asks for caching.
    /// </summary>
    private System.Collections.Hashtable cache;
    private GeneralNumberFormat proxy;
    /// <summary>
    /// Created once here and passed to every Create call in the Resolve methods; no shown code
    /// replaces it.
    /// </summary>
    private ParseSettings settings = new ParseSettings();
    private int count = 11;

    public FormatContext()
    {
        // The culture field is still null at this point, so the early return in Culture(null)
        // cannot fire and the current culture is adopted.
        Culture(null);
    }

    public FormatContext(System.Globalization.CultureInfo value)
    {
        Culture(value);
    }

    public FormatContext(CellKind value)
    {
        // A default CellKind takes the current-culture path, because LocaleId(default) would match
        // the field's initial value and change nothing.
        if (value == default(CellKind))
        {
            Culture(null);
        }
        else
        {
            LocaleId(value);
        }
    }

    /// <summary>
    /// Takes the source's locale state, symbols and parser but clears every format-derived object,
    /// so those are rebuilt lazily for this instance. Host and settings are not taken from the
    /// source.
    /// </summary>
    internal void CopyFrom(FormatContext source)
    {
        this.isEnabled = source.isEnabled;
        this.localeId = source.localeId;
        this.culture = source.culture;
        this.lcid = source.lcid;
        this.symbols = source.symbols;
        this.parser = source.parser;
        this.count = source.count;
        this.ruleSet = null;
        this.rule = null;
        this.formats = null;
        this.cache = null;
        this.proxy = null;
    }

    /// <summary>
    /// Must run after culture is assigned, because the symbols are built from it. Clearing the
    /// other fields makes Parser, Rule, RuleSet, GetFormat and Proxy rebuild against the new
    /// culture on their next call.
    /// </summary>
    private void Reset()
    {
        symbols = new LocaleFormatInfo(culture);
        parser = null;
        ruleSet = null;
        rule = null;
        formats = null;
        cache = null;
        proxy = null;
    }

    public System.Globalization.CultureInfo Culture()
    {
        return culture;
    }

    /// <summary>
    /// Passing null selects the current culture. Passing a non-null value sets lcid from that
    /// culture and then derives localeId from lcid.
    /// </summary>
    public void Culture(System.Globalization.CultureInfo value)
    {
        if (value == null)
        {
            // When a culture is already set and no explicit locale is chosen, null keeps the
            // existing culture as it is, even if the current culture has changed since then.
            if (this.culture != null && this.localeId == default(CellKind))
            {
                return;
            }
            this.culture = System.Globalization.CultureInfo.CurrentCulture;
            this.localeId = default(CellKind);
            this.lcid = LocaleIdentifiers.GetLocaleId(System.Globalization.CultureInfo.CurrentCulture);
            Reset();
        }
        else if (!value.Equals(this.culture))
        {
            this.culture = value;
            this.lcid = LocaleIdentifiers.GetLocaleId(value);
            this.localeId = LocaleIdentifiers.FromLocaleId(this.lcid);
            Reset();
        }
    }

    public CellKind LocaleId()
    {
        return localeId;
    }

    /// <summary>
    /// Works in the reverse direction to Culture: lcid and culture are derived from the CellKind.
    /// Setting the value it already holds changes nothing and keeps the caches.
    /// </summary>
    public void LocaleId(CellKind value)
    {
        if (value != localeId)
        {
            localeId = value;
            if (value != default(CellKind))
            {
                lcid = LocaleIdentifiers.ToLocaleId(value);
                culture = CultureResolver.ResolveCulture(value);
            }
            else
            {
                culture = System.Globalization.CultureInfo.CurrentCulture;
                lcid = LocaleIdentifiers.GetLocaleId(culture);
            }
            Reset();
        }
    }

    public bool IsEnabled()
    {
        return isEnabled;
    }

    public void IsEnabled(bool value)
    {
        isEnabled = value;
    }

    internal IColorPalette Host()
    {
        return host;
    }

    internal void Host(IColorPalette value)
    {
        host = value;
    }

    internal short Lcid()
    {
        return lcid;
    }

    internal LocaleFormatInfo Symbols()
    {
        return symbols;
    }

    /// <summary>
    /// Built lazily from the culture and symbols. Rule and RuleSet call this, so either of them
    /// creates the scanner as a side effect.
    /// </summary>
    internal DigitScanner Parser()
    {
        if (parser == null)
        {
            parser = new DigitScanner(culture, Symbols());
        }
        return parser;
    }

    /// <summary>
    /// Both this and RuleSet build their own settings object whose Host is the shared scanner, so
    /// the two objects share one DigitScanner per locale.
    /// </summary>
    internal NumberParser Rule()
    {
        if (rule == null)
        {
            ExportSettings2 obj = new ExportSettings2();
            obj.Host = Parser();
            obj.Culture = culture;
            rule = new NumberParser(obj.Culture, Symbols(), obj);
        }
        return rule;
    }

    internal FormatRuleSet RuleSet()
    {
        if (ruleSet == null)
        {
            ExportSettings2 obj = new ExportSettings2();
            obj.Host = Parser();
            obj.Culture = culture;
            ruleSet = new FormatRuleSet(obj.Culture, Symbols(), obj);
        }
        return ruleSet;
    }

    /// <summary>
    /// The whole table is built on the first call, whatever the index, even a negative one. It
    /// stays until Reset or CopyFrom clears it, so it always reflects the locale that was current
    /// when it was built.
    /// </summary>
    internal string GetFormat(int index)
    {
        if (this.formats == null)
        {
            // Currency symbol of the culture, shared by the currency-bearing entries below.
            string text = "" + culture.NumberFormat.CurrencySymbol + "";
            // One builder is reused for every entry; each use sets Length to 0 first, because
            // Append keeps earlier content and the entries would otherwise run together.
            System.Text.StringBuilder stringBuilder = new System.Text.StringBuilder(20);

            this.formats = new string[59];
            this.formats[0] = "";
            this.formats[1] = "";
            this.formats[2] = "";
            this.formats[3] = "";
            this.formats[4] = "";
            // The choice of branch sets entries 5 to 8 and 37 to 44.
            if (!LocaleIdentifiers.IsSpecialLocaleId(lcid))
            {
                stringBuilder.Length = 0;
                this.formats[5] = stringBuilder.Append(text).Append("").Append(text).Append("").ToString();
                stringBuilder.Length = 0;
                this.formats[6] = stringBuilder.Append(text).Append("").Append(text).Append("").ToString();
                stringBuilder.Length = 0;
                this.formats[7] = stringBuilder.Append(text).Append("").Append(text).Append("").ToString();
                stringBuilder.Length = 0;
                this.formats[8] = stringBuilder.Append(text).Append("").Append(text).Append("").ToString();
                this.formats[37] = "";
                this.formats[38] = "";
                this.formats[39] = "";
                this.formats[40] = "";
                this.formats[41] = "";
                stringBuilder.Length = 0;
                this.formats[42] = stringBuilder.Append("").Append(text).Append("").Append(text).Append("").Append(text).Append("").ToString();
                this.formats[43] = "";
                stringBuilder.Length = 0;
                this.formats[44] = stringBuilder.Append("").Append(text).Append("").Append(text).Append("").Append(text).Append("").ToString();
            }
            else
            {
                stringBuilder.Length = 0;
                this.formats[5] = stringBuilder.Append(text).Append("").Append(text).Append("").ToString();
                stringBuilder.Length = 0;
                this.formats[6] = stringBuilder.Append(text).Append("").Append(text).Append("").ToString();
                stringBuilder.Length = 0;
                this.formats[7] = stringBuilder.Append(text).Append("").Append(text).Append("").ToString();
                stringBuilder.Length = 0;
                this.formats[8] = stringBuilder.Append(text).Append("").Append(text).Append("").ToString();
                this.formats[37] = "";
                this.formats[38] = "";
                this.formats[39] = "";
                this.formats[40] = "";
                this.formats[41] = "";
                stringBuilder.Length = 0;
                this.formats[42] = stringBuilder.Append("").Append(text).Append("").Append(text).Append("").Append(text).Append("").ToString();
                this.formats[43] = "";
                stringBuilder.Length = 0;
                this.formats[44] = stringBuilder.Append("").Append(text).Append("").Append(text).Append("").Append(text).Append("").ToString();
            }
            this.formats[9] = "";
            this.formats[10] = "";
            this.formats[11] = "";
            this.formats[12] = "";
            this.formats[13] = "";
            stringBuilder.Length = 0;
            // Built through AppendArranged, so the order of month and day follows the locale's
            // date order and uses its date separator.
            this.formats[14] = this.AppendArranged("", symbols.MonthFormat(), symbols.DayFormat(), stringBuilder).ToString();
            if (!LocaleIdentifiers.HasSamePrimaryLanguage(7, lcid))
            {
                stringBuilder.Length = 0;
                this.formats[15] = stringBuilder.Append(symbols.DayFormat()).Append("").ToString();
                stringBuilder.Length = 0;
                this.formats[16] = stringBuilder.Append(symbols.DayFormat()).Append("").ToString();
            }
            else
            {
                stringBuilder.Length = 0;
                this.formats[15] = stringBuilder.Append(symbols.DayFormat()).Append("").ToString();
                stringBuilder.Length = 0;
                this.formats[16] = stringBuilder.Append(symbols.DayFormat()).Append("").ToString();
            }
            this.formats[17] = "";
            this.formats[18] = "";
            this.formats[19] = "";
            this.formats[20] = "";
            stringBuilder.Length = 0;
            this.formats[21] = stringBuilder.Append(symbols.HourFormat()).Append("").Append(symbols.MinuteFormat()).Append("").Append(symbols.SecondFormat()).ToString();
            stringBuilder.Length = 0;
            // Extends entry 14, so entry 14 must already be set.
            this.formats[22] = stringBuilder.Append(this.formats[14]).Append("").ToString();
            this.formats[23] = "";
            // Several later entries copy earlier ones (24 from 23, 26 from 25, 29 from 28, 33 and
            // 35 from 32 and 34). The source entries must be assigned before the copies, or the
            // copies would be null.
            this.formats[24] = this.formats[23];
            this.formats[25] = "";
            this.formats[26] = this.formats[25];
            stringBuilder.Length = 0;
            this.formats[27] = stringBuilder.Append("").Append('年').Append('"').Append(symbols.MonthFormat()).Append('"').Append('月').Append('"').ToString();
            stringBuilder.Length = 0;
            this.formats[28] = stringBuilder.Append(symbols.MonthFormat()).Append('"').Append('月').Append('"').Append(symbols.DayFormat()).Append('"').Append('日').Append('"').ToString();
            this.formats[29] = this.formats[28];
            stringBuilder.Length = 0;
            this.formats[30] = stringBuilder.Append(symbols.MonthFormat()).Append(symbols.DateSeparator()).Append(symbols.DayFormat()).Append(symbols.DateSeparator()).Append("").ToString();
            stringBuilder.Length = 0;
            // Each part is followed by its own suffix character and the parts follow the locale's
            // date order. The 17-language branch below may overwrite this entry.
            this.formats[31] = this.AppendArranged6("", "" + '年' + "", symbols.MonthFormat(), "" + '月' + "", symbols.DayFormat(), "" + '日' + "", stringBuilder).ToString();
            stringBuilder.Length = 0;
            this.formats[32] = stringBuilder.Append(symbols.HourFormat()).Append('"').Append('时').Append("").Append('分').Append('"').ToString();
            stringBuilder.Length = 0;
            this.formats[33] = stringBuilder.Append(this.formats[32]).Append("").Append('秒').Append('"').ToString();
            stringBuilder.Length = 0;
            // Puts the morning and afternoon markers, joined by a slash, in front of the
            // hour-minute entry 32.
            this.formats[34] = stringBuilder.Append(ExcelConstants.MorningMarker).Append('/').Append(ExcelConstants.AfternoonMarker).Append(this.formats[32]).ToString();
            stringBuilder.Length = 0;
            this.formats[35] = stringBuilder.Append(this.formats[34]).Append("").Append('秒').Append('"').ToString();
            this.formats[36] = this.formats[27];
            this.formats[45] = "";
            this.formats[46] = "";
            this.formats[47] = "";
            this.formats[48] = "";
            this.formats[49] = "";
            this.formats[50] = this.formats[27];
            this.formats[51] = this.formats[28];
            this.formats[52] = this.formats[27];
            this.formats[53] = this.formats[28];
            this.formats[54] = this.formats[28];
            this.formats[55] = this.formats[34];
            // The language test decides entry 56 and, for one language, replaces entry 31 with a
            // fixed year-month-day order.
            if (LocaleIdentifiers.HasSamePrimaryLanguage(17, lcid))
            {
                stringBuilder.Length = 0;
                this.formats[31] = stringBuilder.Append("").Append('年').Append("").Append('月').Append("").Append('日').ToString();
                stringBuilder.Length = 0;
                this.formats[56] = stringBuilder.Append("").Append('月').Append("").Append('日').Append('"').ToString();
            }
            else if (LocaleIdentifiers.HasSamePrimaryLanguage(18, lcid))
            {
                stringBuilder.Length = 0;
                this.formats[56] = "";
            }
            else
            {
                // Fallback copies entry 35, which is assigned earlier, so the copy holds its final
                // value.
                this.formats[56] = this.formats[35];
            }
            this.formats[57] = this.formats[27];
            this.formats[58] = this.formats[28];
        }
        // A negative index, or one at or beyond 59, returns null. GetFormatSpec turns that null
        // into the Proxy.
        if (index < 0)
        {
            return null;
        }
        if (index < this.formats.Length)
        {
            return this.formats[index];
        }
        return null;
    }

    internal ParseSettings CacheStore()
    {
        return settings;
    }

    /// <summary>
    /// Takes the index path through GetFormatSpec; the named variants take FindSpec. The typed
    /// variants also pass a TypeCode to Create.
    /// </summary>
    internal StyledText ResolveByIndex(int index, object value)
    {
        return this.GetFormatSpec(index).Create(this.settings, value);
    }

    internal StyledText ResolveByName(string format, object value, bool useCache)
    {
        return this.FindSpec(format, useCache).Create(this.settings, value);
    }

    internal StyledText ResolveTypedByIndex(int index, System.TypeCode typeCode, object value)
    {
        return this.GetFormatSpec(index).Create(this.settings, typeCode, value);
    }

    internal StyledText ResolveTypedByName(string format, System.TypeCode typeCode, object value, bool useCache)
    {
        return this.FindSpec(format, useCache).Create(this.settings, typeCode, value);
    }

    /// <summary>
    /// Index 0 and any index without a table entry go straight to the Proxy. Every other index is
    /// parsed with caching on, so repeated built-in lookups can reuse specs.
    /// </summary>
    internal IPtgFactory GetFormatSpec(int index)
    {
        if (index == 0)
        {
            return this.Proxy();
        }
        string text = this.GetFormat(index);
        if (text == null)
        {
            return this.Proxy();
        }
        return this.FindSpec(text, true);
    }

    /// <summary>
    /// A null format returns the Proxy. When a cache exists it is read even if useCache is false,
    /// but it is only created when useCache is true. Example: a first call with false leaves cache
    /// null and parses; a later call with true creates the table before parsing.
    /// </summary>
    internal IPtgFactory FindSpec(string format, bool useCache)
    {
        if (format != null)
        {
            if (format.Equals(""))
            {
                return this.Proxy();
            }
            if (this.cache == null)
            {
                if (useCache)
                {
                    this.cache = new System.Collections.Hashtable(50);
                }
            }
            else
            {
                object obj = this.cache[format];
                if (obj != null)
                {
                    return (IPtgFactory)obj;
                }
            }
            // Anything not found in the cache is parsed again by a new parser bound to this
            // context; useCache is passed through to it.
            return new FormulaParser5(this).ParseFormula(format, useCache);
        }
        return this.Proxy();
    }

    /// <summary>
    /// Unlike FindSpec, this does not read the cache before parsing, so each call parses again.
    /// When caching is requested it still makes sure the table exists.
    /// </summary>
    internal IPtgFactory LookupSpec(string format, bool useCache)
    {
        if (format != null)
        {
            if (!format.Equals(""))
            {
                if (useCache && this.cache == null)
                {
                    this.cache = new System.Collections.Hashtable(50);
                }
                return new FormulaParser5(this).ParseFormula(format, useCache);
            }
        }
        return this.Proxy();
    }

    /// <summary>
    /// Built lazily with a ColorTagParser whose Source is this context. Reset and CopyFrom clear
    /// it, so each locale change gets a new instance.
    /// </summary>
    internal GeneralNumberFormat Proxy()
    {
        if (proxy == null)
        {
            ColorTagParser source = new ColorTagParser();
            source.Source = this;
            proxy = new GeneralNumberFormat(source, null, null);
        }
        return proxy;
    }

    internal int Count()
    {
        return count;
    }

    internal void Count(int value)
    {
        count = value;
    }

    internal System.Collections.Hashtable Cache()
    {
        return cache;
    }

    /// <summary>
    /// Uses the locale's own year, month and day format tokens, arranged by AppendArranged.
    /// </summary>
    internal System.Text.StringBuilder AppendDatePart(System.Text.StringBuilder builder)
    {
        return AppendArranged(symbols.YearFormat(), symbols.MonthFormat(), symbols.DayFormat(), builder);
    }

    /// <summary>
    /// Appends to whatever the builder already holds and does not clear it; a null builder is
    /// replaced with a new one. Example: year "yyyy", month "MM", day "dd", separator "." and
    /// DayMonthYear order give "dd.MM.yyyy". If the order matches no case, nothing is appended.
    /// </summary>
    internal System.Text.StringBuilder AppendArranged(string year, string month, string day, System.Text.StringBuilder builder)
    {
        if (builder == null)
        {
            builder = new System.Text.StringBuilder();
        }
        ArrangementKind order = symbols.DateOrder();
        switch (order)
        {
            case ArrangementKind.YearMonthDay:
                builder.Append(year);
                builder.Append(symbols.DateSeparator());
                builder.Append(month);
                builder.Append(symbols.DateSeparator());
                builder.Append(day);
                break;
            case ArrangementKind.DayMonthYear:
                builder.Append(day);
                builder.Append(symbols.DateSeparator());
                builder.Append(month);
                builder.Append(symbols.DateSeparator());
                builder.Append(year);
                break;
            case ArrangementKind.MonthDayYear:
                builder.Append(month);
                builder.Append(symbols.DateSeparator());
                builder.Append(day);
                builder.Append(symbols.DateSeparator());
                builder.Append(year);
                break;
            case ArrangementKind.YearDayMonth:
                builder.Append(year);
                builder.Append(symbols.DateSeparator());
                builder.Append(day);
                builder.Append(symbols.DateSeparator());
                builder.Append(month);
                break;
            case ArrangementKind.MonthYearDay:
                builder.Append(month);
                builder.Append(symbols.DateSeparator());
                builder.Append(year);
                builder.Append(symbols.DateSeparator());
                builder.Append(day);
                break;
            case ArrangementKind.DayYearMonth:
                builder.Append(day);
                builder.Append(symbols.DateSeparator());
                builder.Append(year);
                builder.Append(symbols.DateSeparator());
                builder.Append(month);
                break;
        }
        return builder;
    }

    /// <summary>
    /// Same ordering as AppendArranged, but no separator is added: each part is followed by its own
    /// suffix. Example: MonthDayYear order with parts "M", "d", "y" and suffixes "a", "b", "c"
    /// gives "MbdcYa" in the order month, month suffix, day, day suffix, year, year suffix, that is
    /// "M" + "b" + "d" + "c" + "y" + "a".
    /// </summary>
    internal System.Text.StringBuilder AppendArranged6(string year, string yearSuffix, string month, string monthSuffix, string day, string daySuffix, System.Text.StringBuilder builder)
    {
        if (builder == null)
        {
            builder = new System.Text.StringBuilder();
        }
        ArrangementKind order = symbols.DateOrder();
        switch (order)
        {
            case ArrangementKind.YearMonthDay:
                builder.Append(year);
                builder.Append(yearSuffix);
                builder.Append(month);
                builder.Append(monthSuffix);
                builder.Append(day);
                builder.Append(daySuffix);
                break;
            case ArrangementKind.DayMonthYear:
                builder.Append(day);
                builder.Append(daySuffix);
                builder.Append(month);
                builder.Append(monthSuffix);
                builder.Append(year);
                builder.Append(yearSuffix);
                break;
            case ArrangementKind.MonthDayYear:
                builder.Append(month);
                builder.Append(monthSuffix);
                builder.Append(day);
                builder.Append(daySuffix);
                builder.Append(year);
                builder.Append(yearSuffix);
                break;
            case ArrangementKind.YearDayMonth:
                builder.Append(year);
                builder.Append(yearSuffix);
                builder.Append(day);
                builder.Append(daySuffix);
                builder.Append(month);
                builder.Append(monthSuffix);
                break;
            case ArrangementKind.MonthYearDay:
                builder.Append(month);
                builder.Append(monthSuffix);
                builder.Append(year);
                builder.Append(yearSuffix);
                builder.Append(day);
                builder.Append(daySuffix);
                break;
            case ArrangementKind.DayYearMonth:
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
