/// <summary>
/// Holds one string that starts null; the parameterless Text overload reads it and the one-argument
/// overload replaces it.
/// </summary>
internal class TextHolder : NamedBase
{
    private string text;

    public string Text()
    {
        while (true)
        {
            return text;
        }
    }

    public void Text(string value)
    {
        while (true)
        {
            text = value;
            break;
        }
    }
}
