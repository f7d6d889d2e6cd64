/// <summary>
/// Only forwards its text to CheckDigitCalculator3 and reuses that class's behaviour.
/// </summary>
class DerivedCheckDigitCalculator : CheckDigitCalculator3
{
public DerivedCheckDigitCalculator(string value) : base(value)
{
}
}
