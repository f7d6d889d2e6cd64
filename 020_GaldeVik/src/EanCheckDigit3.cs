/// <summary>
/// Inherits the weight 3/1 mod-10 check digit calculation without changes.
/// </summary>
internal class EanCheckDigit3 : UpcCheckDigit2
{
	public EanCheckDigit3(string value)
		: base(value)
	{
	}
}
