/// <summary>
/// Packet with tag 10 that declares a size of 0 and sets no body.
/// </summary>
internal class EmptyRecord : PacketBase
{
	internal EmptyRecord()
	{
		Tag(10);
		Size(0);
	}
}
