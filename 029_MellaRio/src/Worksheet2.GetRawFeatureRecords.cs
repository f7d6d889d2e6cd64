// Rest of Worksheet2 (src/Worksheet2.cs), from its callers: the sheet's .xls feature records the reader keeps whole (0x875, unread feature headers).
using System.Collections;

internal partial class Worksheet2
{
    private ArrayList rawFeatureRecords;

    internal ArrayList GetRawFeatureRecords()
    {
        return rawFeatureRecords;
    }

    internal void SetRawFeatureRecords(ArrayList value)
    {
        rawFeatureRecords = value;
    }
}
