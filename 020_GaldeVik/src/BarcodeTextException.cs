/// <summary>
/// Passes the given text straight to the UpcCheckDigit base constructor.
/// </summary>
internal class BarcodeTextException : UpcCheckDigit
{
    public BarcodeTextException(string text) : base(text)
    {
    }
}
