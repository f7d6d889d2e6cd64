/// <summary>
/// Creates one spr750 from 1024f divided by the given units-per-em.
/// </summary>
class ScaleHolder
{
	private const int UnitsPerEm = 1024;

	private readonly spr750 scaler;

	public ScaleHolder(int unitsPerEm)
	{
		scaler = new spr750(1024f / unitsPerEm);
	}

	public spr750 Scaler()
	{
		return scaler;
	}
}
