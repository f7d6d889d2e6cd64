internal class EofRecord2 : PacketBase
{
	internal EofRecord2()
	{
		Tag((short)10);
		SetSize(0);
	}
}
