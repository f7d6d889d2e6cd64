/*
 * Holds per-range lookup state and resolves a table of name counts into one format index and name.
 * Callers fill nameIndex with name-to-count entries, then call Lookup, which picks a name, maps it
 * through the context's index table and the sheet formats, and stores the result in matchIndex and
 * matchName. Every exit path of Lookup sets nameIndex to null, so one call uses up the counts.
 */
using System.Collections;

internal class RangeNameLookup

{

    internal int ordinal;

    internal int count;

    internal double scale;

    internal bool isHidden;

    internal string label;

    internal int position;

    internal Hashtable nameIndex;

    internal int matchIndex;

    internal string matchName;

    internal RangeNameLookup()

    {

        nameIndex = new Hashtable();

        // -1 marks that no position has been set yet.
        position = -1;

    }

    /// <summary>
    /// Copies the resolved and display fields but not ordinal, count or nameIndex, so the copy
    /// keeps its own counts.
    /// </summary>
    internal void CopyFrom(RangeNameLookup root)

    {

        scale = root.scale;

        isHidden = root.isHidden;

        label = root.label;

        position = root.position;

        matchIndex = root.matchIndex;

        matchName = root.matchName;

    }

    internal void Lookup(WorkbookContext2 context, int row)

    {

        int maxCount = 0;

        string name = null;

        if (nameIndex == null || nameIndex.Count == 0)

        {

            matchIndex = -1;

            matchName = null;

            nameIndex = null;

            return;

        }

        bool hasColumns = false;

        IEnumerator enumerator = nameIndex.Keys.GetEnumerator();

        while (enumerator.MoveNext())

        {

            string current = (string) enumerator.Current;

            int num2 = (int) nameIndex[current];

            if (current.ToLower() == ExcelElements.Columns)

            {

                // The columns entry is weighted by the distance to the last row; e.g. row 10 adds
                // 65535 - 10 + 1 = 65526.
                num2 += 65535 - row + 1;

                hasColumns = true;

            }

            // The test is strictly greater and maxCount starts at 0, so entries with a count of
            // zero or less never win. On a tie, the key enumerated first stays, and Hashtable
            // enumeration order is not defined.
            if (maxCount < num2)

            {

                name = current;

                maxCount = num2;

            }

        }

        // Without a columns entry, the context label is used unless some count reaches the same
        // threshold; e.g. at row 10 that means a count of at least 65526.
        if (!hasColumns && maxCount < 65535 - row + 1)

        {

            name = context.Label;

        }

        if (name == null)

        {

            matchIndex = -1;

            matchName = null;

            nameIndex = null;

            return;

        }

        // A chosen row entry also resolves to the context label.
        if (name.ToLower() == ExcelElements.Row)

        {

            name = context.Label;

        }

        if (context.IndexTable[name] == null)

        {

            matchIndex = -1;

            matchName = null;

            nameIndex = null;

            return;

        }

        object index = context.IndexTable[name];

        CellFormat7 format = context.Owner.Sheets().Formats().GetFormat((int) index);

        // Formats that have text go through FindOrInsertAt, whose return value becomes matchIndex;
        // formats without text use the table index directly.
        if (format.Text() != null && format.Text() != "")

        {

            matchIndex = context.Owner.Sheets().Formats().FindOrInsertAt(format, (int) index);

        }

        else

        {

            matchIndex = (int) index;

        }

        matchName = name;

        nameIndex = null;

    }

}
