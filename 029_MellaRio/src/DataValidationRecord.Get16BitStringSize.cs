// Written from its callers (DataValidationRecord.SetAddresses.cs AfterDataLoaded / InfillInternalData /
// GetStoreSize): the record's four strings (prompt title, prompt text, error title, error text) are each a 16-bit
// character count, a flag byte (0 single-byte characters, 1 double-byte) and the characters. The m_iCch* field beside
// each string keeps that flag byte as read, so the string is written back in the form it came in. Read and write
// forward to RawDataRecord.ReadString(ref, out bool) and WriteUInt16LengthStringWithFlag(ref, string, bool); ReadString's
// out value is true for single-byte characters (read length equals the count), the isCompressed the writer takes.
internal partial class DataValidationRecord
{
    // Reads the string at offset and moves offset past it; flag is the string's flag byte.
    private string __n5feceb66ffc86f38d952786c(ref int offset, out int flag)
    {
        bool isCompressed;
        string value = ReadString(ref offset, out isCompressed);
        flag = isCompressed ? 0 : 1;
        return value;
    }

    // Writes value with its 16-bit length and flag byte at offset and moves offset past it.
    private void __n6b86b273ff34fce19d6b804e(ref int offset, string value, int flag)
    {
        WriteUInt16LengthStringWithFlag(ref offset, value, flag == 0);
    }

    // The bytes __n6b86b273ff34fce19d6b804e writes for value: length, and for a non-empty string the flag byte and
    // the characters (one byte each when flag is 0, two otherwise).
    private static int Get16BitStringSize(string value, int flag)
    {
        if (value == null || value.Length == 0)
            return 2;
        return 3 + value.Length * (flag == 0 ? 1 : 2);
    }
}
