/// <summary>
/// Only passes its text to UpcCheckDigit and defines no behavior of its own.
/// </summary>
internal class Code2of5Barcode : UpcCheckDigit
{
    public Code2of5Barcode(string value)
        : base(value)
    {
    }
}
