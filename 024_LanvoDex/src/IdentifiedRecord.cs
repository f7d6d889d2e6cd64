internal partial class IdentifiedRecord : RecordBase
{
    public PayloadNode Payload
    {
        get
        {
            return this.payload;
        }
        set
        {
            this.payload = value;
        }
    }
    /// <summary>
    /// The 16-bit identifier is read first and given to the payload through aikj before the payload
    /// reads itself, so the payload can read according to it; Write puts back the identifier, then
    /// the payload.
    /// </summary>
    protected override void Read(System.IO.BinaryReader reader)
    {
        this.identifier = reader.ReadUInt16();
        this.payload.aikj(this.identifier);
        this.payload.__n5feceb66ffc86f38d952786c(reader);
    }
    protected override void Write(System.IO.BinaryWriter writer)
    {
        writer.Write(this.identifier);
        this.payload.__n06de973bb45531d52cdbd483(writer);
    }
    public IdentifiedRecord()
    {
        this.payload = new PayloadNode();
    }
}
