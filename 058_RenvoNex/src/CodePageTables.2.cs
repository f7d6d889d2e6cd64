/// <summary>
/// Static lookup data for code pages, filled once by the static constructor. It builds a 32-entry
/// CodePageInfo table in which each entry owns one bit of a uint. It also fills two uint tables and
/// a character list from literals, and loads two byte tables from resources through
/// UnicodeResources. Callers read these arrays directly; nothing here changes them after
/// initialization.
/// </summary>
internal static class CodePageTables {
    internal const uint ValidMask = 260038656u;
    /// <summary>
    /// Pairs a code page number with its single flag bit and an IsLegacy marker. The fields are
    /// readonly, so values are fixed at construction.
    /// </summary>
    internal struct CodePageInfo {
        public readonly ushort CodePage;
        public readonly uint Flag;
        public readonly bool IsLegacy;
        public CodePageInfo(ushort codePage, uint flag, bool isLegacy) {
            this.CodePage = codePage;
            this.Flag = flag;
            this.IsLegacy = isLegacy;
        }
    }
    internal static readonly byte[] PrimaryTable;
    internal static readonly uint[] Masks;
    internal static readonly CodePageTables.CodePageInfo[] CodePages;
    internal static readonly char[] SpecialChars;
    internal static readonly uint[] ClassTable;
    internal static readonly byte[] SecondaryTable;
    /// <summary>
    /// Runs once, before the first use of any member of the class. If a resource read throws, the
    /// error surfaces as TypeInitializationException, and every later access to the class fails the
    /// same way.
    /// </summary>
    static CodePageTables() {
        // Each entry is a 32-bit pattern written as a decimal literal, the same width as the set
        // of Flag bits used by CodePages.
        Masks = new uint[] {0u, uint.MaxValue, 3212836863u, 3212836863u, 931143654u, 544178150u, 541073382u, 541351910u, 536879078u, 541417446u, 544022502u, 543498214u, 543899622u, 543891430u, 541450214u, 8388606u, 1646934018u, 4078594u, 4144322u, 3927963526u, 3881986u, 4191298u, 4290772454u, 4223628742u, 4193370u, 1644836866u, 4193346u, 4193346u, 1648361446u, 1648360450u, 71186690u, 4290772446u, 4290772034u, 1648311514u, 1648311490u, 1941861766u, 4193410u, 1941961730u, 3997170906u, 1648260486u, 1648245762u, 1648243714u, 1648309442u, 1646934018u, 669826u, 686470u, 686470u, 145666u, 948614u, 932098u, 1645099266u, 686214u, 948614u, 145538u, 669826u, 1644177410u, 669826u, 948358u, 407810u, 4290674054u, 1645099266u, 670082u, 26630u, 1644177410u, 1645115782u, 2283419778u, 2282387846u, 1735046u, 1734790u, 2283698566u, 1735046u, 2281846914u, 1718402u, 2282649734u, 4290674078u, 1718658u, 669698u, 262400u, 2281963776u, 540676u, 278788u, 278532u, 128u, 16388u, 540932u, 1644708100u, 0u, 262400u, 16388u, 2281717764u, 135296u, 1644167296u, 256u, 1644302464u, 1644167168u, 1644167424u, 1644445700u, 2281979908u, 1645881344u, 151684u, 420100u, 1644167424u, 665600u, 278660u, 289028u, 0u, 0u, 3874816u, 524288u, 0u, 0u, 0u, 2281701376u, 2281701376u, 2281701376u, 0u, 64u, 64u, 3809280u, 3993256196u, 2348810240u, 201326592u, 201326592u, 67108864u, 1644183684u, 1845772676u, 1644167168u, 1644445956u, 2760704u, 1644183556u, 524288u, 524288u, 0u, 524288u, 0u, 0u, 65600u, 4286644288u, 4286644288u, 4286644288u, 4219502648u, 32800u, 32816u, 32784u, 2097152u, 2098176u, 1049088u, 0u, 1048576u, 4194304u, 0u, 3145728u, 427819008u, 209707008u, 2357190656u, 2072051776u, 2281701376u, 1024u, 4294959104u, 4186112u, 1941954560u, 8380416u, 2139095040u, 67108864u, 4223655936u, 4286578688u, 4219469824u, 4286578688u, 0u, 1024u, 1644167168u, 0u, 0u, 4001359872u, 201326592u, 1845493760u, 4219502624u, 2071986176u, 1648353280u, 1937768448u, 4219469824u, 4286578688u, 1644167168u, 1937768448u, 3925868544u, 0u, 24u, 4286578712u, 4286578688u, 494927872u, 2281701376u, 1644167168u, 2281701400u, 0u, 3925868568u, 494927872u, 3992977408u, 0u, 24u, 293601280u, 4286578712u, 4286578712u, 201326616u, 201326616u, 201326600u, 201326600u, 201326616u, 201326600u, 24u, 24u, 1644167192u, 2139095040u, 134217728u, 0u, 1937768448u, 4286578688u, 2575302656u, 427819008u, 494927872u, 201326592u, 293601280u, 0u, 293601280u, 427819008u, 2348810240u, 0u, 2281701376u, 427819008u, 293601280u, 0u, 201326592u, 293601280u, 134217728u, 2642411520u, 1778384896u, 33554432u, 1107296256u, 570425344u, 1644167168u, 1644167168u, 1937768448u, 293601280u, 293601280u, 4286578688u, 4219469824u, 285212672u, 285212672u};
        // Entry i has Flag equal to 1 << i. For example, index 13 has 8192 and index 31 has
        // 2147483648, so any set of these code pages fits in one uint and bit position maps back
        // to array index.
        CodePageTables.CodePageInfo[] array = new CodePageTables.CodePageInfo[32];
        // IsLegacy is true for indexes 13 to 22 and 24 to 27, and false for the other 18 entries.
        array[0] = new CodePageTables.CodePageInfo(20127, 1u, false);
        array[1] = new CodePageTables.CodePageInfo(28591, 2u, false);
        array[2] = new CodePageTables.CodePageInfo(28592, 4u, false);
        array[3] = new CodePageTables.CodePageInfo(20866, 8u, false);
        array[4] = new CodePageTables.CodePageInfo(21866, 16u, false);
        array[5] = new CodePageTables.CodePageInfo(28595, 32u, false);
        array[6] = new CodePageTables.CodePageInfo(28597, 64u, false);
        array[7] = new CodePageTables.CodePageInfo(28593, 128u, false);
        array[8] = new CodePageTables.CodePageInfo(28594, 256u, false);
        array[9] = new CodePageTables.CodePageInfo(28596, 512u, false);
        array[10] = new CodePageTables.CodePageInfo(38598, 1024u, false);
        array[11] = new CodePageTables.CodePageInfo(28605, 2048u, false);
        array[12] = new CodePageTables.CodePageInfo(28599, 4096u, false);
        array[13] = new CodePageTables.CodePageInfo(1252, 8192u, true);
        array[14] = new CodePageTables.CodePageInfo(1250, 16384u, true);
        array[15] = new CodePageTables.CodePageInfo(1251, 32768u, true);
        array[16] = new CodePageTables.CodePageInfo(1253, 65536u, true);
        array[17] = new CodePageTables.CodePageInfo(1254, 131072u, true);
        array[18] = new CodePageTables.CodePageInfo(1257, 262144u, true);
        array[19] = new CodePageTables.CodePageInfo(1258, 524288u, true);
        array[20] = new CodePageTables.CodePageInfo(1256, 1048576u, true);
        array[21] = new CodePageTables.CodePageInfo(1255, 2097152u, true);
        array[22] = new CodePageTables.CodePageInfo(874, 4194304u, true);
        array[23] = new CodePageTables.CodePageInfo(50220, 8388608u, false);
        array[24] = new CodePageTables.CodePageInfo(932, 16777216u, true);
        array[25] = new CodePageTables.CodePageInfo(949, 33554432u, true);
        array[26] = new CodePageTables.CodePageInfo(950, 67108864u, true);
        array[27] = new CodePageTables.CodePageInfo(936, 134217728u, true);
        array[28] = new CodePageTables.CodePageInfo(51932, 268435456u, false);
        array[29] = new CodePageTables.CodePageInfo(51949, 536870912u, false);
        array[30] = new CodePageTables.CodePageInfo(50225, 1073741824u, false);
        array[31] = new CodePageTables.CodePageInfo(52936, 2147483648u, false);
        CodePages = array;
        // Holds 23 characters. U+00AD, the soft hyphen, is written as an escape because it does
        // not show in source text.
        SpecialChars = new char[] {'¥', '¦', '©', '«', '\u00AD', '®', '·', '»', 'ˆ', '˜', '–', '—', '‘', '’', '‚', '“', '”', '„', '•', '…', '‹', '›', '™'};
        // Also 32-bit patterns in decimal literal form, set up in the same way as Masks.
        ClassTable = new uint[] {0u, 0u, 1082130432u, 0u, 0u, 0u, 0u, 0u, 0u, 0u, 0u, 0u, 0u, 0u, 0u, 0u, 360728548u, 4286596068u, 4286595072u, 2097248u, 3992994789u, 4286581693u, 0u, 67108864u, 2004878245u, 2642429924u, 1937769405u, 1937768472u, 2642411545u, 360711165u, 2575319040u, 0u, 24u, 2642428708u, 2642428708u, 2348875776u, 4286578712u, 0u, 293602085u, 360710752u, 2642428900u, 16384u, 16384u, 0u, 4287743868u, 4286678648u, 2006025848u, 2004993788u, 2004977272u, 2004993788u, 360728292u, 2006026104u, 4287727224u, 4286695292u, 2006042492u, 2642417636u, 2004993916u, 4286678904u, 2004993788u, 0u, 360826620u, 2006042236u, 4286814200u, 2642411520u, 360710144u, 2004993916u, 2004977272u, 4286678648u, 2004977528u, 2004977272u, 2004977272u, 2004993916u, 2004993916u, 2004977528u, 0u, 2004993660u, 2004994044u, 2281963262u, 261886u, 245754u, 245498u, 245754u, 262014u, 245754u, 1644412666u, 243450u, 262142u, 261886u, 2281947130u, 245754u, 126846u, 262014u, 261886u, 28518u, 0u, 2048u, 245754u, 245754u, 22502u, 110458u, 104186u, 261886u, 120830u, 245626u, 235258u, 163814u, 3375078u, 24550u, 262142u, 155648u, 2281701376u, 2281963518u, 262142u, 0u, 163814u, 147456u, 163750u, 0u, 24551u, 131072u, 155648u, 155648u, 163814u, 163814u, 131072u, 131072u, 155648u, 131072u, 24551u, 131072u, 163814u, 155648u, 67264512u, 0u, 65536u, 90112u, 0u, 0u, 8192u, 155648u, 0u, 0u, 0u, 0u, 0u, 0u, 0u, 1048576u, 0u, 0u, 1107296256u, 0u, 163814u, 8191u, 8191u, 67108864u, 67108864u, 8192u, 8191u, 8191u, 24u, 67117031u, 0u, 0u, 24u, 163814u, 67256320u, 0u, 245760u, 2348810240u, 8192u, 8192u, 1644167168u, 0u, 0u, 0u, 0u, 0u, 8191u, 155648u, 0u, 245760u, 245760u, 0u, 0u, 2348965888u, 188416u, 40960u, 8192u, 245760u, 155648u, 2281857024u, 8192u, 67108864u, 8192u, 0u, 0u, 4448280u, 8192u, 0u, 4448256u, 253952u, 4448256u, 40960u, 40960u, 4448256u, 253952u, 253952u, 253952u, 40960u, 253952u, 245760u, 67108864u, 253952u, 245760u, 155648u, 0u, 0u, 147456u, 147456u, 147456u, 293601280u, 155648u, 147456u, 0u, 3992977408u, 1711276032u, 1711276032u, 3992977408u, 1711276032u, 1644167168u, 1711276032u, 0u, 0u, 0u, 0u, 0u, 0u, 201326592u, 2348810240u, 2348810240u, 1845493760u, 201326592u, 8388582u, 75497446u, 8388609u, 75497473u};
        // The secondary table is loaded before the primary one. Each is a separate resource read
        // keyed by its two-character name.
        CodePageTables.SecondaryTable = UnicodeResources.ReadResourceBytes("02");
        CodePageTables.PrimaryTable = UnicodeResources.ReadResourceBytes("01");
    }
}
