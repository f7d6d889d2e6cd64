/// <summary>
/// Builds a record tagged 10 that carries no payload, with size zero.
/// </summary>
internal class EofRecord2 : PacketBase
{
	internal EofRecord2()
	{
		Tag(10);
		SetSize(0);
	}
}
