/// <summary>
/// Wraps a string set through Assign, which first hands it to StringHelper.nno with the label
/// "Name".
/// </summary>
internal class TextHolder
{
    private string text;

    internal TextHolder(string value)
    {
        Assign(value);
    }

    internal void Assign(string value)
    {
        StringHelper.nno(value, "Name");
        text = value;
    }

    public string Value
    {
        get { return text; }
    }
}
