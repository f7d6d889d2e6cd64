/// <summary>
/// Converts between DateTime values and fractional serial day numbers, with a use1904 flag
/// selecting which epoch and offset apply, and also checks whether a '#'-prefixed key appears in a
/// fixed table. ToDateTime adjusts the serial and then relies on DateTime.FromOADate. ToSerial
/// subtracts one of several ExcelConstants epochs and returns -1 when the result would be negative.
/// IsKnownKey builds its lookup table once, on first use, and keeps it in a shared static field.
/// </summary>
internal class SerialDateConverter {
    public static System.DateTime ToDateTime(double value, bool use1904) {
        // Values above this threshold return DateTime.MaxValue and never reach FromOADate.
        if (value > 2.95846599e+06) {
            return System.DateTime.MaxValue;
        }

        if (use1904) {
            value += 1462d;
        }

        // Serials below 60 move up one day. For example, 1 becomes 2, which FromOADate maps to 1
        // January 1900 because its day 0 is 30 December 1899.
        if (value < 60d) {
            value++;
        }

        return System.DateTime.FromOADate(value);
    }

    public static double ToSerial(System.DateTime date, bool use1904) {
        // With the flag set, the serial is the fractional day count since
        // ExcelConstants.Epoch1904, and dates before that epoch return -1.
        if (use1904) {
            double days = (date - ExcelConstants.Epoch1904).TotalDays;
            if (days < 0d) {
                return -1d;
            }
            return days;
        }

        if ((System.DateTime.MaxValue - date).TotalDays < 0d) {
            return -1d;
        }

        // Dates after Epoch1900Leap count from Epoch1899 and all others from Epoch1899Dec31. In
        // either case a negative span returns -1.
        System.TimeSpan span = date - ExcelConstants.Epoch1900Leap;
        if (span.TotalDays > 0d) {
            span = date - ExcelConstants.Epoch1899;
        } else {
            span = date - ExcelConstants.Epoch1899Dec31;
        }

        if (span.TotalDays < 0d) {
            return -1d;
        }

        double serial = span.TotalDays;
        // Only 1 March 1900 gets one extra day added to its computed serial.
        if (date.Year == 1900 && date.Month == 3 && date.Day == 1) {
            serial++;
        }
        return serial;
    }

    internal static bool IsKnownKey(string key) {
        // A null key, an empty key, or a key without a leading '#' is rejected before the table is
        // read.
        if (key == null || key.Length == 0 || key[0] != '#') {
            return false;
        }

        System.Collections.Generic.Dictionary<string, int> dictionary = LookupTables.LookupTable121;
        // The first call builds the table and stores it in LookupTables.LookupTable121, and later
        // calls reuse the stored table.
        if (dictionary == null) {
            dictionary = new System.Collections.Generic.Dictionary<string, int>(
                7);
            dictionary.Add(
                MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b(
                    "",
                    7),
                0);
            dictionary.Add(
                MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b(
                    "",
                    7),
                1);
            dictionary.Add(
                MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b(
                    "",
                    7),
                2);
            dictionary.Add(
                MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b(
                    "",
                    7),
                3);
            dictionary.Add(
                MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b(
                    "",
                    7),
                4);
            dictionary.Add(
                MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b(
                    "",
                    7),
                5);
            dictionary.Add(
                MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b(
                    "",
                    7),
                6);
            LookupTables.LookupTable121 = dictionary;
        }

        int num;
        // A key missing from the table returns false. Every entry added above holds a value from 0
        // to 6, so the switch returns true for each of them.
        if (!LookupTables.LookupTable121.TryGetValue(key, out num)) {
            return false;
        }

        switch (num) {
            case 0:
            case 1:
            case 2:
            case 3:
            case 4:
            case 5:
            case 6:
                return true;
            default:
                return false;
        }
    }
}
