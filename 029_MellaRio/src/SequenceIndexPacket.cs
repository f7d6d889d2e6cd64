/// <summary>
/// Builds a record of type 4118. WriteIndex stores count and then the numbers 1 to count, one per
/// two-byte slot, so count 3 gives 3,0,1,0,2,0,3,0.
/// </summary>
internal class SequenceIndexPacket : PacketBase
{
    internal SequenceIndexPacket()
    {
        this.SetRecordType((short)4118);
        this.SetLength((short)10);
    }

    internal void WriteIndex(int count)
    {
        this.SetLength((short)(count * 2 + 2));
        this.data = new byte[this.GetLength()];
        this.data[0] = (byte)count;
        int index = 1;
        while (index <= count)
        {
            this.data[index * 2] = (byte)index;
            index++;
        }
        return;
    }
}
