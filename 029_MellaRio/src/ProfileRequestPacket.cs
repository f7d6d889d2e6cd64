/// <summary>
/// Packet tagged 26 that carries only the given record context.
/// </summary>
internal class ProfileRequestPacket : PacketBase
{
	internal ProfileRequestPacket(RecordContext context)
	{
		Tag(26);
		this.context = context;
	}
}
