/// <summary>
/// Uses LuhnCheckDigit's calculation unchanged, passing the code to the base constructor.
/// </summary>
internal class LuhnCheckDigitF : LuhnCheckDigit
{
    public LuhnCheckDigitF(string code) : base(code)
    {
    }
}
