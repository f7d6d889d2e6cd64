/// <summary>
/// Holds unsigned 16-bit X and Y coordinates, so each ranges from 0 to 65535.
/// </summary>
internal struct Vertex
{
	public ushort X;
	public ushort Y;
}
