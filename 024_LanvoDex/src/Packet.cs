/// <summary>
/// Pairs a header and a body, each created fresh for every instance.
/// </summary>
internal class Packet
{
	internal PacketHeader Header = new PacketHeader();

	internal PacketBody Body = new PacketBody();
}
