/// <summary>
/// Holds three strings, title, prefix and suffix, which start as null and are stored and returned
/// unchanged with no checks.
/// </summary>
internal class TitleFormat
{
    private string title;
    private string prefix;
    private string suffix;

    internal TitleFormat()
    {
    }

    internal string Title
    {
        get { return title; }
        set { title = value; }
    }

    internal string Prefix
    {
        get { return prefix; }
        set { prefix = value; }
    }

    internal string Suffix
    {
        get { return suffix; }
        set { suffix = value; }
    }
}
