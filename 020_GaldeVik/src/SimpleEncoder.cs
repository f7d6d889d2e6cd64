/// <summary>
/// A CheckDigitCalculator3 with a pass-through constructor and no added behaviour.
/// </summary>
class SimpleEncoder : CheckDigitCalculator3
{
public SimpleEncoder(string value) : base(value)
{
}
}
