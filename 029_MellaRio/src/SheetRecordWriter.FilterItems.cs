using System;
using System.Collections;
internal partial class SheetRecordWriter
{
#if MELLARIO_SHEETRECORDWRITER23_FIELDS
    CellRangeScanner context;
    int skippedColumn;
#endif
    internal ArrayList FilterItems(ArrayList A_0, BiffRecord2 A_1, bool A_2, RecordList2 A_3)
    {
        ArrayList result = new ArrayList();
        // A blank record matches nothing, so the result is a new empty list.
        if (A_1.Kind == NumberFormatKind.Blank)
        {
            return result;
        }
        if (A_1.IsLocked())
        {
            // A locked record returns the same list instance that was passed in, not a copy, so
            // changes to the result also change A_0.
            return A_0;
        }
        for (int n = 0; n < A_0.Count; n++)
        {
            ParameterSet2 item = (ParameterSet2) A_0[n];
            bool keep = true;
            // Rows start at the first column only when the record is grouped and A_2 is set;
            // otherwise they start at A_1.Row. The loop end A_1.Column is exclusive.
            int start = (A_3.Kind() == MellaRio.AxisTypes.Grouped && A_2) ? 0 : A_1.Row;
            for (int i = start; i < A_1.Column; i++)
            {
                if (A_2 && i == recordIndex)
                {
                    continue;
                }
                PivotField2 field = A_3.GetField(i);
                // An item index past the field's item count means there is no item to compare, so
                // that column does not filter.
                if (A_1.Payload[i] >= field.GetItems().Count())
                {
                    continue;
                }
                if (field.GetIndex() < 0)
                {
                    continue;
                }
                CellRecord4 cell = field.GetItems().ItemAt(A_1.Payload[i]);
                if (cell.IsCalculated())
                {
                    continue;
                }
                if (field.sxCache.RangeGroup != null && field.kind == MellaRio.AxisTypes.Grouped)
                {
                    int baseField = field.sxCache.RangeGroup.parentIndex;
                    bool found = false;
                    for (int r = 0; r < A_1.Entries.Count; r++)
                    {
                        ParameterSet2 entry = (ParameterSet2) A_1.Entries[r];
                        // A null base value on either side ends the search with no match, so the
                        // item is dropped.
                        if (item.Values[baseField] == null || entry.Values[baseField] == null)
                        {
                            break;
                        }
                        if ((int) item.Values[baseField] == (int) entry.Values[baseField])
                        {
                            found = true;
                            break;
                        }
                    }
                    if (!found)
                    {
                        keep = false;
                    }
                    // A grouped field never breaks out of the loop, so later columns are still
                    // checked. Once keep is false, nothing sets it back to true.
                    continue;
                }
                // A null value also fails the match. One failing column is enough to drop the
                // item.
                if (item.Values[field.index] == null || (int) item.Values[field.index] != cell.ItemIndex())
                {
                    keep = false;
                    break;
                }
            }
            if (keep)
            {
                result.Add(item);
            }
        }
        return result;
    }
    /// <summary>
    /// This keeps the items whose value at column A_1 is exactly A_2. Null values never match.
    /// </summary>
    internal ArrayList CollectMatching(ArrayList A_0, int A_1, int A_2)
    {
        ArrayList list = new ArrayList();
        for (int i = 0; i < A_0.Count; i++)
        {
            ParameterSet2 item = (ParameterSet2) A_0[i];
            // Items too short to hold column A_1 are skipped instead of throwing.
            if (A_1 >= item.Values.Length)
            {
                continue;
            }
            if (item.Values[A_1] == null)
            {
                continue;
            }
            if ((int) item.Values[A_1] != A_2)
            {
                continue;
            }
            list.Add(item);
        }
        return list;
    }
    /// <summary>
    /// This returns indexes into the cache items of field A_3 whose DateTime payload falls in group
    /// item A_0. Payloads that are not DateTime are ignored. If the grouping is none of these
    /// kinds, the list is empty.
    /// </summary>
    ArrayList CollectDayValues(int A_0, PivotField2 A_1, CellRecord4 A_2, int A_3)
    {
        ArrayList list = new ArrayList();
        PivotField2 field = this.context.Cells().GetField(A_3);
        DataValidationType groupBy = A_1.sxCache.RangeGroup.groupLevel;
        int last = A_1.sxCache.RangeGroup.groupItems.Count - 1;
        if (groupBy == DataValidationType.Quarters)
        {
            for (int k = 0; k < field.sxCache.Items.Count; k++)
            {
                SharedState item = (SharedState) field.sxCache.Items[k];
                if (!(item.Payload is DateTime))
                {
                    continue;
                }
                DateTime date = (DateTime) item.Payload;
                // The quarter is (Month - 1) / 3 + 1; May gives 4 / 3 + 1 = 2. Values outside 1 to
                // 4 match nothing.
                if (A_0 >= 1 && A_0 <= 4 && (date.Month - 1) / 3 + 1 == A_0)
                {
                    list.Add(k);
                }
            }
        }
        else if (groupBy == DataValidationType.Months)
        {
            for (int k = 0; k < field.sxCache.Items.Count; k++)
            {
                SharedState item = (SharedState) field.sxCache.Items[k];
                if (!(item.Payload is DateTime))
                {
                    continue;
                }
                DateTime date = (DateTime) item.Payload;
                // Months are matched directly on 1 to 12, and the edge items are not skipped here.
                if (date.Month == A_0)
                {
                    list.Add(k);
                }
            }
        }
        else if (groupBy == DataValidationType.Years)
        {
            for (int k = 0; k < field.sxCache.Items.Count; k++)
            {
                SharedState item = (SharedState) field.sxCache.Items[k];
                if (!(item.Payload is DateTime))
                {
                    continue;
                }
                DateTime date = (DateTime) item.Payload;
                if (A_0 == 0 || A_0 == last)
                {
                    continue;
                }
                // The group item's value must be a string whose first four characters are the
                // year, for example "2021...". A shorter or non-string value throws.
                string text = (string) A_2.GetValue();
                int year = EnumTextConverter2.ParseInt(text.Substring(0, 4));
                if (date.Year == year)
                {
                    list.Add(k);
                }
            }
        }
        else if (groupBy == DataValidationType.Days)
        {
            for (int k = 0; k < field.sxCache.Items.Count; k++)
            {
                SharedState item = (SharedState) field.sxCache.Items[k];
                if (!(item.Payload is DateTime))
                {
                    continue;
                }
                DateTime date = (DateTime) item.Payload;
                // The first and last group items (0 and last) take no dates. Day items count the
                // days of a leap year: 1 January is item 1 and 1 March is item 61 in every year.
                if (A_0 == 0 || A_0 == last)
                {
                    continue;
                }
                if (A_0 == date.DayOfYear + (date.Month > 2 && !DateTime.IsLeapYear(date.Year) ? 1 : 0))
                {
                    list.Add(k);
                }
            }
        }
        else if (groupBy == DataValidationType.Hours)
        {
            for (int k = 0; k < field.sxCache.Items.Count; k++)
            {
                SharedState item = (SharedState) field.sxCache.Items[k];
                if (!(item.Payload is DateTime))
                {
                    continue;
                }
                DateTime date = (DateTime) item.Payload;
                if (A_0 == 0 || A_0 == last)
                {
                    continue;
                }
                // Hours, minutes and seconds are offset by one. A_0 = 15 selects hour 14.
                if (date.Hour == A_0 - 1)
                {
                    list.Add(k);
                }
            }
        }
        else if (groupBy == DataValidationType.Minutes)
        {
            for (int k = 0; k < field.sxCache.Items.Count; k++)
            {
                SharedState item = (SharedState) field.sxCache.Items[k];
                if (!(item.Payload is DateTime))
                {
                    continue;
                }
                DateTime date = (DateTime) item.Payload;
                if (A_0 == 0 || A_0 == last)
                {
                    continue;
                }
                if (date.Minute == A_0 - 1)
                {
                    list.Add(k);
                }
            }
        }
        else if (groupBy == DataValidationType.Seconds)
        {
            for (int k = 0; k < field.sxCache.Items.Count; k++)
            {
                SharedState item = (SharedState) field.sxCache.Items[k];
                if (!(item.Payload is DateTime))
                {
                    continue;
                }
                DateTime date = (DateTime) item.Payload;
                if (A_0 == 0 || A_0 == last)
                {
                    continue;
                }
                if (date.Second == A_0 - 1)
                {
                    list.Add(k);
                }
            }
        }
        return list;
    }
}
