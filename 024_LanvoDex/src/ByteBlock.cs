/// <summary>
/// Reads a fixed number of raw bytes, set at construction, and writes back whatever array Payload
/// holds at that moment.
/// </summary>
internal class ByteBlock : PieceData
{
    private byte[] payload;
    private readonly int length;
    public byte[] Payload
    {
        get
        {
            return payload;
        }
        set
        {
            payload = value;
        }
    }
    internal ByteBlock( int length )
    {
        this.length = length;
    }

    #region PieceData 成员

    protected override void Read( System.IO.BinaryReader reader )
    {
        // Near the end of the stream this can return fewer bytes than requested.
        Payload = reader.ReadBytes( this.length );
    }

    protected override void Write( System.IO.BinaryWriter writer )
    {
        if ( Payload != null )
        {
            writer.Write( Payload );
        }
    }

    #endregion
}
