/// <summary>
/// Adds only a constructor that passes the text to CheckDigitCalculator3.
/// </summary>
class Code11Encoder : CheckDigitCalculator3
{
public Code11Encoder(string value) : base(value)
{
}
}
