internal class SequenceRecord : PacketBase
{
    internal SequenceRecord()
    {
        ftx((short) 4118 );
        ftt((short) 10 );
    }
    internal void WriteSequence( int count)
    {
        ftt((short) ( count * 2 + 2 ) );
        ftp = new byte[(int) fts()];
        ftp[0] = (byte) count;
        for (int i = 1; i <= count; i++)
        {
            ftp[i * 2] = (byte) i;
        }
    }
}
