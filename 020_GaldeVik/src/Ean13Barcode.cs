/// <summary>
/// Create builds it for CodeValue.Ean13; all of its behavior comes from UpcCheckDigit.
/// </summary>
internal class Ean13Barcode : UpcCheckDigit
{
    public Ean13Barcode(string value)
        : base(value)
    {
    }
}
