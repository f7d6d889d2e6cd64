partial class StringPacket : BiffRecord
{
    internal StringPacket(string name)
    {
        recordId = 552;
        // The payload is two bytes per character plus four more, written from position 0.
        payload = new byte[4 + name.Length * 2];
        int pos = 0;
        BinarySerializer.WriteString(payload, ref pos, name);
    }



}
