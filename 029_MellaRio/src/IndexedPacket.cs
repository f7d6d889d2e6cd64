/// <summary>
/// Writes a count byte and then one 2-byte slot per index, numbered from 1. A count of 3 gives size
/// 8, with bytes 2, 4 and 6 holding 1, 2 and 3.
/// </summary>
internal class IndexedPacket : PacketBase
{
    internal IndexedPacket()
    {
        Tag(4118);
        Size(10);
    }

    internal void WriteIndices(int A_0)
    {
        Size((short)((A_0 * 2) + 2));
        data = new byte[Size()];
        data[0] = (byte) A_0;
        for (int i = 1; i <= A_0; i++)
        {
            data[i * 2] = (byte) i;
        }
    }
}
