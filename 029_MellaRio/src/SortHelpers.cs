/// <summary>
/// Static helpers for float arrays and CellDescriptor records: an in-place descending selection
/// sort, a case-insensitive check of a descriptor's text against a string from
/// RecordTableEnumerator.b, and a classifier that turns a descriptor array into a CalcMode3 value.
/// The classifier applies that same text check to each record, then falls back to the sign of the
/// record's Tag. Each method works only on its argument and keeps no shared state.
/// </summary>
internal struct SortHelpers
{
    internal static void SortFloats(float[] A_0)
    {
        int n = A_0.Length;
        for (int o = 0; o < n - 1; o++)
        {
            // al holds the index of the largest value in the unsorted tail, so each pass moves it
            // to position o; {1,3,2} becomes {3,1,2}, then {3,2,1}.
            int al = o;
            for (int p = o + 1; p < n; p++)
            {
                if (A_0[p] > A_0[al])
                {
                    al = p;
                }
            }
            float r = A_0[al];
            A_0[al] = A_0[o];
            A_0[o] = r;
        }
    }

    internal static bool IsKnownToken(CellDescriptor A_0)
    {
        int t = 16;
        return string.Equals(A_0.ToString(), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", t), System.StringComparison.InvariantCultureIgnoreCase);
    }

    internal static CalcMode3 ClassifyRecords(CellDescriptor[] A_0)
    {
        int t = 14;
        CalcMode3 L = (CalcMode3)(-1);
        int n = A_0.Length;
        if (n <= 0)
        {
            return L;
        }
        // Each record maps to 1 when its text matches or its Tag is zero or more, and to 0 when
        // its Tag is negative.
        int[] flags = new int[n];
        for (int ag = 0; ag < n; ag++)
        {
            CellDescriptor record = A_0[ag];
            if (string.Equals(record.ToString(), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", t), System.StringComparison.InvariantCultureIgnoreCase))
            {
                flags[ag] = 1;
            }
            else if (System.Convert.ToInt32(record.Tag) < 0)
            {
                flags[ag] = 0;
            }
            else
            {
                flags[ag] = 1;
            }
        }
        int count = flags.Length;
        if (count <= 0)
        {
            return L;
        }
        // A product of 1 means every flag is 1, giving mode 1, and a sum of 0 means every flag is
        // 0, giving mode 0; mixed flags such as {1,0} keep -1, as does an empty array.
        int product = 1;
        int sum = 0;
        for (int i = 0; i < count; i++)
        {
            product *= flags[i];
        }
        if (product == 1)
        {
            L = (CalcMode3)1;
        }
        for (int i = 0; i < count; i++)
        {
            sum += flags[i];
        }
        if (sum == 0)
        {
            L = 0;
        }
        return L;
    }
}
