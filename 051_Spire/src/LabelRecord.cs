/// <summary>
/// DisplayName parses a UnicodeString that starts at the first byte of this record's data.
/// </summary>
internal class LabelRecord : BiffRecord
{
    public LabelRecord(DataSourceSession session, ushort id, ushort length, byte[] data)
        : base(session, id, length, data)
    {
    }

    public string DisplayName
    {
        get
        {
            // A local copy is needed because this can't be passed by ref. Each read parses the
            // string again.
            BiffRecord record = this;
            int offset = 0;
            UnicodeString text = new UnicodeString(true, ref record, ref offset);
            return text.GetStringValue();
        }
    }
}
