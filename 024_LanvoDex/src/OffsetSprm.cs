/*
 * Reads and writes a record made of a marker byte of value 2, an offset and a SprmList payload, in
 * that order.
 */
using System;
using System.IO;
using LanvoDex.Actions;

internal class OffsetSprm : RecordBase
{
    private long offset;
    private SprmList payload;

    public OffsetSprm()
    {
        payload = new SprmList();
    }

    internal long GetOffset() { return offset; }
    internal void SetOffset(long value) { offset = value; }
    internal SprmList GetPayload() { return payload; }
    internal void SetPayload(SprmList value) { payload = value; }

    protected override void Read(BinaryReader reader)
    {
        // Any other leading byte aborts the read with an exception.
        if (reader.ReadByte() != 2)
        {
            throw new Exception(PdfNamedAction.b("\t\b\0\x0000\n\x0002\b\b\b\0\b\0\\\x0000\x0006", 14));
        }
        SetOffset(FieldCodec.fbq(reader));
        // The payload is built with the offset just read, so the offset must be decoded before the
        // list is filled from the same reader.
        SetPayload(new SprmList(GetOffset()));
        GetPayload().__n19581e27de7ced00ff1ce50b(reader);
    }

    protected override void Write(BinaryWriter writer)
    {
        // A null payload is rejected before any byte is written, so no partial record reaches the
        // stream.
        if (GetPayload() == null)
        {
            throw new Exception(PdfNamedAction.b("e\0a0\t\a\0Y_", 13));
        }
        writer.Write((byte)2);
        FieldCodec.fbp(writer, GetOffset());
        GetPayload().__n19581e27de7ced00ff1ce50b(writer);
    }
}
