/*
 * Holds a byte field whose length is fixed at construction. Read fills the payload with that many
 * bytes from the stream, and Write13 writes the payload back only when one is set.
 */
using System.IO;
using System.Runtime.CompilerServices;

internal class FixedBytesField : SerializableBase
{
    private int length;
    private byte[] payload;

    internal FixedBytesField(int length)
    {
        this.length = length;
    }

    [SpecialName]
    public byte[] Payload()
    {
        return payload;
    }

    [SpecialName]
    public void Payload(byte[] value)
    {
        payload = value;
    }

    protected override void Read(BinaryReader reader)
    {
        Payload(reader.ReadBytes(length));
    }

    protected override void Write13(BinaryWriter writer)
    {
        // A null payload writes nothing, so the field adds no bytes to the output.
        if (Payload() != null)
        {
            writer.Write(Payload());
        }
    }
}
