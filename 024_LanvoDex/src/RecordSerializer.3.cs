/*
 * Fills a Packet from a Stream2. A byte read back from the packet selects the buffer length, and
 * the stream then fills that buffer one element per call.
 */
#pragma warning disable 0282

internal class RecordSerializer
{
    private Stream2 stream;
    private Context pdfObject;
    public RecordSerializer(Context context, Stream2 source)
    {
        stream = source;
        pdfObject = context;
    }

	public void WriteBody(Packet packet)
	{
		this.stream.xwv(this.pdfObject.amhf().amgi().zyo);
		packet.ahxk(this.stream.xww());
		int i = 0;
		byte b = packet.ahxk();
		// Any other byte leaves i at 0, so the array is empty and nothing more is read.
		if (b == 0)
		{
			i = (int)this.pdfObject.__n6f4b6612125fb3a0daecd279().__n6b86b273ff34fce19d6b804e();
		}
		else if (b == 3)
		{
			int length = this.stream.xwx();
			// With a length of 4 this gives 4 * 3 + 2 = 14 bytes.
			i = length * 3 + 2;
		}
		packet.ahxk(new byte[i]);
		for (int j = 0; j < packet.ahxj().Length; j++)
		{
			packet.ahxj()[j] = this.stream.xww();
		}
	}
}
