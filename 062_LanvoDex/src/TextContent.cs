/// <summary>
/// Shape container that also holds a string. Its getter, named Attributes, turns null into an empty
/// string, and Text sets it.
/// </summary>
internal class TextContent : ShapeContainer
{
    private string text;

    [System.Runtime.CompilerServices.SpecialName]
    public string Attributes()
    {
        if (text == null)
        {
            // A null set through Text is also read back as empty, and is stored as empty from then
            // on.
            text = string.Empty;
        }
        return text;
    }

    [System.Runtime.CompilerServices.SpecialName]
    public void Text(string A_0)
    {
        text = A_0;
    }
}
