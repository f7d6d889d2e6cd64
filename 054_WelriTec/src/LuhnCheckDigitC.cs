/// <summary>
/// Uses LuhnCheckDigit's calculation unchanged, passing the code to the base constructor.
/// </summary>
internal class LuhnCheckDigitC : LuhnCheckDigit
{
    public LuhnCheckDigitC(string _code) : base(_code)
    {
    }
}
