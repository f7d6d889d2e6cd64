/// <summary>
/// Holds one text string in a record laid out as a two-byte character count, a one-byte encoding
/// flag and the characters, one byte each or UTF-16. SetText keeps the count and flag in step with
/// the text, and GetStoreSize, which InfillInternalData uses for m_iLength, derives the byte size
/// from the text and flag.
/// </summary>
[System.CLSCompliant(false)]
[RecordType(MellaRio.Core.Parser.Biff_Records.TBIFFRecord.String)]
internal class StringRecord3 : MellaRio.Core.Parser.Biff_Records.BiffRecordRaw,
                         MellaRio.Core.Parser.Biff_Records.IRecordStorage
{
    private const int HeaderSize = 3;
    [FieldLayout(0, 2)]
    private ushort textLength; private string text;
    /// <summary>
    /// True when the text is stored as UTF-16, false when it takes one byte per character.
    /// </summary>
    private bool encodingFlag;
    [System.Runtime.CompilerServices.SpecialName]
    public string Text()
    {
        return text;
    }
    [System.Runtime.CompilerServices.SpecialName]
    public void SetText(string value)
    {
        text = value;
        // The ushort cast wraps lengths over 65535, and a null text gets a count of zero.
        textLength = value != null ? (ushort)value.Length : (ushort)0;
        encodingFlag = !(RawDataRecord.IsAsciiString(value));
    }
    public override int MinimumRecordSize => FixedDataSize();
    [System.Runtime.CompilerServices.SpecialName]
    public int FixedDataSize()
    {
        return 4;
    }
    public StringRecord3()
    {
    }
    public StringRecord3(System.IO.Stream stream,
            out int itemSize): base(stream, out itemSize)
    {
    }
    public StringRecord3(int reserve): base(reserve)
    {
    }
    public override void ParseStructure(MellaRio.Core.Parser.Biff_Records.DataProvider provider,
                   int offset,
                   int length,
                   MellaRio.ExcelVersion version)
    {
        textLength = provider.ReadUInt16(offset);
        int
        bytesRead;
        text = provider.ReadString(offset +
                             2,
                            textLength,
                            out bytesRead,
                            false);
        // The bytes read include the one-byte flag, so more than one byte per character means
        // UTF-16; e.g. 5 characters read in 6 bytes gives false and in 11 bytes gives true.
        encodingFlag = (text.Length +
               1) < bytesRead;
    }
    public override void InfillInternalData(MellaRio.Core.Parser.Biff_Records.DataProvider provider,
                       int offset,
                       MellaRio.ExcelVersion version)
    {
        // Set before writing so the recorded length matches what GetStoreSize reports for the
        // current text and flag.
        m_iLength =
        GetStoreSize(version);
        provider.WriteUInt16(offset,
                       textLength);
        int
        position = offset +
            2;
        provider.WriteStringNoLenUpdateOffset(
                                        ref position,
                                        text,
                                        encodingFlag);
    }
    public override int GetStoreSize(MellaRio.ExcelVersion version)
    {
        int size;
        if (text == null)
        {
            size = 0;
        }
        else if (!encodingFlag)
        {
            size = text.Length;
        }
        else
        {
            size = System.Text.Encoding.Unicode.GetByteCount(text);
        }
        // Three header bytes plus the character bytes: "abc" gives 3 + 3 = 6 with the flag false
        // and 3 + 6 = 9 as UTF-16, and a null text gives 3.
        return 3 +
               size;
    }
}
