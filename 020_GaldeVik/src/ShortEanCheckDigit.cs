/// <summary>
/// Computes exactly the same weighted 3-1 check digit as EanCheckDigit.
/// </summary>
internal class ShortEanCheckDigit : EanCheckDigit
{
    public ShortEanCheckDigit(string digits) : base(digits)
    {
    }
}
