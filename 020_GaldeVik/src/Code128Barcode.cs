/// <summary>
/// Adds nothing to UpcCheckDigit; Create builds it for CodeValue.Code1282.
/// </summary>
internal class Code128Barcode : UpcCheckDigit
{
    public Code128Barcode(string value)
        : base(value)
    {
    }
}
