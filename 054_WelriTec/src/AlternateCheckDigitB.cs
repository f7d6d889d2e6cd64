/// <summary>
/// Adds no behaviour beyond ModulusCheckDigitBase and passes the code through.
/// </summary>
internal class AlternateCheckDigitB : ModulusCheckDigitBase
{
    public AlternateCheckDigitB(string _dataBarRSSStackedCode) : base(_dataBarRSSStackedCode)
    {
    }
}
