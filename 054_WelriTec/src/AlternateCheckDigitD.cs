/// <summary>
/// Uses LuhnCheckDigit's calculation unchanged, passing the code through AlternateCheckDigitC.
/// </summary>
internal class AlternateCheckDigitD : AlternateCheckDigitC
{
    public AlternateCheckDigitD(string _code) : base(_code)
    {
    }
}
