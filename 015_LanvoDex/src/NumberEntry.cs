/// <summary>
/// Plain data holder pairing a double Amount with a BoundingBox3 Info. Both are public fields with
/// no validation.
/// </summary>
internal class NumberEntry
{
	public double Amount;

	public BoundingBox3 Info;
}
