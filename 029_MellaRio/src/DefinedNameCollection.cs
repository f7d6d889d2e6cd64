/*
 * Keeps a table of cell number formats in two maps, one sorted by numeric index and one keyed by
 * format text, and turns its entries into BIFF FORMAT records. InitializeRecords, AddRecord,
 * AddNamedEntry and GetOrAddIndex all feed AddFormat, which keeps both maps in step. New custom
 * formats get an index above the highest existing key and above a fixed floor. CloneTable,
 * BuildIndexMap and BuildIndexMapFrom copy formats between tables and return old-to-new index
 * maps. InitializeGroups must run before ResolveReference, since the resolvers pick stock format
 * strings from those groups of indices.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using MellaRio;
using MellaRio.Core.Spreadsheet;
using MellaRio.Core.Parser.Biff_Records;

internal class DefinedNameCollection : XlsObject
{
    #region constants
    public const string DotSymbol = ".";

    public const string CommaSymbol = ",";

    public const string PercentSymbol = "%";

    public const string SlashSymbol = "/";

    public const string DateToken = "date";

    public const string ColonSymbol = ":";

    public const string ExponentSymbol = "E";

    public const string MinusSymbol = "-";

    public const string DollarSymbol = "$";

    /// <summary>
    /// When EnsureDefaultNames receives this code or SecondDefaultNamesCode, the extra default
    /// entries from AddDefaultFormats are added.
    /// </summary>
    private const int FirstDefaultNamesCode = 0x51;

    private const int SecondDefaultNamesCode = 0x56;
    #endregion

    // Fields
    private string[] additionalFormats = { "#,##0" };
    /// <summary>
    /// Floor for new custom indices. GetOrAddIndex raises the highest key to at least 163 and then
    /// adds one, so the first custom format gets 164 unless a higher key already exists.
    /// </summary>
    private int minimumCustomIndex = 0xa3; // 163

    #region fields

    //Builtin formats
    private string[] builtInFormats =
    {
        null,
        "0",
        "0.00",
        "#,##0",
        "#,##0.00",
        "mm/dd/yy",
        "d-mmm-yy",
        "d-mmm",
        "mmm-yy",
        "h:mm AM/PM",
        "h:mm:ss AM/PM",
        "h:mm",
        "h:mm:ss",
        "m/d/yy h:mm",
        null,
        null,
        null,
        "#,##0 ;(#,##0)",
        "#,##0 ;[Red](#,##0)",
        "#,##0.00;(#,##0.00)",
        "#,##0.00;[Red](#,##0.00)",
        "$#,##0 ;($#,##0)",
        "$#,##0 ;[Red]($#,##0)",
        "$#,##0.00;($#,##0.00)",
        "$#,##0.00;[Red]($#,##0.00)",
        "mm/dd/yy hh:mm:ss",
        "0.00E+00",
        null,
        null,
        null,
        null,
        null,
        null,
        null,
        null,
        null,
        null,
        null,
        null,
        null,
        null,
        null,
        null,
        null,
        null,
        null,
        null,
        null,
        null,
        null
    };

    /// <summary>
    /// Sorted by format index. GetKey(Count - 1) gives the highest index for GetOrAddIndex, and
    /// IndexOfKey with GetByIndex gives the positional walk in GetRecordsForVersion.
    /// </summary>
    private TypedSortedListEx<int, CellNumberFormat> formatsByIndex = new TypedSortedListEx<int, CellNumberFormat>();
    /// <summary>
    /// Reverse lookup by format text. Only the first format added with a given text is kept here;
    /// later entries with the same text exist only in formatsByIndex.
    /// </summary>
    private Dictionary<string, CellNumberFormat> formatsByCode = new Dictionary<string, CellNumberFormat>();

    /// <summary>
    /// Created on first use by GetRecordWriter and set back to null in clones, so a copy builds its
    /// own.
    /// </summary>
    private FormatParser3 parser;

    /// <summary>
    /// Filled once by InitializeGroups. Each key is a symbol or token, and each value is an ordered
    /// array of format indices that the resolvers pick from by position.
    /// </summary>
    private Dictionary<string, int[]> formatGroups = new System.Collections.Generic.Dictionary<string, int[]>();

    /// <summary>
    /// Filled together with addedValues by RegisterNameIndex. Position i pairs the index the text
    /// actually got (here) with the index the caller asked for (addedValues[i]).
    /// </summary>
    internal IList<int> addedIndices = new List<int>();
    internal IList<int> addedValues = new List<int>();


    #endregion

    #region Constructors
    public DefinedNameCollection(IApplicationContext book, object parent)
        : base(book, parent)
    { }
    #endregion

    #region properties

    /// <summary>
    /// Looks up by numeric index and passes on whatever the sorted list returns for that key.
    /// </summary>
    public CellNumberFormat this[int index]
    {
        get
        {
            return formatsByIndex[index];
        }
    }

    // The format with the number (the cell formats' name for the indexer).
    internal CellNumberFormat GetFormat(int index)
    {
        return this[index];
    }

    /// <summary>
    /// Dictionary lookup, so a text that is not present throws KeyNotFoundException. Check with
    /// ContainsName first, or use GetIndexByName, which adds the text when it is missing.
    /// </summary>
    public CellNumberFormat this[string code]
    {
        get
        {
            return formatsByCode[code];
        }
    }

    /// <summary>
    /// Builds the parser once, passing this table and ReservedHandle cast to ExcelObjectFactory;
    /// the cast throws if the handle is of another type.
    /// </summary>
    public FormatParser3 GetRecordWriter()
    {
        if (parser == null)
            parser = new FormatParser3((ExcelObjectFactory)ReservedHandle, this);
        return parser;
    }
    #endregion

    /// <summary>
    /// Appends the record set chosen for the 97-2003 version to the caller's list; a null list
    /// throws.
    /// </summary>
    public void AppendRecords(RecordArrayList records)
    {
        if (records == null)
        {
            throw new ArgumentNullException("value");
        }

        records.AddRange(this.GetRecordsForVersion(ExcelVersion.Version97to2003));
    }

    /// <summary>
    /// Wraps the record in a CellNumberFormat and stores it through AddFormat. Any entry already at
    /// the same index is replaced.
    /// </summary>
    public void AddRecord(FormatRecord2 record)
    {
        if (record == null)
        {
            throw new ArgumentNullException("value");
        }

        CellNumberFormat criteria = new CellNumberFormat(ReservedHandle, this, record);
        this.AddFormat(criteria);
    }

    /// <summary>
    /// Null or empty text and negative indices are ignored. Otherwise the text gets an index, found
    /// or newly added. If that index differs from the requested one, the pair is recorded: asking
    /// for 170 with text already at 164 adds 164 to addedIndices and 170 to addedValues.
    /// </summary>
    internal void RegisterNameIndex(int index, string code, bool reserved)
    {
        if (code == null || code.Length == 0)
            return;

        if (index < 0)
            return;

        int indx = this.GetOrAddIndex(code);
        if (indx == index)
            return;

        addedIndices.Add(indx);
        addedValues.Add(index);
    }

    /// <summary>
    /// Does nothing for a negative index or for null or empty text; otherwise stores the entry and
    /// overwrites any format at that index.
    /// </summary>
    internal void AddNamedEntry(int index, string code)
    {
        if (index < 0)
            return;

        if (code != null && code.Length != 0)
        {
            CellNumberFormat num = new CellNumberFormat(ReservedHandle, this, index, code);
            this.AddFormat(num);
        }
    }
    private void AddFormat(CellNumberFormat format)
    {
        if (format == null)
            throw new ArgumentNullException("record");

        // The index slot is always overwritten, but the text slot is only set when that text is
        // not there yet.
        formatsByIndex[format.FormatIndex()] = format;
        if (!formatsByCode.ContainsKey(format.FormatString()))
            formatsByCode[format.FormatString()] = format;
    }

    /// <summary>
    /// MemberwiseClone copies references, so the clone shares the built-in array, the groups and
    /// the added-index lists with this table. The two maps are rebuilt with each format cloned
    /// under the new parent.
    /// </summary>
    public DefinedNameCollection CloneTable(object parent)
    {
        DefinedNameCollection dl = (DefinedNameCollection)this.MemberwiseClone();
        dl.SetParent(parent);
        dl.parser = null;
        dl.formatsByIndex = new TypedSortedListEx<int, CellNumberFormat>();
        dl.formatsByCode = new Dictionary<string, CellNumberFormat>();
        foreach (KeyValuePair<int, CellNumberFormat> pair in this.formatsByIndex)
        {
            CellNumberFormat newRec = pair.Value;
            newRec = (CellNumberFormat)newRec.Clone(dl);
            dl.formatsByIndex.Add(pair.Key, newRec);
            if (!dl.formatsByCode.ContainsKey(newRec.FormatString()))
                dl.formatsByCode.Add(newRec.FormatString(), newRec);
        }
        return dl;
    }

    /// <summary>
    /// Null text throws ArgumentNullException and empty text throws ArgumentException. Known text
    /// returns its stored index. Otherwise the highest key sets the new index: 170 gives 171, and
    /// 49 is raised to 163 and gives 164. The table must hold at least one entry for GetKey(count -
    /// 1).
    /// </summary>
    public int GetOrAddIndex(string code)
    {
        int index;

        if (code == null)
            throw new ArgumentNullException("code");

        if (code.Length == 0)
            throw new ArgumentException("code", "code");

        if (ContainsName(code))
        {
            CellNumberFormat existing = this.formatsByCode[code];
            return existing.FormatIndex();
        }
        int count = formatsByIndex.Count;
        index = formatsByIndex.GetKey(count - 1);
        if (index < minimumCustomIndex)
            index = minimumCustomIndex;
        index += 1;

        // The new FORMAT record goes through AddRecord, so both maps know the new text before the
        // index is returned.
        FormatRecord2 record = (FormatRecord2)RecordFactory.CreateRecord(TBIFFRecord.Format);
        record.FormatText = code;
        record.Index = index;
        this.AddRecord(record);
        return index;
    }

    public bool ContainsName(string code)
    {
        if (code == null)
            return false;
        if (code.Length == 0)
            return false;

        return formatsByCode.ContainsKey(code);
    }

    /// <summary>
    /// Unlike ContainsName, a null text makes TryGetValue throw ArgumentNullException. Missing text
    /// is added as a custom format.
    /// </summary>
    public int GetIndexByName(string code)
    {
        CellNumberFormat fmt;
        if (!formatsByCode.TryGetValue(code, out fmt))
        {
            return GetOrAddIndex(code);
        }

        return fmt.FormatIndex();
    }

    /// <summary>
    /// One record object is reused as a template, and each stored entry gets its own clone. Indices
    /// already present are skipped, so formats loaded earlier keep their text.
    /// </summary>
    public void InitializeRecords()
    {
        FormatRecord2 record = (FormatRecord2)RecordFactory.CreateRecord(TBIFFRecord.Format);
        int startIndex = 0, formatIndex = 0, count = this.builtInFormats.Length;
        while (startIndex < count)
        {
            record.Index = startIndex;
            record.FormatText = this.builtInFormats[formatIndex];
            if (!this.formatsByIndex.Contains(record.Index))
            {
                this.AddRecord((FormatRecord2)record.Clone());
            }
            ++startIndex;
            ++formatIndex;
        }

    }

    /// <summary>
    /// For 97-2003 the records at 5–8 and 42, 41, 44, 43 are written in that order. For other
    /// versions, records from a fixed list are written only when their text differs from the
    /// built-in array. The custom entries follow in both cases.
    /// </summary>
    internal List<FormatRecord2> GetRecordsForVersion(ExcelVersion version)
    {
        List<FormatRecord2> list = new List<FormatRecord2>();
        if (version == ExcelVersion.Version97to2003)
        {
            list.Add(this[5].Record);
            list.Add(this[6].Record);
            list.Add(this[7].Record);
            list.Add(this[8].Record);
            list.Add(this[42].Record);
            list.Add(this[41].Record);
            list.Add(this[44].Record);
            list.Add(this[43].Record);
        }
        else
        {
            int[] changedCandidates = { 1, 5, 6, 7, 8, 41, 42, 44, 43 };
            foreach (int candidate in changedCandidates)
            {
                if (this[candidate].FormatString() != this.builtInFormats[candidate])
                {
                    list.Add(this[candidate].Record);
                }
            }
        }
        // Position of key 0x31 (49) in the sorted list. If that key is absent, no custom formats
        // are appended.
        int keyIndex = this.formatsByIndex.IndexOfKey(0x31),
            count = this.formatsByIndex.Count;
        if (keyIndex >= 0)
        {
            for (int i = keyIndex + 1; i < count; i++)
            {
                CellNumberFormat format = this.formatsByIndex.GetByIndex(i);
                // Only entries sorted after key 49 and with index 0x52 (82) or more are written;
                // for keys 49, 164 and 165 this writes 164 and 165.
                if (format.FormatIndex() >= 0x52)
                {
                    list.Add(format.Record);
                }
            }
        }
        return list;
    }

    /// <summary>
    /// Maps each index of the source table to the index the same text has here, adding texts that
    /// are missing. For example, source 164 "0.000" with that text already at 170 here yields
    /// 164→170.
    /// </summary>
    public System.Collections.Generic.Dictionary<int, int> BuildIndexMap(DefinedNameCollection table)
    {
        if (table == null)
            throw new ArgumentNullException("table");

        Dictionary<int, int> hashtable = new Dictionary<int, int>();
        TypedSortedListEx<int, CellNumberFormat> sortedList = table.formatsByIndex;
        int position = 0, count = table.Count;
        while (position < count)
        {
            CellNumberFormat format = sortedList.GetByIndex(position);
            int key = format.FormatIndex(),
            value = this.ImportFormat(format);
            hashtable.Add(key, value);
            position++;
        }
        return hashtable;
    }

    /// <summary>
    /// Only the keys of hash are used, and each must be a boxed int or the cast throws. Each key is
    /// looked up in table, and its text is imported here.
    /// </summary>
    public Dictionary<int, int> BuildIndexMapFrom(IDictionary hash, DefinedNameCollection table)
    {
        if (hash == null)
            throw new ArgumentNullException("hash");
        if (table == null)
            throw new ArgumentNullException("table");

        Dictionary<int, int> hashtable = new Dictionary<int, int>();
        // The enumerator is walked by hand, with disposal in finally when it implements
        // IDisposable, which matches what foreach does.
        IEnumerator enumerator = hash.Keys.GetEnumerator();
        try
        {
            while (enumerator.MoveNext())
            {
                int key = (int)enumerator.Current;
                CellNumberFormat format = table[key];
                int value = this.ImportFormat(format);
                hashtable.Add(key, value);
            }
        }
        finally
        {
            IDisposable disposable = enumerator as IDisposable;
            if (disposable != null)
            {
                disposable.Dispose();
            }
        }
        return hashtable;
    }

    private int ImportFormat(CellNumberFormat format)
    {
        if (format == null)
        {
            throw new ArgumentNullException("value");
        }
        return this.ImportRecord(format.Record);
    }

    /// <summary>
    /// Import goes by text only; the record's own index is ignored and GetOrAddIndex decides the
    /// local index.
    /// </summary>
    private int ImportRecord(FormatRecord2 record)
    {
        if (record == null)
        {
            throw new ArgumentNullException("value");
        }
        string str = record.FormatText;
        return this.GetOrAddIndex(str);
    }

    /// <summary>
    /// Fixed extra entries at indices 27–36 and 50–58, each stored through AddNamedEntry and
    /// overwriting any entry already at that index.
    /// </summary>
    private void AddDefaultFormats()
    {
        this.AddNamedEntry(0x1b, "_(\"$\"* #,##0.00_);_(\"$\"* \\(#,##0.00\\);_(\"$\"* \"-\"??_);_(@_)");
        this.AddNamedEntry(0x1c, "_(\"$\"* #,##0_);_(\"$\"* \\(#,##0\\);_(\"$\"* \"-\"_);_(@_)");
        this.AddNamedEntry(0x1d, "_(* #,##0.00_);_(* \\(#,##0.00\\);_(* \"-\"??_);_(@_)");
        this.AddNamedEntry(30, "_(* #,##0_);_(* \\(#,##0\\);_(* \"-\"_);_(@_)");
        this.AddNamedEntry(0x1f, "_(\"$\"* #,##0.00_);_(\"$\"* \\(#,##0.00\\);_(\"$\"* \"-\"_);_(@_)");
        this.AddNamedEntry(0x20, "_(\"$\"* #,##0_);_(\"$\"* \\(#,##0\\);_(\"$\"* \"-\"_);_(@_)");
        this.AddNamedEntry(0x21, "_(* #,##0.00_);_(* \\(#,##0.00\\);_(* \"-\"_);_(@_)");
        this.AddNamedEntry(0x22, "_(* #,##0_);_(* \\(#,##0\\);_(* \"-\"_);_(@_)");
        this.AddNamedEntry(0x23, "mm/dd/yy hh:mm:ss");
        this.AddNamedEntry(0x24, "[$RMB]#,##0.00;[Red][$RMB]-#,##0.00");
        this.AddNamedEntry(50, "[$$-1009]#,##0.00;[RED][$-1009]-#,##0.00");
        this.AddNamedEntry(51, "yyyy-m-d;@");
        this.AddNamedEntry(52, "yyyy\x5c年m\x5c月d\x5c日;@");
        this.AddNamedEntry(53, "yyyy\x5c年m\x5c月;@");
        this.AddNamedEntry(54, "m\x5c月d\x5c日;@");
        this.AddNamedEntry(55, "上午/下午h\x5c時mm\x5c分");
        this.AddNamedEntry(56, "上午/下午h\x5c時mm\x5c分ss\x5c秒");
        this.AddNamedEntry(57, "上午/下午h:mm");
        this.AddNamedEntry(58, "上午/下午h:mm:ss");
    }

    /// <summary>
    /// Only the two named codes add the defaults; any other code leaves the table unchanged.
    /// </summary>
    internal void EnsureDefaultNames(int code)
    {

        if ((code == FirstDefaultNamesCode) || (code == SecondDefaultNamesCode))
            this.AddDefaultFormats();
    }


    /// <summary>
    /// Runs only while formatGroups is empty, so later calls do nothing. The percent group is 14,
    /// 15, 16, 17, 22 followed by the index of each additional format; GetOrAddIndex adds a text
    /// that is missing.
    /// </summary>
    internal void InitializeGroups()
    {
        if (formatGroups.Count <= 0)
        {
            List<int> list = new List<int>();
            list.AddRange(new int[] { 14, 15, 0x10, 0x11, 0x16 });
            string[] codes = this.additionalFormats;
            for (int i = 0; i < codes.Length; i++)
            {
                string str = codes[i];
                list.Add(this.GetOrAddIndex(str));
            }
            formatGroups.Add(DateToken, new int[] {
                            9, 10
                          });
            formatGroups.Add("#,##0", new int[] { 3, 4, 5, 6, 7, 8 });
            formatGroups.Add(CommaSymbol, new int[] { 2, 7 });
            formatGroups.Add(PercentSymbol, list.ToArray());
            formatGroups.Add(DotSymbol, new int[] { 0x12, 0x13, 20, 0x15 });
            formatGroups.Add(ColonSymbol, new int[] { 12, 13 });
            formatGroups.Add(SlashSymbol, new int[] { 11 });
        }
    }

    /// <summary>
    /// Finds the first 'y'. At positions 0–2 the code goes to ResolveTimeFormat. Otherwise the
    /// longest year token present is chosen and used to split the code. Example: "d-mmm-yy" has 'y'
    /// at 6, token "yy", splits into three parts, is not AM/PM, and returns the text at group[4],
    /// index 22.
    /// </summary>
    internal string ResolveReference(string code)
    {
        string[] tokens = new string[] {
                            "yyyy", "yyy", "yy", "y"
                          };
        string token = null;
        bool hasToken = false;
        int index = code.IndexOf(tokens[0][0]);
        if (index != -1)
        {
            hasToken = true;
            if (index <= 2)
            {
                return this.ResolveTimeFormat(code);
            }
        }
        for (int i = 0; i < tokens.Length; i++)
        {
            if (code.IndexOf(tokens[i]) != -1)
            {
                token = tokens[i];
                break;
            }
        }
        int[] group = this.formatGroups[PercentSymbol];
        string text = code;
        if (hasToken)
        {
            // When a '$' is present, that character and the one after it are removed, and then the
            // last character is dropped.
            int position = code.IndexOf("$");
            if (position != -1)
            {
                text = code.Remove(position, 2);
                text = text.Remove(text.Length - 1);
            }
            position = code.IndexOf("$");
            if (position != -1)
            {
                text = code.Remove(position, 2);
                text = text.Remove(text.Length - 1);
            }
        }
        // Splitting on 'y' makes one extra empty part per adjacent 'y'; "yy" at the end gives
        // three parts.
        string[] parts = text.Split(new char[] { token[0] });
        int partCount = parts.Length;
        if (partCount == 3)
        {
            if (hasToken)
            {
                if (this.IsAmPm(code))
                {
                    return this.formatsByIndex[group[5]].FormatString();
                }
                return this.formatsByIndex[group[4]].FormatString();
            }
            // Three parts with no year token: a letter as the second character of the middle part
            // selects group[1], otherwise group[0].
            if ((parts[1].Length > 1) && char.IsLetter(parts[1], 1))
            {
                return this.formatsByIndex[group[1]].FormatString();
            }
            return this.formatsByIndex[group[0]].FormatString();
        }
        if (partCount == 2)
        {
            // Two parts: the second character of the tail decides between group[2] and group[3].
            if (char.IsLetter(parts[1], 1))
            {
                return this.formatsByIndex[group[2]].FormatString();
            }
            return this.formatsByIndex[group[3]].FormatString();
        }
        return this.ResolveTimeFormat(code);
    }

    /// <summary>
    /// Starts with the first group entry and then takes the last entry whose AM/PM and seconds
    /// flags both match the code. Example: "h:mm:ss AM/PM" needs a candidate that has both.
    /// </summary>
    private string ResolveTimeFormat(string code)
    {
        bool isAmPm = this.IsAmPm(code);
        bool hasSeconds = this.HasSeconds(code);
        int[] group = this.formatGroups["0.00E+00"];
        string str = this.formatsByIndex[group[0]].FormatString();
        for (int i = 0; i < group.Length; i++)
        {
            string candidate = this.formatsByIndex[group[i]].FormatString();
            if (this.IsAmPm(candidate) == isAmPm && this.HasSeconds(candidate) == hasSeconds)
            {
                str = candidate;
            }
        }
        return str;
    }

    private bool HasSeconds(string code)
    {
        // Three or more colon-separated parts means a seconds field: "h:mm:ss" gives 3 and returns
        // true, "h:mm" gives 2 and returns false.
        return (code.Split(new char[] { ':' }).Length > 2);
    }

    private bool IsAmPm(string code)
    {
        // Case-sensitive: "AM" or "A/P" count, but "am" does not.
        if (code.IndexOf("AM") == -1)
        {
            return (code.IndexOf("A/P") != -1);
        }
        return true;
    }

    /// <summary>
    /// Returns the input code unchanged when the resolver finds no stock format.
    /// </summary>
    internal string ResolveOrDefault(string code)
    {
        string str = this.ResolveNumberFormat(code);
        if (str != null)
        {
            return str;
        }
        return code;
    }

    private string ResolveNumberFormat(string code)
    {
        // Each flag tests for '$'. With '$' in the code, the '%' group branch below is the one
        // taken; without it, control reaches the final line and returns the text at index 1.
        bool prefixFound = code.IndexOf("$") != -1;
        bool firstFound = code.IndexOf('$') != -1;
        bool secondFound = code.IndexOf('$') != -1;
        bool thirdFound = code.IndexOf('$') != -1;
        bool fourthFound = code.IndexOf('$') != -1;
        bool fifthFound = code.IndexOf('$') != -1;
        int[] group;
        if (thirdFound)
        {
            group = this.formatGroups["%"];
            for (int i = 0; i < group.Length; i++)
            {
                CellNumberFormat format = this.formatsByIndex[group[i]];
                // Single-section formats are skipped. The first multi-section entry is returned if
                // its text contains "$" or prefixFound is false; if none matches, the result is
                // null.
                if (format.SectionCount() <= 1 || !firstFound)
                {
                    continue;
                }
                if (!prefixFound || format.FormatString().IndexOf("$") != -1)
                {
                    return format.FormatString();
                }
            }
            return null;
        }
        if (fifthFound)
        {
            group = this.formatGroups["$"];
            if (code.Split(new char[] { '$' })[0].Length > 1)
            {
                return this.formatsByIndex[group[1]].FormatString();
            }
            return this.formatsByIndex[group[0]].FormatString();
        }
        if (secondFound)
        {
            group = this.formatGroups["$"];
            if (firstFound)
            {
                return this.formatsByIndex[group[1]].FormatString();
            }
            return this.formatsByIndex[group[0]].FormatString();
        }
        if (firstFound)
        {
            group = this.formatGroups["$"];
            if (prefixFound)
            {
                return "$" + this.formatsByIndex[group[1]].FormatString();
            }
            return this.formatsByIndex[group[0]].FormatString();
        }
        if (fourthFound)
        {
            group = this.formatGroups["-"];
            return this.formatsByIndex[group[0]].FormatString();
        }
        if (prefixFound)
        {
            group = this.formatGroups["$"];
            return "$" + this.formatsByIndex[group[1]].FormatString();
        }
        return this.formatsByIndex[1].FormatString();
    }

    // Methods
    public bool IsFixedSize
    {
        get
        {
            return this.formatsByIndex.IsFixedSize;
        }
    }

    public IEnumerator<KeyValuePair<int, CellNumberFormat>> GetEntryEnumerator()
    {
        return this.formatsByIndex.GetEnumerator();
    }

    /// <summary>
    /// Removes the entry from both maps, using the stored format's text to clear the code map.
    /// </summary>
    public void RemoveEntry(int index)
    {
        CellNumberFormat num = this.formatsByIndex[index];
        if (num != null)
        {
            this.formatsByIndex.Remove(index);
            this.formatsByCode.Remove(num.FormatString());
        }
    }

    public bool ContainsIndex(int index)
    {
        return this.formatsByIndex.Contains(index);
    }

    /// <summary>
    /// Only the two maps are cleared; groups and added-index lists remain. GetOrAddIndex needs an
    /// entry again before it can assign indices.
    /// </summary>
    public void ClearEntries()
    {
        this.formatsByIndex.Clear();
        this.formatsByCode.Clear();
    }

    // Properties
    public bool IsReadOnly
    {
        // Always false; entries can be added and removed at any time.
        get
        {
            return false;
        }
    }

    public bool IsSynchronized
    {
        get
        {
            return this.formatsByIndex.IsSynchronized;
        }
    }

    /// <summary>
    /// Counts index entries. This can exceed the code map's size, because duplicate texts are kept
    /// there only once.
    /// </summary>
    public int Count
    {
        get
        {
            return this.formatsByIndex.Count;
        }
    }
}
