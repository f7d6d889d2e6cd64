internal partial class ActionDataSerializer : RecordBase
{
    internal ActionDataSerializer()
    {
        payloadCodec = new ActionStreamCodec();
    }

    public static ActionHeader CreateDefaultHeader()
    {
        ActionHeader header = new ActionHeader();
        header.SetVersion(0);
        header.SetInstance(15);
        header.SetType((short)0);
        header.SetType(61453);
        header.SetLength(4L);
        return header;
    }

    protected override void ReadData(System.IO.BinaryReader reader)
    {
        // Reject the stream before any payload is read if its header does not match the one
        // CreateDefaultHeader builds.
        if (!ActionHeader.ReadAndVerify(CreateDefaultHeader(), reader))
        {
            throw new System.Exception("字典类型不符合编码要求！");
        }

        // The codec section comes before the raw payload bytes, and WriteData writes them in the
        // same order, so the two methods must change together.
        payloadCodec.Read(reader);
        payload = BinaryHelper.ReadBytes(reader);
    }

    protected override void WriteData(System.IO.BinaryWriter writer)
    {
        payloadCodec.Write(writer);
        BinaryHelper.WriteBytes(writer, payload);
    }
}
