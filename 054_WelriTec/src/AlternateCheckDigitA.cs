/// <summary>
/// Adds no behaviour beyond ModulusCheckDigitBase and passes the code through.
/// </summary>
internal class AlternateCheckDigitA : ModulusCheckDigitBase
{
    public AlternateCheckDigitA(string _dataBarStackedCode) : base(_dataBarStackedCode)
    {
    }
}
