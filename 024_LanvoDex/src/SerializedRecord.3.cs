internal class SerializedRecord : ActionBase
{
    /// <summary>
    /// Creates a blank header template for this record.
    /// </summary>
    /// <returns>Blank header template for this record.</returns>
    public static ActionTable CreateDefault()
    {
        var _data = new ActionTable();
        // BeginRecord
        _data.tny(0);

        // Record Type
        _data.tnw((short)0);

        // Opcode
        _data.tnw(0xF010);

        // fbLength
        _data.tnv(0x00000004L);

        return _data;
    }

    protected override void Read(System.IO.BinaryReader A_0)
    {
        if (!ActionTable.tnv(CreateDefault(), A_0))
        {
            throw new System.Exception("Record type mismatch");
        }

        Body.__n5feceb66ffc86f38d952786c(A_0);
        Metadata = ActionIo.hnd(A_0);
    }
    protected override void Write(System.IO.BinaryWriter A_0)
    {
        // Record Header Without Data
        Body = CreateDefault().tnw();
        Body.__n353767b239099863e13ca954(A_0);

        // Data
        ActionIo.hnc(A_0, Metadata);
    }
    public SerializedRecord()
        : base()
    {
        Body = new PackedHeader();
    }
}
