/// <summary>
/// Built for CodeValue.Extended; inherits everything from WeightedMod10CheckDigit unchanged.
/// </summary>
internal class ExtendedBarcode : WeightedMod10CheckDigit
{
    public ExtendedBarcode(string value)
        : base(value)
    {
    }
}
