internal partial class PostalBarcodeEncoder
{
    internal class GroupTables
    {
        /// <summary>
        /// One row of the group table. In every row offset equals minValue, and maxValue − minValue
        /// + 1 equals oddCombinations × evenCombinations, so ComputeIndex maps in-range inputs
        /// exactly onto the row's value range.
        /// </summary>
        internal class GroupEntry
        {
            internal bool IsOdd;

            private int groupNumber;

            private int minValue;

            private int maxValue;

            private int offset;

            /// <summary>
            /// FindGroupEntry matches Ordinal and Pattern alongside IsOdd; they add up to 16 in the
            /// IsOdd rows and to 15 in the others.
            /// </summary>
            internal int Ordinal;

            internal int Pattern;

            internal int Shift;

            internal int Radix;

            private int oddCombinations;

            private int evenCombinations;

            public GroupEntry(bool isOdd, int groupNumber, int minValue, int maxValue, int offset, int ordinal, int pattern, int shift, int radix, int oddCombinations, int evenCombinations)
            {
                IsOdd = isOdd;
                this.groupNumber = groupNumber;
                this.minValue = minValue;
                this.maxValue = maxValue;
                this.offset = offset;
                Ordinal = ordinal;
                Pattern = pattern;
                Shift = shift;
                Radix = radix;
                this.oddCombinations = oddCombinations;
                this.evenCombinations = evenCombinations;
            }

            /// <summary>
            /// IsOdd rows weight oddValue by evenCombinations: row (true, 2) with odd 2 and even 3
            /// gives 2 × 10 + 3 + 161 = 184. Other rows weight evenValue by oddCombinations
            /// instead.
            /// </summary>
            public int ComputeIndex(int oddValue, int evenValue)
            {
                if (IsOdd)
                {
                    return oddValue * evenCombinations + evenValue + offset;
                }
                return evenValue * oddCombinations + oddValue + offset;
            }
        }

        private readonly GroupEntryList entries;

        private static GroupTables instance;

        /// <summary>
        /// The five IsOdd rows cover 0–2840 and the other four cover 0–1596, each range starting
        /// one past the end of the row before it.
        /// </summary>
        private GroupTables()
        {
            entries = new GroupEntryList();
            entries.Add(new GroupEntry(true, 1, 0, 160, 0, 12, 4, 8, 1, 161, 1));
            entries.Add(new GroupEntry(true, 2, 161, 960, 161, 10, 6, 6, 3, 80, 10));
            entries.Add(new GroupEntry(true, 3, 961, 2014, 961, 8, 8, 4, 5, 31, 34));
            entries.Add(new GroupEntry(true, 4, 2015, 2714, 2015, 6, 10, 3, 6, 10, 70));
            entries.Add(new GroupEntry(true, 5, 2715, 2840, 2715, 4, 12, 1, 8, 1, 126));
            entries.Add(new GroupEntry(false, 1, 0, 335, 0, 5, 10, 2, 7, 4, 84));
            entries.Add(new GroupEntry(false, 2, 336, 1035, 336, 7, 8, 4, 5, 20, 35));
            entries.Add(new GroupEntry(false, 3, 1036, 1515, 1036, 9, 6, 6, 3, 48, 10));
            entries.Add(new GroupEntry(false, 4, 1516, 1596, 1516, 11, 4, 8, 1, 81, 1));
        }

        internal static GroupTables GetInstance()
        {
            if (instance == null)
            {
                instance = new GroupTables();
            }
            return instance;
        }

        /// <summary>
        /// Returns the first row matching all three keys, or null, which DecodeGroupValue turns
        /// into -1.
        /// </summary>
        internal GroupEntry FindGroupEntry(bool isOdd, int ordinal, int pattern)
        {
            foreach (GroupEntry current in entries)
            {
                if (current.IsOdd == isOdd && current.Ordinal == ordinal && current.Pattern == pattern)
                {
                    return current;
                }
            }
            return null;
        }
    }
}
