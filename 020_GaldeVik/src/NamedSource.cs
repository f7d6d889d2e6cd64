/// <summary>
/// Passes its string argument unchanged to the EanCheckDigit constructor and adds no members of its
/// own.
/// </summary>
internal class NamedSource : EanCheckDigit
{
    public NamedSource(string value)
        : base(value) { }
}
