/// <summary>
/// Deserializes one record made of a header, a length-prefixed byte payload and a trailing item,
/// and serializes it back. A leading 65535 marker switches the record to a wide form, with 16-bit
/// counts and two bytes per counted unit instead of one. Deserialize fills the three parallel lists
/// with one entry each. Serialize writes all counts, then all payloads, then all items, so with a
/// single entry the written layout matches the read order. Subclasses supply ReadItem, which
/// decodes the trailing item for the kind read from the header.
/// </summary>
internal abstract class BinaryPayloadSerializer : RecordBase
{
    private System.Collections.ArrayList counts;
    private System.Collections.ArrayList payloads;
    private System.Collections.ArrayList items;
    private int headerValue;
    private int itemKind;
    private bool wide;

    /// <summary>
    /// Called last in Deserialize with the kind read from the header; the returned object needs to
    /// derive from RecordBase because Serialize casts it to that type.
    /// </summary>
    protected abstract object ReadItem(System.IO.BinaryReader reader, int kind);

    protected BinaryPayloadSerializer()
    {
        counts = new System.Collections.ArrayList();
        payloads = new System.Collections.ArrayList();
        items = new System.Collections.ArrayList();
    }

    protected override void Deserialize(System.IO.BinaryReader reader)
    {
        if (BinaryHelper.iqj(reader) == 65535)
        {
            wide = true;
        }
        else
        {
            // When the first value is not the 65535 marker, the stream is moved back two bytes so
            // that the same value is read again below as the header.
            reader.BaseStream.Position -= 2L;
        }

        headerValue = BinaryHelper.iqj(reader);
        // A header of 65535 is an escape: the stream is rewound and the header is read again as a
        // 32-bit integer that includes those two bytes.
        if (headerValue == 65535)
        {
            reader.BaseStream.Position -= 2L;
            headerValue = reader.ReadInt32();
        }

        itemKind = BinaryHelper.iqj(reader);

        // In wide form a count of 5 reads 10 payload bytes; in narrow form the same count reads 5.
        int count = wide ? reader.ReadUInt16() : reader.ReadByte();
        counts.Add(count);

        byte[] payload = reader.ReadBytes(wide ? 2 * count : count);
        payloads.Add(payload);
        items.Add(ReadItem(reader, itemKind));
    }

    protected override void Serialize(System.IO.BinaryWriter writer)
    {
        if (wide)
        {
            BinaryHelper.iqh(writer, 65535);
        }

        // Any header of 65535 or more is written as a 32-bit integer, matching the escape that
        // Deserialize detects.
        if (headerValue >= 65535)
        {
            writer.Write(headerValue);
        }
        else
        {
            BinaryHelper.iqh(writer, headerValue);
        }

        BinaryHelper.iqh(writer, itemKind);

        for (int index = 0; index < counts.Count; index++)
        {
            if (wide)
            {
                BinaryHelper.iqh(writer, (int)counts[index]);
            }
            else
            {
                writer.Write((byte)(int)counts[index]);
            }
        }

        foreach (byte[] buffer in payloads)
        {
            writer.Write(buffer);
        }

        foreach (object item in items)
        {
            RecordBase record = item as RecordBase;
            record.__n06de973bb45531d52cdbd483(writer);
        }
    }
}
