/// <summary>
/// Pairs a uint identifier and a DevicePoint with an integer ordering value.
/// </summary>
internal struct ColorEntry
{
	public uint Id;

	public DevicePoint Info;

	public int Order;
}
