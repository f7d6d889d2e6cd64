using System;

/// <summary>
/// Static table of code pages. Each entry gives the Unicode ranges the page covers, where each
/// range's data sits in Payload, and the page's kind, flags and fallback page.
/// </summary>
internal class CharacterCategoryTable
{
    /// <summary>
    /// One code page. Entries are built only in the static constructor and copied by value, so a
    /// modified copy does not change the table.
    /// </summary>
    protected struct CharsetEntry
    {
        /// <summary>
        /// The code page number. Entries in the table are listed in strictly ascending order of
        /// this value with no duplicates. Keep that order when adding a page.
        /// </summary>
        public ushort Code;

        /// <summary>
        /// The Unicode ranges this page covers, in ascending order of Start and not overlapping.
        /// </summary>
        public CharacterCategoryTable.CharRange[] Ranges;

        /// <summary>
        /// Which of the four kinds this page belongs to. The default value of the enum is None.
        /// </summary>
        public CharacterCategoryTable.EntryKind Kind;

        /// <summary>
        /// In this table it is true only for entries 50220, 50221, 50222 and 50225, and all four
        /// are of kind First.
        /// </summary>
        public bool IsOptional;

        /// <summary>
        /// In this table it is true exactly when Flags is nonzero.
        /// </summary>
        public bool IsRepeated;

        /// <summary>
        /// Either 0 or a single bit, from 1 (bit 0) up to 2147483648 (bit 31), so several pages'
        /// bits can be combined into one uint mask.
        /// </summary>
        public uint Flags;

        /// <summary>
        /// Fallback code page number, or 0 when there is none.
        /// </summary>
        public ushort CodePage;

        /// <summary>
        /// Stores every argument as given, with no checks. The ranges array is kept by reference,
        /// not copied.
        /// </summary>
        public CharsetEntry(ushort code, CharacterCategoryTable.EntryKind kind, bool isOptional, bool isRepeated, uint flags, ushort codePage, CharacterCategoryTable.CharRange[] ranges)
        {
            this.Code = code;
            this.Kind = kind;
            this.IsOptional = isOptional;
            this.IsRepeated = isRepeated;
            this.Flags = flags;
            this.CodePage = codePage;
            this.Ranges = ranges;
        }
    }

    /// <summary>
    /// A span of Unicode code points from Start to End inclusive, plus the position and size of the
    /// data for that span in Payload.
    /// </summary>
    protected struct CharRange
    {
        /// <summary>
        /// Always less than or equal to End within each entry in the table.
        /// </summary>
        public ushort Start;

        /// <summary>
        /// Inclusive upper bound. 255 means the range covers 256 code points, from 0 to 255.
        /// </summary>
        public ushort End;

        /// <summary>
        /// A position in Payload for this range's data.
        /// </summary>
        public ushort Offset;

        /// <summary>
        /// In the table it is always 0 or a single bit from 1 up to 128, so it fits in a byte.
        /// </summary>
        public byte Length;

        /// <summary>
        /// Stores the values as given. It does not check that start is at most end, or that offset
        /// and length point inside Payload.
        /// </summary>
        public CharRange(ushort start, ushort end, ushort offset, byte length)
        {
            this.Start = start;
            this.End = end;
            this.Offset = offset;
            this.Length = length;
        }
    }

    /// <summary>
    /// Kind of a code page. None is 0, so it is the value of a default CharsetEntry.
    /// </summary>
    protected enum EntryKind
    {
        /// <summary>
        /// Used by most entries, including every page that is its own fallback target.
        /// </summary>
        None,
        /// <summary>
        /// In this table it is used by 10021 and by 50220 through 50225.
        /// </summary>
        First,
        /// <summary>
        /// In this table every page that falls back to 28591 has this kind, as do 870, 1026, 21025
        /// and several pages that have no fallback.
        /// </summary>
        Second,
        /// <summary>
        /// In this table it is used only by pages with no flags and no fallback.
        /// </summary>
        Third
    }

    /// <summary>
    /// Shared data that the Offset and Length values of CharRange point into. It is loaded from an
    /// embedded resource when the type is first used.
    /// </summary>
    internal static readonly byte[] Payload;

    /// <summary>
    /// All code pages, in ascending Code order. The field is not readonly, so code that derives
    /// from this class could replace the whole array.
    /// </summary>
    protected static CharacterCategoryTable.CharsetEntry[] Entries;

