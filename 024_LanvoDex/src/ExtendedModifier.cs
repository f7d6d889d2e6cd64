/// <summary>
/// Holds a numeric Value and a ModifierData payload that is built from that value. Read and Write
/// handle a marker byte of 2, then Value, then the payload, in that same order, so a change to one
/// method must be matched in the other.
/// </summary>
internal class ExtendedModifier : RecordBase
{
    private long value;

    private ModifierData payload;

    internal long Value
    {
        get
        {
            return value;
        }
        set
        {
            this.value = value;
        }
    }

    internal ModifierData Payload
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

    public ExtendedModifier()
    {
        payload = new ModifierData();
    }

    protected override void Read(System.IO.BinaryReader reader)
    {
        // Any marker other than 2 aborts the read before Value is read.
        if ((2 != reader.ReadByte()))
        {
            throw new System.Exception(LanvoDex.Actions.PdfNamedAction.b("", 1));
        }
        Value = BinaryIo.ibv(reader);
        // The payload is created from Value before it reads its own bytes, so this step must
        // follow the Value read.
        Payload = new ModifierData(Value);
        Payload.__n5feceb66ffc86f38d952786c(reader);
    }

    protected override void Write(System.IO.BinaryWriter writer)
    {
        if ((Payload == null))
        {
            // Write refuses a null payload rather than emit a record that Read could not rebuild.
            throw new System.Exception(LanvoDex.Actions.PdfNamedAction.b("", 1));
        }
        writer.Write(((byte)(2)));
        BinaryIo.ibu(writer, Value);
        Payload.__n06de973bb45531d52cdbd483(writer);
    }
}
