internal partial class CodeTable : CodeTableBase {
    /// <summary>
    /// Each key field names one table. GetByName compares the requested name against these keys in
    /// order from DefaultKey to SeventhKey, so if two keys held the same string, the earlier one
    /// would win.
    /// </summary>
    public static string DefaultKey;

    public static string FirstKey;

    public static string SecondKey;

    public static string ThirdKey;

    public static string FourthKey;

    public static string FifthKey;

    public static string SixthKey;

    public static string SeventhKey;

    /// <summary>
    /// Holds tables already built by GetByName, keyed by table name. A missing key reads back as
    /// null, which sends the lookup on to the key comparisons.
    /// </summary>
    private static System.Collections.Hashtable cache;

    /// <summary>
    /// Each code array pairs by position with a key field and is handed to the base constructor as
    /// it is when that table is first built.
    /// </summary>
    private static int[] defaultCodes;

    private static int[] firstCodes;

    private static int[] secondCodes;

    private static int[] thirdCodes;

    private static int[] fourthCodes;

    private static int[] fifthCodes;

    private static int[] sixthCodes;

    private static int[] seventhCodes;

    /// <summary>
    /// Each name array pairs the same way with a key and is passed as the third constructor
    /// argument.
    /// </summary>
    private static string[] defaultNames;

    private static string[] firstNames;

    private static string[] secondNames;

    private static string[] thirdNames;

    private static string[] fourthNames;

    private static string[] fifthNames;

    private static string[] sixthNames;

    private static string[] seventhNames;

    /// <summary>
    /// Builds a table from codes only and leaves any names to the base class.
    /// </summary>
    public CodeTable (string name, int[] codes) : 
            base(name, codes)
    {
        return;
    }

    public CodeTable (string name, int[] codes, string[] names) : 
            base(name, codes, names)
    {
        return;
    }

    /// <summary>
    /// Returns the table for a name and builds and caches it on first request. For example, asking
    /// for FirstKey twice builds one table from firstCodes and firstNames, and the second call
    /// returns that same instance.
    /// </summary>
    public static CodeTable GetByName (string name)
    {
        // A null name makes the Hashtable indexer throw ArgumentNullException before any key
        // comparison.
        CodeTable table = (CodeTable)cache[name];
        if (table != null)
            return table;

        // Equals compares ordinally and case-sensitively, so a name that differs only in case
        // matches no key.
        if (name.Equals(DefaultKey))
        {
            table = new CodeTable(DefaultKey,
                            defaultCodes,
                            defaultNames);
            // The table is stored under the key, which equals the requested name, so the next call
            // returns it from the cache lookup.
            cache[DefaultKey] = table;
            return table;
        }
        if (name.Equals(FirstKey))
        {
            table = new CodeTable(FirstKey,
                            firstCodes,
                            firstNames);
            cache[FirstKey] = table;
            return table;
        }
        if (name.Equals(SecondKey))
        {
            table = new CodeTable(SecondKey,
                            secondCodes,
                            secondNames);
            cache[SecondKey] = table;
            return table;
        }
        if (name.Equals(ThirdKey))
        {
            table = new CodeTable(ThirdKey,
                            thirdCodes,
                            thirdNames);
            cache[ThirdKey] = table;
            return table;
        }
        if (name.Equals(FourthKey))
        {
            table = new CodeTable(FourthKey,
                            fourthCodes,
                            fourthNames);
            cache[FourthKey] = table;
            return table;
        }
        if (name.Equals(FifthKey))
        {
            table = new CodeTable(FifthKey,
                            fifthCodes,
                            fifthNames);
            cache[FifthKey] = table;
            return table;
        }
        if (name.Equals(SixthKey))
        {
            table = new CodeTable(SixthKey,
                            sixthCodes,
                            sixthNames);
            cache[SixthKey] = table;
            return table;
        }
        if (name.Equals(SeventhKey))
        {
            table = new CodeTable(SeventhKey,
                            seventhCodes,
                            seventhNames);
            cache[SeventhKey] = table;
            return table;
        }
        // Names that match no key end here, and the requested name is appended to the exception
        // message.
        throw new System.NotSupportedException(LanvoDex.Actions.PdfNamedAction.b("", 11) + name);
    }
}
