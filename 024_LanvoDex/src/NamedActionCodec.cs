/*
 * Codec for an action with an empty payload: reading checks the stream against a fixed header, and
 * writing starts from that same header followed by a short count.
 */
using System;
using System.IO;

internal class NamedActionCodec : CodecBase
{
    public static ProfileRecord CreateHeader()
    {
        ProfileRecord header = new ProfileRecord();
        header.vpx(0);
        header.vpv(61720);
        return header;
    }

    protected override void ReadHeader(BinaryReader br)
    {
        int size = 6;
        // Reading fails with an exception when the stream does not match a freshly built header.
        if (!ProfileRecord.vpu(CreateHeader(), br))
        {
            throw new Exception("FailedToParse" + size.ToString());
        }
    }

    protected override FieldBlock CreateWriter()
    {
        FieldBlock writer = CreateHeader().vpv();
        // The count is cast to short, so values above 32767 wrap around.
        writer.xxs((short)nlu().Count);
        return writer;
    }

    protected override RecordBase CreatePayload()
    {
        return new EmptyActionPayload();
    }
}
