/// <summary>
/// Serializes a 16-bit flag word followed by an entry table, and writes the word it read back
/// unchanged ahead of the table.
/// </summary>
internal class BlockRecord : PieceData
{
    private EntryTable block = new EntryTable();
    private ushort flags;
    public EntryTable Block
    {
        get
        {
            return block;
        }
        set
        {
            block = value;
        }
    }
    #region PieceData 成员

    protected override void Read( System.IO.BinaryReader reader )
    {
        flags = reader.ReadUInt16();
        // The table receives the flags before it reads its own data.
        block.SetFlags( flags );
        block.ReadFrom( reader );
    }

    protected override void Write( System.IO.BinaryWriter writer )
    {
        writer.Write( flags );
        block.WriteTo( writer );
    }

    #endregion
}
