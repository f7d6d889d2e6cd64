/*
 * Reads a token entry: SetOutput stores the sink and passes the reader, the header byte and this
 * object to EntryDispatcher.ReadTokenRecord. ParseToken reads a one-byte offset, loads a
 * PrefixedByteBlock relative to the header base, and stores it in the sink under the given FC and
 * CB values.
 */
#region Token
internal class EntryReader : HeaderReaderBase, IEntryReader
{
    private EntrySink tokenList;
    internal static bool isInitialized;
    internal EntryReader(System.IO.BinaryReader reader) : base(reader) { }

    internal void SetOutput(EntrySink lst)
    {
        // The sink is set before dispatching because ParseToken writes into it.
        this.tokenList = lst;
        EntryDispatcher.ReadTokenRecord(GetReader(), GetHeaderByte(), this);
    }

    /// <summary>
    /// 解析TokenRecord.
    /// </summary>
    void IEntryReader.ParseToken(System.IO.BinaryReader reader, int AllocatedFC, int AllocatedCB)
    {
        long position;
        int offset;
        PrefixedByteBlock token;

        // The offset counts 2-byte units from the header position, so 5 seeks to header + 10; zero
        // yields an empty token without seeking.
        offset = reader.ReadByte();
        position = reader.BaseStream.Position;
        try
        {
            if (offset == 0x00)
            {
                token = new PrefixedByteBlock();
            }
            else
            {
                reader.BaseStream.Seek(GetBasePosition() + offset * 2, System.IO.SeekOrigin.Begin);
                token = new PrefixedByteBlock(reader, true);
            }
            tokenList.setData(AllocatedFC, AllocatedCB, token);
        }
        finally
        {
            // Returns to just after the offset byte even if reading the token throws, so the
            // caller's next read stays in sequence.
            reader.BaseStream.Seek(position, System.IO.SeekOrigin.Begin);
        }
    }
}
#endregion
