/// <summary>
/// Uses LuhnCheckDigit's calculation unchanged, passing the code to the base constructor.
/// </summary>
internal class LuhnCheckDigitB : LuhnCheckDigit
{
    public LuhnCheckDigitB(string _code) : base(_code)
    {
    }
}
