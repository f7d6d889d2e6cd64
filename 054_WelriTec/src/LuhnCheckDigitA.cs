/// <summary>
/// Uses LuhnCheckDigit's calculation unchanged, passing the code to the base constructor.
/// </summary>
internal class LuhnCheckDigitA : LuhnCheckDigit
{
    public LuhnCheckDigitA(string _code) : base(_code)
    {
    }
}
