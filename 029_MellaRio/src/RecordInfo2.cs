/// <summary>
/// Plain holder pairing a Descriptor with title, author, publisher, category and URL text.
/// </summary>
internal class RecordInfo2
{
    internal Descriptor Descriptor;
    internal string Title;
    internal string Author;
    internal string Publisher;
    internal string Category;
    internal string Url;

    public RecordInfo2()
    {
    }
}
