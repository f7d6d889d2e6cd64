/// <summary>
/// Builds a fixed packet: tag 427 with the two-byte payload 1, 0.
/// </summary>
internal class ProtocolRequest : PacketBase
{
	public ProtocolRequest()
	{
		Tag(427);
		Size(2);
		this.data = new byte[]{1, 0};
	}
}
