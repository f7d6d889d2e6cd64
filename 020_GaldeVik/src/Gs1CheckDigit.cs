/// <summary>
/// Gives the weight 3/1 mod-10 check digit calculation another type, unchanged.
/// </summary>
internal class Gs1CheckDigit : CheckDigitCalculator3
{
	public Gs1CheckDigit(string value)
		: base(value)
	{
	}
}
