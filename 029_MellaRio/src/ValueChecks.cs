/*
 * Classifies a scanned cell range by its number-format kind and its row and value counts, and
 * collects numeric values for aggregation. AppendCellValue and ReadRowValues turn cells or cached
 * pivot rows into doubles. Booleans become 1 or 0 and dates become serial numbers. Entries are
 * counted separately from the values list, so the count can exceed the number of values returned.
 */
using System;
using System.Collections;

#pragma warning disable 1591
#pragma warning disable 108


internal class ValueChecks
{
    internal static bool IsNumericKind(CellRangeScanner scanner)
    {
        NumberFormatId kind = scanner.GetKind();
        // This is an inclusive check on the enum's order: every kind declared from Number through
        // Scientific counts as numeric.
        return kind >= NumberFormatId.Number && kind <= NumberFormatId.Scientific;
    }

    internal static bool IsSingleCell(CellRangeScanner scanner)
    {
        NumberFormatId kind = scanner.GetKind();
        if (kind < NumberFormatId.Number || kind > NumberFormatId.Scientific)
        {
            return false;
        }

        if (scanner.Rows().Count() > 1)
        {
            return false;
        }

        // More than one row is already ruled out, so a count other than 1 means no rows. In that
        // case the range qualifies only with at most one value.
        if (scanner.Rows().Count() != 1)
        {
            return scanner.Values().Count() <= 1;
        }

        // With exactly one row and several values, the result is true only when that row's first
        // item is the same object as the current anchor, compared by reference.
        if (scanner.Values().Count() <= 1)
        {
            return false;
        }

        return (object)scanner.Rows().GetItem(0) == (object)scanner.CurrentAnchor();
    }

    internal static bool IsFormulaCell(CellRangeScanner scanner)
    {
        if (scanner.Values().Count() != 1)
        {
            return false;
        }

        // With no rows the answer is just whether the kind is Formula.
        if (scanner.Rows().Count() == 0)
        {
            return scanner.GetKind() == NumberFormatId.Formula;
        }

        NumberFormatId kind = scanner.GetKind();
        // Numeric kinds are rejected before the None..Custom test, so they return false even if
        // they fall inside that range.
        if (kind >= NumberFormatId.Number && kind <= NumberFormatId.Scientific)
        {
            return false;
        }

        return kind >= NumberFormatId.None && kind <= NumberFormatId.Custom;
    }

    /// <summary>
    /// Returns false only for an error cell, which leaves the list and count unchanged. Strings
    /// raise the count without adding a value; cells true, "abc", 5 give values [1, 5] and count 3.
    /// </summary>
    internal static bool AppendCellValue(System.Collections.ArrayList values, Cell cell, ref int count)
    {
        ValueKind8 kind = cell.ValueKind();
        switch (kind)
        {
            case ValueKind8.Boolean:
                System.Collections.ArrayList target = values;
                double flag = cell.ToBoolean() ? 1d : 0d;
                target.Add(flag);
                count = count + 1;
                return true;
            case ValueKind8.Number:
            case ValueKind8.DateTime:
                values.Add(cell.ToDouble());
                count = count + 1;
                return true;
            case ValueKind8.Error:
                return false;
            case ValueKind8.String:
                count = count + 1;
                return true;
            default:
                return true;
        }
    }

    internal static System.Collections.ArrayList ReadRowValues(System.Collections.ArrayList rows,
        bool skipModified, PivotField2 field, bool[] useSharedItems, CellKind2 kind,
        PivotCache2 cache, int mode, BiffRecord2 record, out int valueCount,
        out bool hasOtherValues)
    {
        valueCount = 0;
        hasOtherValues = false;
        // The field's parent index selects the column in each row and in useSharedItems. If it is
        // out of range, the empty list is returned with zero and false outputs.
        int index = field.GetParentIndex();
        System.Collections.ArrayList values = new System.Collections.ArrayList();
        if (index < 0 || index >= useSharedItems.Length)
        {
            return values;
        }

        // Shared-items columns store an integer index into the cache field's Items list rather
        // than the value itself.
        if (useSharedItems[index])
        {
            SheetRecord sheetRecord = (SheetRecord)cache.Fields[index];
            System.Collections.ArrayList sharedItems = sheetRecord.Items;
            if (sharedItems == null || sharedItems.Count == 0)
            {
                valueCount = 0;
                return values;
            }

            for (int rowIndex = 0; rowIndex < rows.Count; rowIndex++)
            {
                ParameterSet2 row = (ParameterSet2)rows[rowIndex];
                // Modified rows are skipped only on this shared-items path; the direct path below
                // reads every row.
                if (skipModified && row.IsModified)
                {
                    continue;
                }

                if (row.Values[index] == null)
                {
                    continue;
                }

                int itemIndex = (int)row.Values[index];
                // A row whose index lies past the end of the shared items is skipped rather than
                // failing.
                if (itemIndex >= sharedItems.Count)
                {
                    continue;
                }

                object item = ((SharedState)sharedItems[itemIndex]).Payload;
                if (item == null)
                {
                    continue;
                }

                // The count kinds only tally and never add values: Count tallies every non-null
                // item, while CountNumbers tallies only int and double.
                if (kind == CellKind2.Count)
                {
                    valueCount = valueCount + 1;
                }
                else if (kind == CellKind2.CountNumbers)
                {
                    if (item is int || item is double)
                    {
                        valueCount = valueCount + 1;
                    }
                }
                else if (item is int)
                {
                    // For any other kind, shared items [4, "x", 2.5] referenced by three rows
                    // yield values [4.0, 2.5], valueCount 2 and hasOtherValues true.
                    values.Add((double)(int)item);
                    valueCount = valueCount + 1;
                }
                else if (item is double)
                {
                    values.Add(item);
                    valueCount = valueCount + 1;
                }
                else if (item is System.DateTime)
                {
                    values.Add(FormatDetector.ToSerialDate((System.DateTime)item, false));
                    valueCount = valueCount + 1;
                }
                else
                {
                    // Non-numeric items are not counted; they only set this flag.
                    hasOtherValues = true;
                }
            }

            return values;
        }

        for (int rowIndex = 0; rowIndex < rows.Count; rowIndex++)
        {
            ParameterSet2 row = (ParameterSet2)rows[rowIndex];
            object value = row.Values[index];
            if (value == null)
            {
                continue;
            }

            if (kind == CellKind2.Count)
            {
                valueCount = valueCount + 1;
            }
            else if (kind == CellKind2.CountNumbers)
            {
                if (value is int || value is double)
                {
                    valueCount = valueCount + 1;
                }
            }
            else if (value is int)
            {
                values.Add((double)(int)value);
                valueCount = valueCount + 1;
            }
            else if (value is double)
            {
                values.Add(value);
                valueCount = valueCount + 1;
            }
            else if (value is System.DateTime)
            {
                values.Add(FormatDetector.ToSerialDate((System.DateTime)value, false));
                valueCount = valueCount + 1;
            }
            else
            {
                hasOtherValues = true;
            }
        }

        return values;
    }
}
