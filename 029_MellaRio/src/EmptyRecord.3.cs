internal class EmptyRecord : PacketBase
{
	internal EmptyRecord()
	{
		ftx(10);
		ftt(0);
	}
}
