/// <summary>
/// Create builds it for both Upca and UpcaSupplement; it adds nothing beyond UpcCheckDigit.
/// </summary>
internal class UpcaBarcode : UpcCheckDigit
{
    public UpcaBarcode(string value)
        : base(value)
    {
    }
}
