/// <summary>
/// Keeps a list of long keys (Entries) beside a list of ObjectRecord values (Records) and plugs
/// into ObjectBase through four read and write overrides. Keys go through BinaryHelper esp and eso,
/// while each record takes a fixed slot: padded to 22 bytes on write and skipped to jgf() bytes on
/// read. FindRecord joins the two lists by index.
/// </summary>
internal class ObjectIndex : ObjectBase
{
    public ObjectIndex(long value)
        : base(value)
    {
        jgg(26L);
    }

    public ObjectIndex()
    {
        jgg(26L);
    }

    [System.Runtime.CompilerServices.SpecialName]
    internal System.Collections.ArrayList Entries()
    {
        return jgb;
    }

    [System.Runtime.CompilerServices.SpecialName]
    internal System.Collections.ArrayList Records()
    {
        return jgd;
    }

    protected override object ReadValue(System.IO.BinaryReader reader)
    {
        return BinaryHelper.esp(reader);
    }

    protected override object ReadRecord(System.IO.BinaryReader reader)
    {
        long baseStreamPosition = reader.BaseStream.Position;
        ObjectRecord record = new ObjectRecord();
        record.__n5feceb66ffc86f38d952786c(reader);
        // Seeking to the start plus jgf() makes each record take exactly jgf() bytes, whatever the
        // record itself consumed.
        reader.BaseStream.Position = baseStreamPosition + jgf();
        return record;
    }

    protected override void WriteValue(System.IO.BinaryWriter writer, object value)
    {
        // The value must be a boxed long, or the unboxing cast throws.
        BinaryHelper.eso(writer, (long)value);
    }

    protected override void WriteRecord(System.IO.BinaryWriter writer, object value)
    {
        long baseStreamPosition = writer.BaseStream.Position;
        ObjectRecord record = (ObjectRecord)value;
        record.__n0e6523810856a138a75dec70(writer);
        long written = writer.BaseStream.Position - baseStreamPosition;
        // Short records are padded with zero bytes; for example, 15 written bytes get 7 more.
        // Longer records are left as written.
        if (written < 22L)
        {
            writer.Write(new byte[22L - written]);
        }
    }

    internal ObjectRecord FindRecord(long key)
    {
        int index = -1;
        // A linear search that returns the first match. Each key must be a boxed long or the cast
        // throws, and Records must hold an element at the found index.
        for (int i = 0; i < jgb.Count; i++)
        {
            if ((long)jgb[i] == key)
            {
                index = i;
                break;
            }
        }
        if (index == -1)
        {
            return null;
        }
        return Records()[index] as ObjectRecord;
    }
}
