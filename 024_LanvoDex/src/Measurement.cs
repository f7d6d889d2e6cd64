/// <summary>
/// Pairs a numeric Amount with a BoundingBox Context; both are public fields.
/// </summary>
internal class Measurement
{
	public double Amount;
	public BoundingBox Context;

	public Measurement()
	{
	}
}
