/// <summary>
/// Serializes a record made of a marker byte of 2, a 64-bit offset handled by SprmIo, and a
/// PropertyData body. Read throws on any other marker, and Write emits the same three parts in the
/// same order.
/// </summary>
internal class LongValueRecord : RecordBase {
    private long offset;
    private PropertyData body;

    #region 方法
    #region 属性的set和get访问器
    [System.Runtime.CompilerServices.SpecialName]
    internal long Offset()
    {
        return offset;
    }
    [System.Runtime.CompilerServices.SpecialName]
    internal void Offset(long A_0)
    {
        offset = A_0;
    }

    [System.Runtime.CompilerServices.SpecialName]
    internal PropertyData Body()
    {
        return body;
    }
    [System.Runtime.CompilerServices.SpecialName]
    internal void Body(PropertyData A_0)
    {
        body = A_0;
    }
    #endregion

    public LongValueRecord()
    {
        body = new PropertyData();
    }

    protected override void Read(System.IO.BinaryReader A_0)
    {
        int messageKey = 17;
        if (2 != A_0.ReadByte())
        {
            throw new System.Exception(LanvoDex.Actions.PdfNamedAction.DecryptString("", messageKey));
        }

        Offset(SprmIo.ReadInt64(A_0));
        // Replaces the body made by the constructor with one built from the offset just read, and
        // that new body then reads the rest of the record.
        Body(new PropertyData(Offset()));
        Body().Read(A_0);
    }
    protected override void Write(System.IO.BinaryWriter A_0)
    {
        int messageKey = 2;
        // The Body setter accepts null, and this check stops Write before any byte is written.
        if (Body() == null)
        {
            throw new System.Exception(LanvoDex.Actions.PdfNamedAction.DecryptString("", messageKey));
        }

        A_0.Write((byte)2);
        SprmIo.Write(A_0, Offset());
        Body().Write(A_0);
    }
    #endregion
}
