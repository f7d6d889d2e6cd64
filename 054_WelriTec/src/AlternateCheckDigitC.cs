/// <summary>
/// Uses LuhnCheckDigit's calculation unchanged, passing the code through AlternateCheckDigitB.
/// </summary>
internal class AlternateCheckDigitC : AlternateCheckDigitB
{
    public AlternateCheckDigitC(string code) : base(code)
    {
    }
}
