/// <summary>
/// Wraps a single DevicePoint location in a value type.
/// </summary>
internal struct ContextHolder
{
	public DevicePoint Location;
}
