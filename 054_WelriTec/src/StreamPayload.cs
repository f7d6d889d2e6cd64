/// <summary>
/// Couples a WindowInfo header with a byte array whose default is null.
/// </summary>
struct StreamPayload
{
	public WindowInfo Header;
	public byte[] Data;
}
