/// <summary>
/// Groups a SortKey endpoint, an int port and a byte payload.
/// </summary>
internal struct ConnectionInfo
{
	public SortKey Endpoint;
	public int Port;
	public byte[] Payload;
}
