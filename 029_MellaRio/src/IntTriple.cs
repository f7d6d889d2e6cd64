/// <summary>
/// Three integer coordinates that CopyFrom overwrites field by field from another instance.
/// </summary>
internal class IntTriple
{
	internal int coordX;
	internal int coordY;
	internal int coordZ;

	internal void CopyFrom(IntTriple A_0)
	{
		coordX = A_0.coordX;
		coordY = A_0.coordY;
		coordZ = A_0.coordZ;
	}
}
