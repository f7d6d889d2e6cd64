internal partial class SheetRecordWriter
{

    /// <summary>
    /// Returns the positions in field.sxCache.antf of the cached items that fall in group
    /// groupIndex, as boxed ints in ascending order; items whose payload is not a DateTime, int or
    /// double are never added, and an empty list means nothing matched.
    /// </summary>
    private System.Collections.ArrayList CollectGroupedItems(int groupIndex, PivotField2 field, CellRecord4 criteria)
    {

        System.Collections.ArrayList arrayList = new System.Collections.ArrayList();
        for (int i = 0; i < field.sxCache.antf.Count; i++)
        {
            object item = field.sxCache.antf[i];
            // A direct cast, so an item that is not a SharedState throws InvalidCastException
            // rather than being skipped.
            SharedState state = (SharedState)item;
            if (state.Payload is System.DateTime)
            {
                System.DateTime dateTime = (System.DateTime)state.Payload;
                // The grouping level picks the DateTime component compared with groupIndex; levels
                // other than 1 to 7 add nothing.
                DataValidationType groupBy = field.sxCache.antm.groupLevel;
                if (groupBy == (DataValidationType)6)
                {
                    // Months map to quarters 1 to 4, e.g. May gives (5 - 1) / 3 + 1 = 2.
                    if ((dateTime.Month - 1) / 3 + 1 == groupIndex)
                    {
                        arrayList.Add(i);
                    }
                }
                else if (groupBy == (DataValidationType)5)
                {
                    if (dateTime.Month == groupIndex)
                    {
                        arrayList.Add(i);
                    }
                }
                else if (groupBy == (DataValidationType)7)
                {
                    // In this branch and the ones below, the first and last group positions never
                    // match any item; the quarter and month branches above do not have this
                    // exclusion.
                    if (groupIndex != 0 && groupIndex != field.sxCache.antm.groupItems.Count - 1)
                    {
                        string text = (string)criteria.GetValue();
                        // The year comes from the first four characters of the criterion text, so
                        // shorter text throws in Substring.
                        int year = EnumTextConverter2.ParseInt(text.Substring(0, 4));
                        if (dateTime.Year == year)
                        {
                            arrayList.Add(i);
                        }
                    }
                }
                else if (groupBy == (DataValidationType)4)
                {
                    if (groupIndex != 0 && groupIndex != field.sxCache.antm.groupItems.Count - 1)
                    {
                        // Adds one after February in non-leap years so that each calendar day
                        // keeps one index: March 1 is 60 + 1 = 61 in 2023 and 61 in 2024, leaving
                        // 60 for February 29 only.
                        if (groupIndex == dateTime.DayOfYear + (dateTime.Month > 2 && !System.DateTime.IsLeapYear(dateTime.Year) ? 1 : 0))
                        {
                            arrayList.Add(i);
                        }
                    }
                }
                else if (groupBy == (DataValidationType)3)
                {
                    if (groupIndex != 0 && groupIndex != field.sxCache.antm.groupItems.Count - 1)
                    {
                        // Positions are shifted by one past the excluded first slot, so index 1
                        // matches hour 0; minutes and seconds below use the same shift.
                        if (dateTime.Hour == groupIndex - 1)
                        {
                            arrayList.Add(i);
                        }
                    }
                }
                else if (groupBy == (DataValidationType)2)
                {
                    if (groupIndex != 0 && groupIndex != field.sxCache.antm.groupItems.Count - 1)
                    {
                        if (dateTime.Minute == groupIndex - 1)
                        {
                            arrayList.Add(i);
                        }
                    }
                }
                else if (groupBy == (DataValidationType)1)
                {
                    if (groupIndex != 0 && groupIndex != field.sxCache.antm.groupItems.Count - 1)
                    {
                        if (dateTime.Second == groupIndex - 1)
                        {
                            arrayList.Add(i);
                        }
                    }
                }
            }
            else if (state.Payload is int || state.Payload is double)
            {
                double value;
                if (state.Payload is int)
                {
                    value = (int)state.Payload;
                }
                else
                {
                    value = (double)state.Payload;
                }
                // Numeric payloads are compared with a criterion parsed from its text.
                if (criteria.GetValue().ToString().IndexOf('<') != -1)
                {
                    // Everything after the first character is parsed as the limit, and the
                    // comparison is strict.
                    double limit = EnumTextConverter2.ParseDouble(criteria.GetValue().ToString().Substring(1));
                    if (value < limit)
                    {
                        arrayList.Add(i);
                    }
                }
                else if (criteria.GetValue().ToString().IndexOf(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("",8)) != -1)
                {
                    // The range splits at the first '-', e.g. "10-20" gives lower 10 and upper 20,
                    // and both ends are inclusive.
                    int separator = criteria.GetValue().ToString().IndexOf('-');
                    double lower = EnumTextConverter2.ParseDouble(criteria.GetValue().ToString().Substring(0, separator));
                    double upper = EnumTextConverter2.ParseDouble(criteria.GetValue().ToString().Substring(separator + 1));
                    if (value >= lower && value <= upper)
                    {
                        arrayList.Add(i);
                    }
                }
                else
                {
                    // Any other criterion also drops its first character and keeps values strictly
                    // above the limit.
                    double limit = EnumTextConverter2.ParseDouble(criteria.GetValue().ToString().Substring(1));
                    if (value > limit)
                    {
                        arrayList.Add(i);
                    }
                }
            }
        }
        return arrayList;
    }
}
