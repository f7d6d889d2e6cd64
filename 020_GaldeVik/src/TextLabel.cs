/// <summary>
/// Passes the text unchanged to the Mod10Checksum base constructor and adds nothing else.
/// </summary>
internal class TextLabel : Mod10Checksum
{
    public TextLabel(string text) : base(text)
    {
    }
}
