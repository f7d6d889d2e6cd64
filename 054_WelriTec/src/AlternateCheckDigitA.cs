/// <summary>
/// Adds no behaviour beyond LuhnCheckDigit and passes the code through.
/// </summary>
internal class AlternateCheckDigitA : LuhnCheckDigit
{
    public AlternateCheckDigitA(string _dataBarStackedCode) : base(_dataBarStackedCode)
    {
    }
}
