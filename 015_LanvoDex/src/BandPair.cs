/// <summary>
/// Holds a primary and a secondary array of IMatrixFactory; the constructor takes the secondary
/// array first, and each getter returns its array as stored.
/// </summary>
internal class BandPair
{
	internal IMatrixFactory[] primaryBands;

	internal IMatrixFactory[] secondaryBands;

	internal IMatrixFactory[] GetSecondaryBands()
	{
		return secondaryBands;
	}

	internal IMatrixFactory[] GetPrimaryBands()
	{
		return primaryBands;
	}

	public BandPair(IMatrixFactory[] secondaryBands, IMatrixFactory[] primaryBands)
	{
		this.secondaryBands = secondaryBands;
		this.primaryBands = primaryBands;
	}
}
