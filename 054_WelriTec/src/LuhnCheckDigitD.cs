/// <summary>
/// Uses LuhnCheckDigit's calculation unchanged, passing the code to the base constructor.
/// </summary>
internal class LuhnCheckDigitD : LuhnCheckDigit
{
    public LuhnCheckDigitD(string _dataBarSOCode) : base(_dataBarSOCode)
    {
    }
}
