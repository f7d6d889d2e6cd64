/// <summary>
/// Builds a record tagged 4118 that holds count in byte 0 and then the numbers 1 to count at even
/// offsets, so count 3 gives the bytes 3,0,1,0,2,0,3,0.
/// </summary>
internal class SequenceRecord : PacketBase
{
    internal SequenceRecord()
    {
        Tag(4118 );
        Size(10 );
    }
    internal void WriteSequence( int count)
    {
        Size((short) ( count * 2 + 2 ) );
        data = new byte[Size()];
        data[0] = (byte) count;
        for (int i = 1; i <= count; i++)
        {
            data[i * 2] = (byte) i;
        }
    }
}
