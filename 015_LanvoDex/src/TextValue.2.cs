/// <summary>
/// Value object that passes its text straight to ValueBase and adds nothing else.
/// </summary>
internal class TextValue : ValueBase
{

    public TextValue(string text)
        : base(text)
    {
    }
}
