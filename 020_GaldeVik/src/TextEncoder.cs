/// <summary>
/// Passes the text unchanged to the CheckDigitCalculator2 constructor and adds nothing.
/// </summary>
internal class TextEncoder : CheckDigitCalculator2
{
    public TextEncoder(string text) : base(text) { }
}
