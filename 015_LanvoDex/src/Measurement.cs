/// <summary>
/// Plain holder pairing an integer index with a double ratio.
/// </summary>
internal class Measurement
{
	public int Index;

	public double Ratio;
}
