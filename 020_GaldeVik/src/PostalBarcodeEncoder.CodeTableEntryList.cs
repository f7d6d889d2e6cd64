/*
 * Keeps two fixed lookup tables behind one lazily created CodeTables instance: weights keyed by
 * group and position, and five-element width patterns keyed by a digit. ComputeChecksum gets that
 * instance, multiplies each input value by the weight for its group and one-based position, and
 * adds up the products. GetDigitPattern gives each caller a new sprᤸ filled from a pattern's
 * widths. The two List subclasses only add GetItem and SetItem around the list indexer.
 */
using System.Collections.Generic;
using System.Reflection;

internal partial class PostalBarcodeEncoder
{
    /// <summary>
    /// DefaultMember("Item") marks the indexer as the default member for reflection and late-bound
    /// callers.
    /// </summary>
    [DefaultMember("Item")]
    private class CodeTableEntryList : List<CodeTables.CodeTableEntry>
    {
        internal CodeTableEntryList()
        {
        }

        internal CodeTableEntryList(int capacity)
            : base(capacity)
        {
        }

        /// <summary>
        /// Goes through the List indexer, so an index outside 0..Count-1 throws
        /// ArgumentOutOfRangeException.
        /// </summary>
        internal CodeTables.CodeTableEntry GetItem(int index)
        {
            return this[index];
        }

        internal void SetItem(int index, CodeTables.CodeTableEntry value)
        {
            this[index] = ToEntry(value);
        }

        private CodeTables.CodeTableEntry ToEntry(object value)
        {
            return (CodeTables.CodeTableEntry)value;
        }
    }

    [DefaultMember("Item")]
    private class DigitPatternEntryList : List<CodeTables.DigitPatternEntry>
    {
        internal DigitPatternEntryList()
        {
        }

        internal DigitPatternEntryList(int capacity)
            : base(capacity)
        {
        }

        internal CodeTables.DigitPatternEntry GetItem(int index)
        {
            return this[index];
        }

        internal void SetItem(int index, CodeTables.DigitPatternEntry value)
        {
            this[index] = ToEntry(value);
        }

        private CodeTables.DigitPatternEntry ToEntry(object value)
        {
            return (CodeTables.DigitPatternEntry)value;
        }
    }

    internal class CodeTables
    {
        /// <summary>
        /// One weight: Value applies to position Index within Group; the table holds groups 1–4
        /// with indices 1–8 each.
        /// </summary>
        internal class CodeTableEntry
        {
            internal int Group;

            internal int Index;

            internal int Value;

            public CodeTableEntry(int group, int index, int value)
            {
                Group = group;
                Index = index;
                Value = value;
            }
        }

        internal class DigitPatternEntry
        {
            internal int Key;

            /// <summary>
            /// The array is stored as passed; ToDigits copies its elements into a new sprᤸ on every
            /// call, so callers of GetDigitPattern never get this array itself.
            /// </summary>
            internal int[] Widths;

            public DigitPatternEntry(int key, int[] widths)
            {
                Key = key;
                Widths = widths;
            }

            /// <summary>
            /// Elements are added in array order, so the first width in the table is element 0 of
            /// the result.
            /// </summary>
            public sprᤸ ToDigits()
            {
                sprᤸ digits = new sprᤸ();
                int[] array = Widths;
                for (int i = 0; i < array.Length; i++)
                {
                    int width = array[i];
                    digits.Add(width);
                }
                return digits;
            }
        }

        private readonly CodeTableEntryList codeEntries;

        private readonly DigitPatternEntryList patternEntries;

        private static CodeTables instance;

