/// <summary>
/// Holds red and green as ushort components and blue as a uint.
/// </summary>
internal struct ColorRecord
{
	public ushort Red;
	public ushort Green;
	public uint Blue;
}
