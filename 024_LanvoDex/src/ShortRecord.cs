/// <summary>
/// Serializes a 16-bit value followed by six padding bytes, eight bytes in all.
/// </summary>
internal class ShortRecord : PieceData
{
    private short value;
    internal short Value
    {
        get
        {
            return this.value;
        }
        set
        {
            this.value = value;
        }
    }
    #region PieceData 成员

    protected override void Read( System.IO.BinaryReader reader )
    {
        Value = reader.ReadInt16();
        // The padding is skipped on read and written back as zeros, so its original content is not
        // kept.
        reader.ReadBytes(6);
    }

    protected override void Write( System.IO.BinaryWriter writer )
    {
        writer.Write( Value );
        writer.Write( new byte[6]{0, 0, 0, 0, 0, 0} );
    }

    #endregion
}
