/// <summary>
/// Record that sets only its record code and declares no fields or methods of its own.
/// </summary>
internal class ProtectionRecord2 : PacketBase
{
	internal ProtectionRecord2() : base()
	{
		SetCode((short)161);
	}
}
