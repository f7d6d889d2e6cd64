/// <summary>
/// Groups an integer offset and length with a Buffer2 reference.
/// </summary>
internal struct Placement
{
	public int Offset;

	public int Length;

	public Buffer2 Data;
}