        /// <summary>
        /// Fills 32 weights and 9 patterns keyed 0 to 8, and the five widths of each pattern add up
        /// to 15. Both lookups return the first match, so a later row with a repeated key would
        /// never be found.
        /// </summary>
        private CodeTables()
        {
            codeEntries = new CodeTableEntryList();
            codeEntries.Add(new CodeTableEntry(1, 1, 1));
            codeEntries.Add(new CodeTableEntry(1, 2, 3));
            codeEntries.Add(new CodeTableEntry(1, 3, 9));
            codeEntries.Add(new CodeTableEntry(1, 4, 27));
            codeEntries.Add(new CodeTableEntry(1, 5, 2));
            codeEntries.Add(new CodeTableEntry(1, 6, 6));
            codeEntries.Add(new CodeTableEntry(1, 7, 18));
            codeEntries.Add(new CodeTableEntry(1, 8, 54));
            codeEntries.Add(new CodeTableEntry(2, 1, 4));
            codeEntries.Add(new CodeTableEntry(2, 2, 12));
            codeEntries.Add(new CodeTableEntry(2, 3, 36));
            codeEntries.Add(new CodeTableEntry(2, 4, 29));
            codeEntries.Add(new CodeTableEntry(2, 5, 8));
            codeEntries.Add(new CodeTableEntry(2, 6, 24));
            codeEntries.Add(new CodeTableEntry(2, 7, 72));
            codeEntries.Add(new CodeTableEntry(2, 8, 58));
            codeEntries.Add(new CodeTableEntry(3, 1, 16));
            codeEntries.Add(new CodeTableEntry(3, 2, 48));
            codeEntries.Add(new CodeTableEntry(3, 3, 65));
            codeEntries.Add(new CodeTableEntry(3, 4, 37));
            codeEntries.Add(new CodeTableEntry(3, 5, 32));
            codeEntries.Add(new CodeTableEntry(3, 6, 17));
            codeEntries.Add(new CodeTableEntry(3, 7, 51));
            codeEntries.Add(new CodeTableEntry(3, 8, 74));
            codeEntries.Add(new CodeTableEntry(4, 1, 64));
            codeEntries.Add(new CodeTableEntry(4, 2, 34));
            codeEntries.Add(new CodeTableEntry(4, 3, 23));
            codeEntries.Add(new CodeTableEntry(4, 4, 69));
            codeEntries.Add(new CodeTableEntry(4, 5, 49));
            codeEntries.Add(new CodeTableEntry(4, 6, 68));
            codeEntries.Add(new CodeTableEntry(4, 7, 46));
            codeEntries.Add(new CodeTableEntry(4, 8, 59));
            patternEntries = new DigitPatternEntryList();
            patternEntries.Add(new DigitPatternEntry(0, new int[5] { 3, 8, 2, 1, 1 }));
            patternEntries.Add(new DigitPatternEntry(1, new int[5] { 3, 5, 5, 1, 1 }));
            patternEntries.Add(new DigitPatternEntry(2, new int[5] { 3, 3, 7, 1, 1 }));
            patternEntries.Add(new DigitPatternEntry(3, new int[5] { 3, 1, 9, 1, 1 }));
            patternEntries.Add(new DigitPatternEntry(4, new int[5] { 2, 7, 4, 1, 1 }));
            patternEntries.Add(new DigitPatternEntry(5, new int[5] { 2, 5, 6, 1, 1 }));
            patternEntries.Add(new DigitPatternEntry(6, new int[5] { 2, 3, 8, 1, 1 }));
            patternEntries.Add(new DigitPatternEntry(7, new int[5] { 1, 5, 7, 1, 1 }));
            patternEntries.Add(new DigitPatternEntry(8, new int[5] { 1, 3, 9, 1, 1 }));
        }

        /// <summary>
        /// Built on the first call and returned unchanged on every later one, so the tables are
        /// filled once.
        /// </summary>
        internal static CodeTables GetInstance()
        {
            if (instance == null)
            {
                instance = new CodeTables();
            }
            return instance;
        }

        /// <summary>
        /// Linear scan over the 32 rows. The result -1 means no match; no row holds that value,
        /// since every weight is positive, and ComputeChecksum tests for it.
        /// </summary>
        internal int LookupCodeValue(int group, int index)
        {
            foreach (CodeTableEntry current in codeEntries)
            {
                if (current.Group == group && current.Index == index)
                {
                    return current.Value;
                }
            }
            return -1;
        }

        /// <summary>
        /// Returns null for any key outside 0–8; IsValid only asks for keys in that range.
        /// </summary>
        internal sprᤸ GetDigitPattern(int key)
        {
            foreach (DigitPatternEntry current in patternEntries)
            {
                if (current.Key == key)
                {
                    return current.ToDigits();
                }
            }
            return null;
        }

        internal static int ComputeChecksum(sprᤸ values, int group)
        {
            CodeTables tables = GetInstance();
            int num = 0;
            for (int i = 0; i < values.ᜄ(); i++)
            {
                // Positions are one-based in the table, hence i + 1; each group has indices 1 to 8
                // only, so a ninth value finds no weight and throws sprᤩ.
                int num2 = tables.LookupCodeValue(group, i + 1);
                if (num2 == -1)
                {
                    throw new sprᤩ(string.Format(GaldeVik.WebUI.BarCodeHtmlHelper.DecodeString("", 10), EncodingMode.ᜩ));
                }
                // Example for group 2 with values 2 and 1: 2 × 4 + 1 × 12 = 20.
                num += values[i] * num2;
            }
            return num;
        }
    }
}
