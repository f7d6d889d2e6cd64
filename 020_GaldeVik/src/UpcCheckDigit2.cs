/// <summary>
/// Inherits the weight 3/1 mod-10 check digit unchanged; EanCheckDigit3 builds on it.
/// </summary>
internal class UpcCheckDigit2 : CheckDigitCalculator3
{
	public UpcCheckDigit2(string value)
		: base(value)
	{
	}
}