    /// <summary>
    /// Runs once, before the first use of any member, and builds the table before loading Payload.
    /// </summary>
    static CharacterCategoryTable()
    {
        // The order of these entries is part of the table's rules. Each Code must be higher than
        // the one before it.
        CharacterCategoryTable.Entries = new CharacterCategoryTable.CharsetEntry[]
        {
            new CharacterCategoryTable.CharsetEntry(37, CharacterCategoryTable.EntryKind.Second, false, true, 2u, 28591, new CharacterCategoryTable.CharRange[]
            {
                new CharacterCategoryTable.CharRange(0, 255, 65535, 0)
            }),
            new CharacterCategoryTable.CharsetEntry(437, CharacterCategoryTable.EntryKind.None, false, false, 0u, 0, new CharacterCategoryTable.CharRange[]
            {
                new CharacterCategoryTable.CharRange(0, 966, 36933, 32),
                new CharacterCategoryTable.CharRange(8319, 9632, 29651, 4)
            }),
            new CharacterCategoryTable.CharsetEntry(500, CharacterCategoryTable.EntryKind.Second, false, true, 2u, 28591, new CharacterCategoryTable.CharRange[]
            {
                new CharacterCategoryTable.CharRange(0, 255, 65535, 0)
            }),
            new CharacterCategoryTable.CharsetEntry(708, CharacterCategoryTable.EntryKind.None, false, false, 0u, 0, new CharacterCategoryTable.CharRange[]
            {
                new CharacterCategoryTable.CharRange(0, 251, 42045, 32),
                new CharacterCategoryTable.CharRange(1548, 1618, 24285, 1),
                new CharacterCategoryTable.CharRange(9472, 9632, 30402, 64),
                new CharacterCategoryTable.CharRange(63681, 63687, 65535, 0)
            }),
            new CharacterCategoryTable.CharsetEntry(720, CharacterCategoryTable.EntryKind.None, false, false, 0u, 0, new CharacterCategoryTable.CharRange[]
            {
                new CharacterCategoryTable.CharRange(0, 251, 42044, 16),
                new CharacterCategoryTable.CharRange(1569, 1618, 24306, 1),
                new CharacterCategoryTable.CharRange(8319, 9632, 30063, 2)
            }),
            new CharacterCategoryTable.CharsetEntry(737, CharacterCategoryTable.EntryKind.None, false, false, 0u, 0, new CharacterCategoryTable.CharRange[]
            {
                new CharacterCategoryTable.CharRange(0, 974, 35928, 1),
                new CharacterCategoryTable.CharRange(8319, 9632, 30330, 32)
            }),
            new CharacterCategoryTable.CharsetEntry(775, CharacterCategoryTable.EntryKind.None, false, false, 0u, 0, new CharacterCategoryTable.CharRange[]
            {
                new CharacterCategoryTable.CharRange(0, 382, 41125, 2),
                new CharacterCategoryTable.CharRange(8217, 9632, 29165, 1)
            }),
            new CharacterCategoryTable.CharsetEntry(850, CharacterCategoryTable.EntryKind.None, false, false, 0u, 0, new CharacterCategoryTable.CharRange[]
            {
                new CharacterCategoryTable.CharRange(0, 402, 40727, 64),
                new CharacterCategoryTable.CharRange(8215, 8215, 65535, 0),
                new CharacterCategoryTable.CharRange(9472, 9632, 31565, 64)
            }),
            new CharacterCategoryTable.CharsetEntry(852, CharacterCategoryTable.EntryKind.None, false, false, 0u, 0, new CharacterCategoryTable.CharRange[]
            {
                new CharacterCategoryTable.CharRange(0, 733, 38810, 8),
                new CharacterCategoryTable.CharRange(9472, 9632, 31565, 64)
            }),
            new CharacterCategoryTable.CharsetEntry(855, CharacterCategoryTable.EntryKind.None, false, false, 0u, 0, new CharacterCategoryTable.CharRange[]
            {
                new CharacterCategoryTable.CharRange(0, 1119, 31377, 2),
                new CharacterCategoryTable.CharRange(8470, 9632, 30563, 64)
            }),
            new CharacterCategoryTable.CharsetEntry(857, CharacterCategoryTable.EntryKind.None, false, false, 0u, 0, new CharacterCategoryTable.CharRange[]
            {
                new CharacterCategoryTable.CharRange(0, 351, 41148, 8),
                new CharacterCategoryTable.CharRange(9472, 9632, 31565, 64),
                new CharacterCategoryTable.CharRange(63675, 63677, 65535, 0)
            }),
            new CharacterCategoryTable.CharsetEntry(858, CharacterCategoryTable.EntryKind.None, false, false, 0u, 0, new CharacterCategoryTable.CharRange[]
            {
                new CharacterCategoryTable.CharRange(0, 402, 40729, 16),
                new CharacterCategoryTable.CharRange(8215, 8364, 42520, 16),
                new CharacterCategoryTable.CharRange(9472, 9632, 31565, 64)
            }),
            new CharacterCategoryTable.CharsetEntry(860, CharacterCategoryTable.EntryKind.None, false, false, 0u, 0, new CharacterCategoryTable.CharRange[]
            {
                new CharacterCategoryTable.CharRange(0, 966, 36903, 1),
                new CharacterCategoryTable.CharRange(8319, 9632, 29174, 8)
            }),
            new CharacterCategoryTable.CharsetEntry(861, CharacterCategoryTable.EntryKind.None, false, false, 0u, 0, new CharacterCategoryTable.CharRange[]
            {
                new CharacterCategoryTable.CharRange(0, 966, 36933, 128),
                new CharacterCategoryTable.CharRange(8319, 9632, 29651, 4)
            }),
            new CharacterCategoryTable.CharsetEntry(862, CharacterCategoryTable.EntryKind.None, false, false, 0u, 0, new CharacterCategoryTable.CharRange[]
            {
                new CharacterCategoryTable.CharRange(0, 1514, 27659, 8),
                new CharacterCategoryTable.CharRange(8319, 9632, 29651, 4)
            }),
            new CharacterCategoryTable.CharsetEntry(863, CharacterCategoryTable.EntryKind.None, false, false, 0u, 0, new CharacterCategoryTable.CharRange[]
            {
                new CharacterCategoryTable.CharRange(0, 966, 36936, 16),
                new CharacterCategoryTable.CharRange(8215, 9632, 29145, 64)
            }),
            new CharacterCategoryTable.CharsetEntry(864, CharacterCategoryTable.EntryKind.None, false, false, 0u, 0, new CharacterCategoryTable.CharRange[]
            {
                new CharacterCategoryTable.CharRange(0, 1641, 24167, 128),
                new CharacterCategoryTable.CharRange(8729, 9632, 37903, 16),
                new CharacterCategoryTable.CharRange(63678, 63680, 65535, 0),
                new CharacterCategoryTable.CharRange(65149, 65276, 42524, 64)
            }),
            new CharacterCategoryTable.CharsetEntry(865, CharacterCategoryTable.EntryKind.None, false, false, 0u, 0, new CharacterCategoryTable.CharRange[]
            {
                new CharacterCategoryTable.CharRange(0, 966, 36939, 8),
                new CharacterCategoryTable.CharRange(8319, 9632, 29651, 4)
            }),
            new CharacterCategoryTable.CharsetEntry(866, CharacterCategoryTable.EntryKind.None, false, false, 0u, 0, new CharacterCategoryTable.CharRange[]
            {
                new CharacterCategoryTable.CharRange(0, 1118, 31726, 64),
                new CharacterCategoryTable.CharRange(8470, 9632, 30581, 1)
            }),
            new CharacterCategoryTable.CharsetEntry(869, CharacterCategoryTable.EntryKind.None, false, false, 0u, 0, new CharacterCategoryTable.CharRange[]
            {
                new CharacterCategoryTable.CharRange(0, 974, 34990, 8),
                new CharacterCategoryTable.CharRange(8213, 8217, 24445, 8),
                new CharacterCategoryTable.CharRange(9472, 9632, 31565, 64)
            }),
            new CharacterCategoryTable.CharsetEntry(870, CharacterCategoryTable.EntryKind.Second, false, true, 4u, 28592, new CharacterCategoryTable.CharRange[]
            {
                new CharacterCategoryTable.CharRange(0, 733, 38804, 128)
            }),
            new CharacterCategoryTable.CharsetEntry(874, CharacterCategoryTable.EntryKind.None, false, true, 4194304u, 0, new CharacterCategoryTable.CharRange[]
            {
                new CharacterCategoryTable.CharRange(0, 160, 42483, 2),
                new CharacterCategoryTable.CharRange(3585, 3675, 42649, 128),
                new CharacterCategoryTable.CharRange(8211, 8364, 42485, 32),
                new CharacterCategoryTable.CharRange(63681, 63688, 65535, 0)
            }),
            new CharacterCategoryTable.CharsetEntry(875, CharacterCategoryTable.EntryKind.Second, false, false, 0u, 0, new CharacterCategoryTable.CharRange[]
            {
                new CharacterCategoryTable.CharRange(0, 974, 34983, 128),
                new CharacterCategoryTable.CharRange(8213, 8217, 24445, 8)
            }),
            new CharacterCategoryTable.CharsetEntry(932, CharacterCategoryTable.EntryKind.None, false, true, 8388608u, 0, new CharacterCategoryTable.CharRange[]
            {
                new CharacterCategoryTable.CharRange(0, 1105, 32846, 16),
                new CharacterCategoryTable.CharRange(8208, 9839, 24484, 1),
                new CharacterCategoryTable.CharRange(12288, 13261, 35962, 16),
                new CharacterCategoryTable.CharRange(19968, 40864, 0, 16),
                new CharacterCategoryTable.CharRange(57344, 59223, 65535, 0),
                new CharacterCategoryTable.CharRange(63728, 64045, 41169, 128),
                new CharacterCategoryTable.CharRange(65281, 65509, 42291, 128)
            }),
            new CharacterCategoryTable.CharsetEntry(936, CharacterCategoryTable.EntryKind.None, false, true, 67108864u, 0, new CharacterCategoryTable.CharRange[]
            {
                new CharacterCategoryTable.CharRange(0, 1105, 32764, 32),
                new CharacterCategoryTable.CharRange(8208, 9794, 26072, 8),
                new CharacterCategoryTable.CharRange(12288, 13269, 34946, 1),
                new CharacterCategoryTable.CharRange(19968, 40869, 65535, 0),
                new CharacterCategoryTable.CharRange(57344, 59492, 65535, 0),
                new CharacterCategoryTable.CharRange(63733, 64041, 41480, 4),
                new CharacterCategoryTable.CharRange(65072, 65509, 40687, 2)
            }),
            new CharacterCategoryTable.CharsetEntry(949, CharacterCategoryTable.EntryKind.None, false, true, 16777216u, 0, new CharacterCategoryTable.CharRange[]
            {
                new CharacterCategoryTable.CharRange(0, 1105, 33603, 2),
                new CharacterCategoryTable.CharRange(8213, 9837, 25809, 128),
                new CharacterCategoryTable.CharRange(12288, 13277, 33956, 1),
                new CharacterCategoryTable.CharRange(19968, 40860, 0, 64),
                new CharacterCategoryTable.CharRange(44032, 55203, 65535, 0),
                new CharacterCategoryTable.CharRange(57344, 57531, 65535, 0),
                new CharacterCategoryTable.CharRange(63735, 64011, 41513, 64),
                new CharacterCategoryTable.CharRange(65281, 65510, 42061, 128)
            }),
            new CharacterCategoryTable.CharsetEntry(950, CharacterCategoryTable.EntryKind.None, false, true, 33554432u, 0, new CharacterCategoryTable.CharRange[]
            {
                new CharacterCategoryTable.CharRange(0, 969, 36666, 2),
                new CharacterCategoryTable.CharRange(8211, 9794, 27015, 2),
                new CharacterCategoryTable.CharRange(12288, 13269, 34709, 2),
                new CharacterCategoryTable.CharRange(19968, 40868, 0, 2),
                new CharacterCategoryTable.CharRange(57344, 64013, 20893, 64),
                new CharacterCategoryTable.CharRange(65072, 65509, 40341, 4)
            }),
            new CharacterCategoryTable.CharsetEntry(1026, CharacterCategoryTable.EntryKind.Second, false, true, 4096u, 28599, new CharacterCategoryTable.CharRange[]
            {
                new CharacterCategoryTable.CharRange(0, 351, 41146, 32)
            }),
            new CharacterCategoryTable.CharsetEntry(1047, CharacterCategoryTable.EntryKind.Second, false, true, 2u, 28591, new CharacterCategoryTable.CharRange[]
            {
                new CharacterCategoryTable.CharRange(0, 255, 65535, 0)
            }),
            new CharacterCategoryTable.CharsetEntry(1140, CharacterCategoryTable.EntryKind.Second, false, false, 0u, 0, new CharacterCategoryTable.CharRange[]
            {
                new CharacterCategoryTable.CharRange(0, 255, 41790, 64),
                new CharacterCategoryTable.CharRange(8364, 8364, 65535, 0)
            }),
            new CharacterCategoryTable.CharsetEntry(1141, CharacterCategoryTable.EntryKind.Second, false, false, 0u, 0, new CharacterCategoryTable.CharRange[]
            {
                new CharacterCategoryTable.CharRange(0, 255, 41790, 64),
                new CharacterCategoryTable.CharRange(8364, 8364, 65535, 0)
            }),
            new CharacterCategoryTable.CharsetEntry(1142, CharacterCategoryTable.EntryKind.Second, false, false, 0u, 0, new CharacterCategoryTable.CharRange[]
            {
                new CharacterCategoryTable.CharRange(0, 255, 41790, 64),
                new CharacterCategoryTable.CharRange(8364, 8364, 65535, 0)
            }),
            new CharacterCategoryTable.CharsetEntry(1143, CharacterCategoryTable.EntryKind.Second, false, false, 0u, 0, new CharacterCategoryTable.CharRange[]
            {
                new CharacterCategoryTable.CharRange(0, 255, 41790, 64),
                new CharacterCategoryTable.CharRange(8364, 8364, 65535, 0)
            }),
            new CharacterCategoryTable.CharsetEntry(1144, CharacterCategoryTable.EntryKind.Second, false, false, 0u, 0, new CharacterCategoryTable.CharRange[]
            {
                new CharacterCategoryTable.CharRange(0, 255, 41790, 64),
                new CharacterCategoryTable.CharRange(8364, 8364, 65535, 0)
            }),
            new CharacterCategoryTable.CharsetEntry(1145, CharacterCategoryTable.EntryKind.Second, false, false, 0u, 0, new CharacterCategoryTable.CharRange[]
            {
                new CharacterCategoryTable.CharRange(0, 255, 41790, 64),
                new CharacterCategoryTable.CharRange(8364, 8364, 65535, 0)
            }),
            new CharacterCategoryTable.CharsetEntry(1146, CharacterCategoryTable.EntryKind.Second, false, false, 0u, 0, new CharacterCategoryTable.CharRange[]
            {
                new CharacterCategoryTable.CharRange(0, 255, 41790, 64),
                new CharacterCategoryTable.CharRange(8364, 8364, 65535, 0)
            }),
            new CharacterCategoryTable.CharsetEntry(1147, CharacterCategoryTable.EntryKind.Second, false, false, 0u, 0, new CharacterCategoryTable.CharRange[]
            {
                new CharacterCategoryTable.CharRange(0, 255, 41790, 64),
                new CharacterCategoryTable.CharRange(8364, 8364, 65535, 0)
            }),
            new CharacterCategoryTable.CharsetEntry(1148, CharacterCategoryTable.EntryKind.Second, false, false, 0u, 0, new CharacterCategoryTable.CharRange[]
            {
                new CharacterCategoryTable.CharRange(0, 255, 41790, 64),
                new CharacterCategoryTable.CharRange(8364, 8364, 65535, 0)
            }),
            new CharacterCategoryTable.CharsetEntry(1149, CharacterCategoryTable.EntryKind.Second, false, false, 0u, 0, new CharacterCategoryTable.CharRange[]
            {
                new CharacterCategoryTable.CharRange(0, 255, 41790, 64),
                new CharacterCategoryTable.CharRange(8364, 8364, 65535, 0)
            }),
            new CharacterCategoryTable.CharsetEntry(1250, CharacterCategoryTable.EntryKind.None, false, true, 16384u, 0, new CharacterCategoryTable.CharRange[]
            {
                new CharacterCategoryTable.CharRange(0, 733, 38831, 1),
                new CharacterCategoryTable.CharRange(8211, 8482, 41519, 1)
            }),
            new CharacterCategoryTable.CharsetEntry(1251, CharacterCategoryTable.EntryKind.None, false, true, 32768u, 0, new CharacterCategoryTable.CharRange[]
            {
                new CharacterCategoryTable.CharRange(0, 1169, 30481, 128),
                new CharacterCategoryTable.CharRange(8211, 8482, 41788, 2)
            }),
            new CharacterCategoryTable.CharsetEntry(1252, CharacterCategoryTable.EntryKind.None, false, true, 8192u, 0, new CharacterCategoryTable.CharRange[]
            {
                new CharacterCategoryTable.CharRange(0, 732, 39013, 4),
                new CharacterCategoryTable.CharRange(8211, 8482, 41519, 1)
            }),
            new CharacterCategoryTable.CharsetEntry(1253, CharacterCategoryTable.EntryKind.None, false, true, 65536u, 0, new CharacterCategoryTable.CharRange[]
            {
                new CharacterCategoryTable.CharRange(0, 974, 35057, 64),
                new CharacterCategoryTable.CharRange(8211, 8482, 41788, 8),
                new CharacterCategoryTable.CharRange(63737, 63739, 65535, 0)
            }),
            new CharacterCategoryTable.CharsetEntry(1254, CharacterCategoryTable.EntryKind.None, false, true, 131072u, 0, new CharacterCategoryTable.CharRange[]
            {
                new CharacterCategoryTable.CharRange(0, 732, 38861, 32),
                new CharacterCategoryTable.CharRange(8211, 8482, 41519, 1)
            }),
            new CharacterCategoryTable.CharsetEntry(1255, CharacterCategoryTable.EntryKind.None, false, true, 2097152u, 0, new CharacterCategoryTable.CharRange[]
            {
                new CharacterCategoryTable.CharRange(0, 1524, 27567, 16),
                new CharacterCategoryTable.CharRange(8206, 8482, 41784, 128),
                new CharacterCategoryTable.CharRange(63629, 63638, 65535, 0)
            }),
            new CharacterCategoryTable.CharsetEntry(1256, CharacterCategoryTable.EntryKind.None, false, true, 1048576u, 0, new CharacterCategoryTable.CharRange[]
            {
                new CharacterCategoryTable.CharRange(0, 1746, 22737, 1),
                new CharacterCategoryTable.CharRange(8204, 8482, 41512, 1)
            }),
            new CharacterCategoryTable.CharsetEntry(1257, CharacterCategoryTable.EntryKind.None, false, true, 262144u, 0, new CharacterCategoryTable.CharRange[]
            {
                new CharacterCategoryTable.CharRange(0, 731, 39401, 2),
                new CharacterCategoryTable.CharRange(8211, 8482, 41519, 1),
                new CharacterCategoryTable.CharRange(63740, 63741, 65535, 0)
            }),
            new CharacterCategoryTable.CharsetEntry(1258, CharacterCategoryTable.EntryKind.None, false, true, 524288u, 0, new CharacterCategoryTable.CharRange[]
            {
                new CharacterCategoryTable.CharRange(0, 803, 38597, 2),
                new CharacterCategoryTable.CharRange(8211, 8482, 41789, 4)
            }),
            new CharacterCategoryTable.CharsetEntry(1361, CharacterCategoryTable.EntryKind.None, false, false, 0u, 0, new CharacterCategoryTable.CharRange[]
            {
                new CharacterCategoryTable.CharRange(0, 1105, 32850, 1),
                new CharacterCategoryTable.CharRange(4352, 4575, 42296, 16),
                new CharacterCategoryTable.CharRange(8213, 9837, 25809, 128),
                new CharacterCategoryTable.CharRange(12288, 13277, 34312, 4),
                new CharacterCategoryTable.CharRange(19968, 40860, 0, 64),
                new CharacterCategoryTable.CharRange(44032, 55203, 65535, 0),
                new CharacterCategoryTable.CharRange(57344, 57531, 65535, 0),
                new CharacterCategoryTable.CharRange(63724, 64011, 41500, 8),
                new CharacterCategoryTable.CharRange(65281, 65510, 42061, 128)
            }),
            new CharacterCategoryTable.CharsetEntry(10000, CharacterCategoryTable.EntryKind.None, false, false, 0u, 0, new CharacterCategoryTable.CharRange[]
            {
                new CharacterCategoryTable.CharRange(0, 960, 37002, 64),
                new CharacterCategoryTable.CharRange(8211, 9674, 28187, 4),
                new CharacterCategoryTable.CharRange(63743, 64258, 40270, 128)
            }),
            new CharacterCategoryTable.CharsetEntry(10001, CharacterCategoryTable.EntryKind.None, false, false, 0u, 0, new CharacterCategoryTable.CharRange[]
            {
                new CharacterCategoryTable.CharRange(0, 1105, 33206, 4),
                new CharacterCategoryTable.CharRange(8208, 9839, 24440, 8),
                new CharacterCategoryTable.CharRange(12288, 13261, 35962, 16),
                new CharacterCategoryTable.CharRange(19968, 40864, 0, 16),
                new CharacterCategoryTable.CharRange(57344, 59223, 65535, 0),
                new CharacterCategoryTable.CharRange(63785, 64045, 41219, 4),
                new CharacterCategoryTable.CharRange(65281, 65509, 42291, 128)
            }),
            new CharacterCategoryTable.CharsetEntry(10002, CharacterCategoryTable.EntryKind.None, false, false, 0u, 0, new CharacterCategoryTable.CharRange[]
            {
                new CharacterCategoryTable.CharRange(0, 969, 36277, 4),
                new CharacterCategoryTable.CharRange(8211, 9794, 27282, 32),
                new CharacterCategoryTable.CharRange(12288, 13269, 34709, 2),
                new CharacterCategoryTable.CharRange(19968, 40868, 0, 2),
                new CharacterCategoryTable.CharRange(57344, 64013, 20897, 16),
                new CharacterCategoryTable.CharRange(65072, 65509, 40341, 4)
            }),
            new CharacterCategoryTable.CharsetEntry(10003, CharacterCategoryTable.EntryKind.None, false, true, 536870912u, 51949, new CharacterCategoryTable.CharRange[]
            {
                new CharacterCategoryTable.CharRange(0, 1105, 31744, 1),
                new CharacterCategoryTable.CharRange(8213, 9837, 25809, 128),
                new CharacterCategoryTable.CharRange(12288, 13277, 33956, 1),
                new CharacterCategoryTable.CharRange(19968, 40860, 0, 64),
                new CharacterCategoryTable.CharRange(44032, 55197, 0, 128),
                new CharacterCategoryTable.CharRange(63718, 64011, 41498, 32),
                new CharacterCategoryTable.CharRange(65281, 65510, 42061, 128)
            }),
            new CharacterCategoryTable.CharsetEntry(10004, CharacterCategoryTable.EntryKind.None, false, false, 0u, 0, new CharacterCategoryTable.CharRange[]
            {
                new CharacterCategoryTable.CharRange(0, 252, 42044, 1),
                new CharacterCategoryTable.CharRange(1548, 1749, 42297, 1),
                new CharacterCategoryTable.CharRange(8230, 8230, 65535, 0),
                new CharacterCategoryTable.CharRange(63527, 63552, 65535, 0)
            }),
            new CharacterCategoryTable.CharsetEntry(10005, CharacterCategoryTable.EntryKind.None, false, false, 0u, 0, new CharacterCategoryTable.CharRange[]
            {
                new CharacterCategoryTable.CharRange(0, 252, 41792, 32),
                new CharacterCategoryTable.CharRange(1456, 1514, 42654, 8),
                new CharacterCategoryTable.CharRange(8211, 8362, 42499, 1),
                new CharacterCategoryTable.CharRange(63484, 63526, 65535, 0)
            }),
            new CharacterCategoryTable.CharsetEntry(10006, CharacterCategoryTable.EntryKind.None, false, false, 0u, 0, new CharacterCategoryTable.CharRange[]
            {
                new CharacterCategoryTable.CharRange(0, 974, 35958, 128),
                new CharacterCategoryTable.CharRange(8211, 8805, 39746, 4),
                new CharacterCategoryTable.CharRange(63648, 63648, 65535, 0)
            }),
            new CharacterCategoryTable.CharsetEntry(10007, CharacterCategoryTable.EntryKind.None, false, false, 0u, 0, new CharacterCategoryTable.CharRange[]
            {
                new CharacterCategoryTable.CharRange(0, 1119, 31644, 32),
                new CharacterCategoryTable.CharRange(8211, 8805, 39594, 32)
            }),
            new CharacterCategoryTable.CharsetEntry(10008, CharacterCategoryTable.EntryKind.None, false, false, 0u, 0, new CharacterCategoryTable.CharRange[]
            {
                new CharacterCategoryTable.CharRange(0, 1105, 33884, 8),
                new CharacterCategoryTable.CharRange(8213, 9794, 27563, 64),
                new CharacterCategoryTable.CharRange(12288, 12841, 40173, 64),
                new CharacterCategoryTable.CharRange(19968, 40864, 0, 32),
                new CharacterCategoryTable.CharRange(63704, 63743, 65535, 0),
                new CharacterCategoryTable.CharRange(65281, 65509, 40917, 32)
            }),
            new CharacterCategoryTable.CharsetEntry(10010, CharacterCategoryTable.EntryKind.None, false, false, 0u, 0, new CharacterCategoryTable.CharRange[]
            {
                new CharacterCategoryTable.CharRange(0, 960, 37636, 2),
                new CharacterCategoryTable.CharRange(8211, 9674, 29017, 128),
                new CharacterCategoryTable.CharRange(63743, 63743, 65535, 0)
            }),
            new CharacterCategoryTable.CharsetEntry(10017, CharacterCategoryTable.EntryKind.None, false, false, 0u, 0, new CharacterCategoryTable.CharRange[]
            {
                new CharacterCategoryTable.CharRange(0, 1169, 30556, 16),
                new CharacterCategoryTable.CharRange(8211, 8805, 39578, 64)
            }),
            new CharacterCategoryTable.CharsetEntry(10021, CharacterCategoryTable.EntryKind.First, false, false, 0u, 0, new CharacterCategoryTable.CharRange[]
            {
                new CharacterCategoryTable.CharRange(0, 187, 42297, 32),
                new CharacterCategoryTable.CharRange(3585, 3673, 42651, 1),
                new CharacterCategoryTable.CharRange(8203, 8482, 41508, 2),
                new CharacterCategoryTable.CharRange(65279, 65279, 65535, 0)
            }),
            new CharacterCategoryTable.CharsetEntry(10029, CharacterCategoryTable.EntryKind.None, false, false, 0u, 0, new CharacterCategoryTable.CharRange[]
            {
                new CharacterCategoryTable.CharRange(0, 711, 39565, 1),
                new CharacterCategoryTable.CharRange(8211, 9674, 28599, 2)
            }),
            new CharacterCategoryTable.CharsetEntry(10079, CharacterCategoryTable.EntryKind.None, false, false, 0u, 0, new CharacterCategoryTable.CharRange[]
            {
                new CharacterCategoryTable.CharRange(0, 960, 37870, 1),
                new CharacterCategoryTable.CharRange(8211, 9674, 28866, 32),
                new CharacterCategoryTable.CharRange(63743, 63743, 65535, 0)
            }),
            new CharacterCategoryTable.CharsetEntry(10081, CharacterCategoryTable.EntryKind.None, false, false, 0u, 0, new CharacterCategoryTable.CharRange[]
            {
                new CharacterCategoryTable.CharRange(0, 960, 37900, 32),
                new CharacterCategoryTable.CharRange(8211, 9674, 29092, 16),
                new CharacterCategoryTable.CharRange(63648, 63743, 42644, 2)
            }),
            new CharacterCategoryTable.CharsetEntry(10082, CharacterCategoryTable.EntryKind.None, false, false, 0u, 0, new CharacterCategoryTable.CharRange[]
            {
                new CharacterCategoryTable.CharRange(0, 960, 37247, 4),
                new CharacterCategoryTable.CharRange(8211, 9674, 27701, 1),
                new CharacterCategoryTable.CharRange(63743, 63743, 65535, 0)
            }),
            new CharacterCategoryTable.CharsetEntry(20000, CharacterCategoryTable.EntryKind.None, false, false, 0u, 0, new CharacterCategoryTable.CharRange[]
            {
                new CharacterCategoryTable.CharRange(0, 1105, 32771, 128),
                new CharacterCategoryTable.CharRange(8211, 10045, 20902, 1),
                new CharacterCategoryTable.CharRange(12288, 13269, 34976, 32),
                new CharacterCategoryTable.CharRange(16730, 16730, 65535, 0),
                new CharacterCategoryTable.CharRange(19968, 40868, 0, 4),
                new CharacterCategoryTable.CharRange(57344, 60882, 20901, 8),
                new CharacterCategoryTable.CharRange(63728, 63729, 65535, 0),
                new CharacterCategoryTable.CharRange(65072, 65509, 40274, 8)
            }),
            new CharacterCategoryTable.CharsetEntry(20001, CharacterCategoryTable.EntryKind.None, false, false, 0u, 0, new CharacterCategoryTable.CharRange[]
            {
                new CharacterCategoryTable.CharRange(0, 1105, 33877, 128),
                new CharacterCategoryTable.CharRange(8211, 10045, 20902, 1),
                new CharacterCategoryTable.CharRange(12288, 13269, 34976, 32),
                new CharacterCategoryTable.CharRange(16730, 16730, 65535, 0),
                new CharacterCategoryTable.CharRange(19968, 40868, 0, 4),
                new CharacterCategoryTable.CharRange(57344, 63728, 20897, 32),
                new CharacterCategoryTable.CharRange(65072, 65509, 40274, 8)
            }),
            new CharacterCategoryTable.CharsetEntry(20002, CharacterCategoryTable.EntryKind.None, false, false, 0u, 0, new CharacterCategoryTable.CharRange[]
            {
                new CharacterCategoryTable.CharRange(0, 1105, 32100, 4),
                new CharacterCategoryTable.CharRange(8211, 10045, 20902, 1),
                new CharacterCategoryTable.CharRange(12288, 13269, 34976, 32),
                new CharacterCategoryTable.CharRange(16730, 16730, 65535, 0),
                new CharacterCategoryTable.CharRange(19968, 40868, 0, 4),
                new CharacterCategoryTable.CharRange(57344, 58369, 65535, 0),
                new CharacterCategoryTable.CharRange(63674, 63719, 65535, 0),
                new CharacterCategoryTable.CharRange(65072, 65509, 40274, 8)
            }),
            new CharacterCategoryTable.CharsetEntry(20003, CharacterCategoryTable.EntryKind.None, false, false, 0u, 0, new CharacterCategoryTable.CharRange[]
            {
                new CharacterCategoryTable.CharRange(0, 1105, 32100, 4),
                new CharacterCategoryTable.CharRange(8211, 10045, 22332, 128),
                new CharacterCategoryTable.CharRange(12288, 13269, 34976, 32),
                new CharacterCategoryTable.CharRange(19968, 20995, 33952, 16),
                new CharacterCategoryTable.CharRange(20998, 40868, 1030, 4),
                new CharacterCategoryTable.CharRange(57344, 62231, 65535, 0),
                new CharacterCategoryTable.CharRange(63651, 64013, 41132, 16),
                new CharacterCategoryTable.CharRange(65074, 65509, 40712, 8)
            }),
            new CharacterCategoryTable.CharsetEntry(20004, CharacterCategoryTable.EntryKind.None, false, false, 0u, 0, new CharacterCategoryTable.CharRange[]
            {
                new CharacterCategoryTable.CharRange(0, 729, 39544, 8),
                new CharacterCategoryTable.CharRange(8245, 8764, 40189, 32),
                new CharacterCategoryTable.CharRange(12290, 12585, 41495, 16),
                new CharacterCategoryTable.CharRange(19968, 40868, 0, 8),
                new CharacterCategoryTable.CharRange(57344, 58139, 38782, 64),
                new CharacterCategoryTable.CharRange(63618, 63650, 65535, 0),
                new CharacterCategoryTable.CharRange(65077, 65373, 41487, 128)
            }),
            new CharacterCategoryTable.CharsetEntry(20005, CharacterCategoryTable.EntryKind.None, false, false, 0u, 0, new CharacterCategoryTable.CharRange[]
            {
                new CharacterCategoryTable.CharRange(0, 969, 36032, 64),
                new CharacterCategoryTable.CharRange(8211, 9794, 26603, 4),
                new CharacterCategoryTable.CharRange(12288, 13269, 34980, 16),
                new CharacterCategoryTable.CharRange(19968, 26081, 20901, 2),
                new CharacterCategoryTable.CharRange(26082, 30097, 6114, 2),
                new CharacterCategoryTable.CharRange(30100, 30325, 10132, 2),
                new CharacterCategoryTable.CharRange(30328, 36788, 10360, 4),
                new CharacterCategoryTable.CharRange(36799, 40868, 20901, 4),
                new CharacterCategoryTable.CharRange(57344, 62317, 65535, 0),
                new CharacterCategoryTable.CharRange(63600, 64013, 40715, 1),
                new CharacterCategoryTable.CharRange(65072, 65509, 40277, 1)
            }),
            new CharacterCategoryTable.CharsetEntry(20105, CharacterCategoryTable.EntryKind.Third, false, false, 0u, 0, new CharacterCategoryTable.CharRange[]
            {
                new CharacterCategoryTable.CharRange(0, 164, 42482, 4),
                new CharacterCategoryTable.CharRange(8254, 8711, 40271, 16)
            }),
            new CharacterCategoryTable.CharsetEntry(20106, CharacterCategoryTable.EntryKind.Third, false, false, 0u, 0, new CharacterCategoryTable.CharRange[]
            {
                new CharacterCategoryTable.CharRange(0, 252, 41791, 1)
            }),
            new CharacterCategoryTable.CharsetEntry(20107, CharacterCategoryTable.EntryKind.Third, false, false, 0u, 0, new CharacterCategoryTable.CharRange[]
            {
                new CharacterCategoryTable.CharRange(0, 252, 41791, 16)
            }),
            new CharacterCategoryTable.CharsetEntry(20108, CharacterCategoryTable.EntryKind.Third, false, false, 0u, 0, new CharacterCategoryTable.CharRange[]
            {
                new CharacterCategoryTable.CharRange(0, 248, 42046, 64)
            }),
            new CharacterCategoryTable.CharsetEntry(20127, CharacterCategoryTable.EntryKind.None, false, true, 1u, 0, new CharacterCategoryTable.CharRange[]
            {
                new CharacterCategoryTable.CharRange(0, 127, 65535, 0)
            }),
            new CharacterCategoryTable.CharsetEntry(20261, CharacterCategoryTable.EntryKind.Third, false, false, 0u, 0, new CharacterCategoryTable.CharRange[]
            {
                new CharacterCategoryTable.CharRange(0, 733, 38807, 16),
                new CharacterCategoryTable.CharRange(7682, 8486, 38208, 4),
                new CharacterCategoryTable.CharRange(63709, 63743, 65535, 0)
            }),
            new CharacterCategoryTable.CharsetEntry(20269, CharacterCategoryTable.EntryKind.Third, false, false, 0u, 0, new CharacterCategoryTable.CharRange[]
            {
                new CharacterCategoryTable.CharRange(0, 818, 37963, 64),
                new CharacterCategoryTable.CharRange(8213, 8595, 40779, 4),
                new CharacterCategoryTable.CharRange(9833, 9833, 65535, 0),
                new CharacterCategoryTable.CharRange(63734, 63743, 65535, 0)
            }),
            new CharacterCategoryTable.CharsetEntry(20273, CharacterCategoryTable.EntryKind.Second, false, true, 2u, 28591, new CharacterCategoryTable.CharRange[]
            {
                new CharacterCategoryTable.CharRange(0, 255, 65535, 0)
            }),
            new CharacterCategoryTable.CharsetEntry(20277, CharacterCategoryTable.EntryKind.Second, false, true, 2u, 28591, new CharacterCategoryTable.CharRange[]
            {
                new CharacterCategoryTable.CharRange(0, 255, 65535, 0)
            }),
            new CharacterCategoryTable.CharsetEntry(20278, CharacterCategoryTable.EntryKind.Second, false, true, 2u, 28591, new CharacterCategoryTable.CharRange[]
            {
                new CharacterCategoryTable.CharRange(0, 255, 65535, 0)
            }),
            new CharacterCategoryTable.CharsetEntry(20280, CharacterCategoryTable.EntryKind.Second, false, true, 2u, 28591, new CharacterCategoryTable.CharRange[]
            {
                new CharacterCategoryTable.CharRange(0, 255, 65535, 0)
            }),
            new CharacterCategoryTable.CharsetEntry(20284, CharacterCategoryTable.EntryKind.Second, false, true, 2u, 28591, new CharacterCategoryTable.CharRange[]
            {
                new CharacterCategoryTable.CharRange(0, 255, 65535, 0)
            }),
            new CharacterCategoryTable.CharsetEntry(20285, CharacterCategoryTable.EntryKind.Second, false, true, 2u, 28591, new CharacterCategoryTable.CharRange[]
            {
                new CharacterCategoryTable.CharRange(0, 255, 65535, 0)
            }),
            new CharacterCategoryTable.CharsetEntry(20290, CharacterCategoryTable.EntryKind.Second, false, false, 0u, 0, new CharacterCategoryTable.CharRange[]
            {
                new CharacterCategoryTable.CharRange(0, 172, 42309, 4),
                new CharacterCategoryTable.CharRange(8254, 8254, 65535, 0),
                new CharacterCategoryTable.CharRange(65377, 65439, 65535, 0)
            }),
            new CharacterCategoryTable.CharsetEntry(20297, CharacterCategoryTable.EntryKind.Second, false, true, 2u, 28591, new CharacterCategoryTable.CharRange[]
            {
                new CharacterCategoryTable.CharRange(0, 255, 65535, 0)
            }),
            new CharacterCategoryTable.CharsetEntry(20420, CharacterCategoryTable.EntryKind.Third, false, false, 0u, 0, new CharacterCategoryTable.CharRange[]
            {
                new CharacterCategoryTable.CharRange(0, 247, 42061, 4),
                new CharacterCategoryTable.CharRange(1548, 1641, 42647, 4),
                new CharacterCategoryTable.CharRange(8199, 8199, 65535, 0),
                new CharacterCategoryTable.CharRange(63732, 63740, 42713, 8),
                new CharacterCategoryTable.CharRange(65148, 65276, 42520, 128)
            }),
            new CharacterCategoryTable.CharsetEntry(20423, CharacterCategoryTable.EntryKind.Third, false, false, 0u, 0, new CharacterCategoryTable.CharRange[]
            {
                new CharacterCategoryTable.CharRange(0, 974, 35958, 32)
            }),
            new CharacterCategoryTable.CharsetEntry(20424, CharacterCategoryTable.EntryKind.Second, false, false, 0u, 0, new CharacterCategoryTable.CharRange[]
            {
                new CharacterCategoryTable.CharRange(0, 247, 42060, 2),
                new CharacterCategoryTable.CharRange(1488, 1514, 65535, 0),
                new CharacterCategoryTable.CharRange(8215, 8254, 42670, 16)
            }),
            new CharacterCategoryTable.CharsetEntry(20833, CharacterCategoryTable.EntryKind.Second, false, false, 0u, 0, new CharacterCategoryTable.CharRange[]
            {
                new CharacterCategoryTable.CharRange(0, 172, 42481, 8),
                new CharacterCategoryTable.CharRange(8254, 8361, 42639, 32),
                new CharacterCategoryTable.CharRange(65440, 65500, 42652, 64)
            }),
            new CharacterCategoryTable.CharsetEntry(20838, CharacterCategoryTable.EntryKind.Second, false, false, 0u, 0, new CharacterCategoryTable.CharRange[]
            {
                new CharacterCategoryTable.CharRange(0, 172, 42308, 8),
                new CharacterCategoryTable.CharRange(3585, 3675, 42649, 128)
            }),
            new CharacterCategoryTable.CharsetEntry(20866, CharacterCategoryTable.EntryKind.None, false, true, 8u, 0, new CharacterCategoryTable.CharRange[]
            {
                new CharacterCategoryTable.CharRange(0, 1105, 32497, 2),
                new CharacterCategoryTable.CharRange(8729, 9632, 37900, 128)
            }),
            new CharacterCategoryTable.CharsetEntry(20871, CharacterCategoryTable.EntryKind.Second, false, true, 2u, 28591, new CharacterCategoryTable.CharRange[]
            {
                new CharacterCategoryTable.CharRange(0, 255, 65535, 0)
            }),
            new CharacterCategoryTable.CharsetEntry(20880, CharacterCategoryTable.EntryKind.Second, false, false, 0u, 0, new CharacterCategoryTable.CharRange[]
            {
                new CharacterCategoryTable.CharRange(0, 1119, 31651, 128),
                new CharacterCategoryTable.CharRange(8470, 8470, 65535, 0)
            }),
            new CharacterCategoryTable.CharsetEntry(20905, CharacterCategoryTable.EntryKind.Second, false, false, 0u, 0, new CharacterCategoryTable.CharRange[]
            {
                new CharacterCategoryTable.CharRange(0, 729, 39541, 16)
            }),
            new CharacterCategoryTable.CharsetEntry(20924, CharacterCategoryTable.EntryKind.Second, false, false, 0u, 0, new CharacterCategoryTable.CharRange[]
            {
                new CharacterCategoryTable.CharRange(0, 382, 41130, 64),
                new CharacterCategoryTable.CharRange(8364, 8364, 65535, 0)
            }),
            new CharacterCategoryTable.CharsetEntry(20932, CharacterCategoryTable.EntryKind.None, false, false, 0u, 0, new CharacterCategoryTable.CharRange[]
            {
                new CharacterCategoryTable.CharRange(0, 1119, 31658, 8),
                new CharacterCategoryTable.CharRange(8208, 9839, 24971, 4),
                new CharacterCategoryTable.CharRange(12288, 13261, 35965, 8),
                new CharacterCategoryTable.CharRange(19968, 40869, 0, 1),
                new CharacterCategoryTable.CharRange(57344, 59223, 65535, 0),
                new CharacterCategoryTable.CharRange(63728, 64045, 41162, 4),
                new CharacterCategoryTable.CharRange(65281, 65509, 42295, 64)
            }),
            new CharacterCategoryTable.CharsetEntry(20936, CharacterCategoryTable.EntryKind.None, false, false, 0u, 0, new CharacterCategoryTable.CharRange[]
            {
                new CharacterCategoryTable.CharRange(0, 1105, 33884, 8),
                new CharacterCategoryTable.CharRange(8213, 9794, 27563, 64),
                new CharacterCategoryTable.CharRange(12288, 12841, 40173, 64),
                new CharacterCategoryTable.CharRange(19968, 40864, 0, 32),
                new CharacterCategoryTable.CharRange(63704, 63743, 65535, 0),
                new CharacterCategoryTable.CharRange(65281, 65509, 40917, 32)
            }),
            new CharacterCategoryTable.CharsetEntry(20949, CharacterCategoryTable.EntryKind.None, false, true, 536870912u, 51949, new CharacterCategoryTable.CharRange[]
            {
                new CharacterCategoryTable.CharRange(0, 1105, 31744, 1),
                new CharacterCategoryTable.CharRange(8213, 9837, 25809, 128),
                new CharacterCategoryTable.CharRange(12288, 13277, 33956, 1),
                new CharacterCategoryTable.CharRange(19968, 40860, 0, 64),
                new CharacterCategoryTable.CharRange(44032, 55197, 0, 128),
                new CharacterCategoryTable.CharRange(63718, 64011, 41498, 32),
                new CharacterCategoryTable.CharRange(65281, 65510, 42061, 128)
            }),
            new CharacterCategoryTable.CharsetEntry(21025, CharacterCategoryTable.EntryKind.Second, false, true, 32u, 28595, new CharacterCategoryTable.CharRange[]
            {
                new CharacterCategoryTable.CharRange(0, 1119, 31726, 16),
                new CharacterCategoryTable.CharRange(8470, 8470, 65535, 0)
            }),
            new CharacterCategoryTable.CharsetEntry(21866, CharacterCategoryTable.EntryKind.None, false, true, 16u, 0, new CharacterCategoryTable.CharRange[]
            {
                new CharacterCategoryTable.CharRange(0, 1169, 30488, 8),
                new CharacterCategoryTable.CharRange(8729, 9632, 37906, 8)
            }),
            new CharacterCategoryTable.CharsetEntry(28591, CharacterCategoryTable.EntryKind.None, false, true, 2u, 0, new CharacterCategoryTable.CharRange[]
            {
                new CharacterCategoryTable.CharRange(0, 255, 65535, 0)
            }),
            new CharacterCategoryTable.CharsetEntry(28592, CharacterCategoryTable.EntryKind.None, false, true, 4u, 0, new CharacterCategoryTable.CharRange[]
            {
                new CharacterCategoryTable.CharRange(0, 733, 38804, 128)
            }),
            new CharacterCategoryTable.CharsetEntry(28593, CharacterCategoryTable.EntryKind.None, false, true, 128u, 0, new CharacterCategoryTable.CharRange[]
            {
                new CharacterCategoryTable.CharRange(0, 729, 39541, 16),
                new CharacterCategoryTable.CharRange(63477, 63483, 65535, 0)
            }),
            new CharacterCategoryTable.CharsetEntry(28594, CharacterCategoryTable.EntryKind.None, false, true, 256u, 0, new CharacterCategoryTable.CharRange[]
            {
                new CharacterCategoryTable.CharRange(0, 731, 39538, 128)
            }),
            new CharacterCategoryTable.CharsetEntry(28595, CharacterCategoryTable.EntryKind.None, false, true, 32u, 0, new CharacterCategoryTable.CharRange[]
            {
                new CharacterCategoryTable.CharRange(0, 1119, 31726, 16),
                new CharacterCategoryTable.CharRange(8470, 8470, 65535, 0)
            }),
            new CharacterCategoryTable.CharsetEntry(28596, CharacterCategoryTable.EntryKind.None, false, true, 512u, 0, new CharacterCategoryTable.CharRange[]
            {
                new CharacterCategoryTable.CharRange(0, 173, 31651, 128),
                new CharacterCategoryTable.CharRange(1548, 1618, 24285, 1),
                new CharacterCategoryTable.CharRange(63432, 63476, 65535, 0)
            }),
            new CharacterCategoryTable.CharsetEntry(28597, CharacterCategoryTable.EntryKind.None, false, true, 64u, 0, new CharacterCategoryTable.CharRange[]
            {
                new CharacterCategoryTable.CharRange(0, 974, 35691, 2),
                new CharacterCategoryTable.CharRange(8213, 8213, 65535, 0),
                new CharacterCategoryTable.CharRange(63426, 63431, 65535, 0)
            }),
            new CharacterCategoryTable.CharsetEntry(28598, CharacterCategoryTable.EntryKind.None, false, true, 1024u, 38598, new CharacterCategoryTable.CharRange[]
            {
                new CharacterCategoryTable.CharRange(0, 247, 42060, 8),
                new CharacterCategoryTable.CharRange(1488, 1514, 65535, 0),
                new CharacterCategoryTable.CharRange(8215, 8254, 42710, 16),
                new CharacterCategoryTable.CharRange(63388, 63425, 65535, 0)
            }),
            new CharacterCategoryTable.CharsetEntry(28599, CharacterCategoryTable.EntryKind.None, false, true, 4096u, 0, new CharacterCategoryTable.CharRange[]
            {
                new CharacterCategoryTable.CharRange(0, 351, 41146, 32)
            }),
            new CharacterCategoryTable.CharsetEntry(28603, CharacterCategoryTable.EntryKind.None, false, false, 0u, 0, new CharacterCategoryTable.CharRange[]
            {
                new CharacterCategoryTable.CharRange(0, 382, 41129, 1),
                new CharacterCategoryTable.CharRange(8217, 8222, 29165, 1)
            }),
            new CharacterCategoryTable.CharsetEntry(28605, CharacterCategoryTable.EntryKind.None, false, true, 2048u, 0, new CharacterCategoryTable.CharRange[]
            {
                new CharacterCategoryTable.CharRange(0, 382, 40786, 128),
                new CharacterCategoryTable.CharRange(8364, 8364, 65535, 0)
            }),
            new CharacterCategoryTable.CharsetEntry(29001, CharacterCategoryTable.EntryKind.Third, false, false, 0u, 0, new CharacterCategoryTable.CharRange[]
            {
                new CharacterCategoryTable.CharRange(0, 974, 35302, 4),
                new CharacterCategoryTable.CharRange(8252, 9836, 26116, 1),
                new CharacterCategoryTable.CharRange(63743, 63743, 65535, 0)
            }),
            new CharacterCategoryTable.CharsetEntry(38598, CharacterCategoryTable.EntryKind.None, false, true, 1024u, 0, new CharacterCategoryTable.CharRange[]
            {
                new CharacterCategoryTable.CharRange(0, 247, 42060, 8),
                new CharacterCategoryTable.CharRange(1488, 1514, 65535, 0),
                new CharacterCategoryTable.CharRange(8215, 8254, 42710, 16),
                new CharacterCategoryTable.CharRange(63388, 63425, 65535, 0)
            }),
            new CharacterCategoryTable.CharsetEntry(50220, CharacterCategoryTable.EntryKind.First, true, true, 134217728u, 0, new CharacterCategoryTable.CharRange[]
            {
                new CharacterCategoryTable.CharRange(0, 1105, 32845, 64),
                new CharacterCategoryTable.CharRange(8208, 9839, 24484, 1),
                new CharacterCategoryTable.CharRange(12288, 13261, 35962, 16),
                new CharacterCategoryTable.CharRange(19968, 40864, 0, 16),
                new CharacterCategoryTable.CharRange(57344, 59223, 65535, 0),
                new CharacterCategoryTable.CharRange(63728, 64045, 41169, 128),
                new CharacterCategoryTable.CharRange(65281, 65509, 40896, 2)
            }),
            new CharacterCategoryTable.CharsetEntry(50221, CharacterCategoryTable.EntryKind.First, true, false, 0u, 0, new CharacterCategoryTable.CharRange[]
            {
                new CharacterCategoryTable.CharRange(0, 1105, 32778, 8),
                new CharacterCategoryTable.CharRange(8208, 9839, 24484, 1),
                new CharacterCategoryTable.CharRange(12288, 13261, 35962, 16),
                new CharacterCategoryTable.CharRange(19968, 40864, 0, 16),
                new CharacterCategoryTable.CharRange(57344, 59223, 65535, 0),
                new CharacterCategoryTable.CharRange(63728, 64045, 41169, 128),
                new CharacterCategoryTable.CharRange(65281, 65509, 42291, 128)
            }),
            new CharacterCategoryTable.CharsetEntry(50222, CharacterCategoryTable.EntryKind.First, true, false, 0u, 0, new CharacterCategoryTable.CharRange[]
            {
                new CharacterCategoryTable.CharRange(0, 1105, 32778, 8),
                new CharacterCategoryTable.CharRange(8208, 9839, 24484, 1),
                new CharacterCategoryTable.CharRange(12288, 13261, 35962, 16),
                new CharacterCategoryTable.CharRange(19968, 40864, 0, 16),
                new CharacterCategoryTable.CharRange(57344, 59223, 65535, 0),
                new CharacterCategoryTable.CharRange(63728, 64045, 41169, 128),
                new CharacterCategoryTable.CharRange(65281, 65509, 42291, 128)
            }),
            new CharacterCategoryTable.CharsetEntry(50225, CharacterCategoryTable.EntryKind.First, true, true, 1073741824u, 0, new CharacterCategoryTable.CharRange[]
            {
                new CharacterCategoryTable.CharRange(0, 1105, 33951, 64),
                new CharacterCategoryTable.CharRange(8213, 9837, 25809, 128),
                new CharacterCategoryTable.CharRange(12288, 13277, 33956, 1),
                new CharacterCategoryTable.CharRange(19968, 40860, 0, 64),
                new CharacterCategoryTable.CharRange(44032, 55197, 11166, 128),
                new CharacterCategoryTable.CharRange(57344, 57531, 65535, 0),
                new CharacterCategoryTable.CharRange(63744, 64011, 65535, 0),
                new CharacterCategoryTable.CharRange(65281, 65510, 42061, 128)
            }),
            new CharacterCategoryTable.CharsetEntry(50227, CharacterCategoryTable.EntryKind.None, false, true, 67108864u, 936, new CharacterCategoryTable.CharRange[]
            {
                new CharacterCategoryTable.CharRange(0, 1105, 32764, 32),
                new CharacterCategoryTable.CharRange(8208, 9794, 26072, 8),
                new CharacterCategoryTable.CharRange(12288, 13269, 34946, 1),
                new CharacterCategoryTable.CharRange(19968, 40869, 65535, 0),
                new CharacterCategoryTable.CharRange(57344, 59492, 65535, 0),
                new CharacterCategoryTable.CharRange(63733, 64041, 41480, 4),
                new CharacterCategoryTable.CharRange(65072, 65509, 40687, 2)
            }),
            new CharacterCategoryTable.CharsetEntry(51932, CharacterCategoryTable.EntryKind.None, false, true, 268435456u, 0, new CharacterCategoryTable.CharRange[]
            {
                new CharacterCategoryTable.CharRange(0, 1105, 32846, 16),
                new CharacterCategoryTable.CharRange(8208, 9839, 24484, 1),
                new CharacterCategoryTable.CharRange(12288, 13261, 35962, 16),
                new CharacterCategoryTable.CharRange(19968, 40864, 0, 16),
                new CharacterCategoryTable.CharRange(63728, 64045, 41162, 4),
                new CharacterCategoryTable.CharRange(65281, 65509, 42291, 128)
            }),
            new CharacterCategoryTable.CharsetEntry(51936, CharacterCategoryTable.EntryKind.None, false, true, 67108864u, 936, new CharacterCategoryTable.CharRange[]
            {
                new CharacterCategoryTable.CharRange(0, 1105, 32764, 32),
                new CharacterCategoryTable.CharRange(8208, 9794, 26072, 8),
                new CharacterCategoryTable.CharRange(12288, 13269, 34946, 1),
                new CharacterCategoryTable.CharRange(19968, 40869, 65535, 0),
                new CharacterCategoryTable.CharRange(57344, 59492, 65535, 0),
                new CharacterCategoryTable.CharRange(63733, 64041, 41480, 4),
                new CharacterCategoryTable.CharRange(65072, 65509, 40687, 2)
            }),
            new CharacterCategoryTable.CharsetEntry(51949, CharacterCategoryTable.EntryKind.None, false, true, 536870912u, 0, new CharacterCategoryTable.CharRange[]
            {
                new CharacterCategoryTable.CharRange(0, 1105, 31744, 1),
                new CharacterCategoryTable.CharRange(8213, 9837, 25809, 128),
                new CharacterCategoryTable.CharRange(12288, 13277, 33956, 1),
                new CharacterCategoryTable.CharRange(19968, 40860, 0, 64),
                new CharacterCategoryTable.CharRange(44032, 55197, 0, 128),
                new CharacterCategoryTable.CharRange(63718, 64011, 41498, 32),
                new CharacterCategoryTable.CharRange(65281, 65510, 42061, 128)
            }),
            new CharacterCategoryTable.CharsetEntry(52936, CharacterCategoryTable.EntryKind.None, false, true, 2147483648u, 0, new CharacterCategoryTable.CharRange[]
            {
                new CharacterCategoryTable.CharRange(0, 1105, 33870, 32),
                new CharacterCategoryTable.CharRange(8212, 9794, 27434, 128),
                new CharacterCategoryTable.CharRange(12288, 12841, 40133, 2),
                new CharacterCategoryTable.CharRange(19968, 40864, 0, 32),
                new CharacterCategoryTable.CharRange(57344, 57907, 65535, 0),
                new CharacterCategoryTable.CharRange(59238, 59412, 42308, 2),
                new CharacterCategoryTable.CharRange(63733, 63733, 65535, 0),
                new CharacterCategoryTable.CharRange(65073, 65509, 40709, 32)
            }),
            new CharacterCategoryTable.CharsetEntry(57002, CharacterCategoryTable.EntryKind.None, false, false, 0u, 0, new CharacterCategoryTable.CharRange[]
            {
                new CharacterCategoryTable.CharRange(0, 159, 65535, 0),
                new CharacterCategoryTable.CharRange(2305, 3439, 30965, 4)
            }),
            new CharacterCategoryTable.CharsetEntry(57003, CharacterCategoryTable.EntryKind.None, false, false, 0u, 0, new CharacterCategoryTable.CharRange[]
            {
                new CharacterCategoryTable.CharRange(0, 159, 65535, 0),
                new CharacterCategoryTable.CharRange(2305, 3439, 30965, 4)
            }),
            new CharacterCategoryTable.CharsetEntry(57004, CharacterCategoryTable.EntryKind.None, false, false, 0u, 0, new CharacterCategoryTable.CharRange[]
            {
                new CharacterCategoryTable.CharRange(0, 159, 65535, 0),
                new CharacterCategoryTable.CharRange(2305, 3439, 30965, 4)
            }),
            new CharacterCategoryTable.CharsetEntry(57005, CharacterCategoryTable.EntryKind.None, false, false, 0u, 0, new CharacterCategoryTable.CharRange[]
            {
                new CharacterCategoryTable.CharRange(0, 159, 65535, 0),
                new CharacterCategoryTable.CharRange(2305, 3439, 30965, 4)
            }),
            new CharacterCategoryTable.CharsetEntry(57006, CharacterCategoryTable.EntryKind.None, false, false, 0u, 0, new CharacterCategoryTable.CharRange[]
            {
                new CharacterCategoryTable.CharRange(0, 159, 65535, 0),
                new CharacterCategoryTable.CharRange(2305, 3439, 30965, 4)
            }),
            new CharacterCategoryTable.CharsetEntry(57007, CharacterCategoryTable.EntryKind.None, false, false, 0u, 0, new CharacterCategoryTable.CharRange[]
            {
                new CharacterCategoryTable.CharRange(0, 159, 65535, 0),
                new CharacterCategoryTable.CharRange(2305, 3439, 30965, 4)
            }),
            new CharacterCategoryTable.CharsetEntry(57008, CharacterCategoryTable.EntryKind.None, false, false, 0u, 0, new CharacterCategoryTable.CharRange[]
            {
                new CharacterCategoryTable.CharRange(0, 159, 65535, 0),
                new CharacterCategoryTable.CharRange(2305, 3439, 30965, 4)
            }),
            new CharacterCategoryTable.CharsetEntry(57009, CharacterCategoryTable.EntryKind.None, false, false, 0u, 0, new CharacterCategoryTable.CharRange[]
            {
                new CharacterCategoryTable.CharRange(0, 159, 65535, 0),
                new CharacterCategoryTable.CharRange(2305, 3439, 30965, 4)
            }),
            new CharacterCategoryTable.CharsetEntry(57010, CharacterCategoryTable.EntryKind.None, false, false, 0u, 0, new CharacterCategoryTable.CharRange[]
            {
                new CharacterCategoryTable.CharRange(0, 159, 65535, 0),
                new CharacterCategoryTable.CharRange(2305, 3439, 30965, 4)
            }),
            new CharacterCategoryTable.CharsetEntry(57011, CharacterCategoryTable.EntryKind.None, false, false, 0u, 0, new CharacterCategoryTable.CharRange[]
            {
                new CharacterCategoryTable.CharRange(0, 159, 65535, 0),
                new CharacterCategoryTable.CharRange(2305, 3439, 30965, 4)
            })
        };
        // Payload is assigned last, after Entries. So if the resource read fails, Entries has
        // already been set but Payload is still null.
        CharacterCategoryTable.Payload = UnicodeResources.ReadResourceBytes("03");
    }
}
