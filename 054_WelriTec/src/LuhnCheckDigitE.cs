/// <summary>
/// Uses LuhnCheckDigit's calculation unchanged, passing the code to the base constructor.
/// </summary>
internal class LuhnCheckDigitE : LuhnCheckDigit
{
    public LuhnCheckDigitE(string _code) : base(_code)
    {
    }
}
