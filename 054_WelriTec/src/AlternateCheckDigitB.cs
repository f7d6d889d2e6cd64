/// <summary>
/// Adds no behaviour beyond LuhnCheckDigit and passes the code through.
/// </summary>
internal class AlternateCheckDigitB : LuhnCheckDigit
{
    public AlternateCheckDigitB(string _dataBarRSSStackedCode) : base(_dataBarRSSStackedCode)
    {
    }
}
