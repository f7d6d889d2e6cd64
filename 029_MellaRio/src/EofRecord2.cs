internal class EofRecord2 : PacketBase
{
	internal EofRecord2()
	{
		SetRecordType((short)10);
		SetSize(0);
	}
}
