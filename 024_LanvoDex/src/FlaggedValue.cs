/*
 * Reads and writes a short Kind that is followed by a StateRecord payload only when Kind is
 * non-zero.
 */
using System.IO;

internal partial class FlaggedValue : RecordBase
{
    public bool Enabled
    {
        get { return wfy; }
        set { wfy = value; }
    }

    internal short Kind
    {
        get { return wfw; }
        set { wfw = value; }
    }

    internal StateRecord Payload
    {
        get { return wfx; }
        set { wfx = value; }
    }

    protected override void Deserialize(BinaryReader reader)
    {
        Kind = reader.ReadInt16();
        // A zero Kind carries no payload and leaves Enabled at its prior value, which is true for
        // a new instance; a non-zero Kind clears Enabled before the payload is read.
        if (Kind == 0)
        {
            return;
        }
        wfy = false;
        Payload.__n5feceb66ffc86f38d952786c(reader);
    }

    protected override void Serialize(BinaryWriter writer)
    {
        writer.Write(Kind);
        if (Kind != 0)
        {
            Payload.__n06de973bb45531d52cdbd483(writer);
        }
    }

    public FlaggedValue()
    {
        wfx = new StateRecord();
        wfy = true;
    }
}
