/// <summary>
/// Holds four independent strings for header, footer, body and title text. Each property reads and
/// writes its own field with no checks, and all four start as null.
/// </summary>
internal class DocumentTextParts
{
    private string headerText;
    private string footerText;
    private string bodyText;
    private string titleText;

    public DocumentTextParts()
    {
    }

    public string HeaderText
    {
        get { return headerText; }
        set { headerText = value; }
    }

    public string FooterText
    {
        get { return footerText; }
        set { footerText = value; }
    }

    public string BodyText
    {
        get { return bodyText; }
        set { bodyText = value; }
    }

    public string TitleText
    {
        get { return titleText; }
        set { titleText = value; }
    }
}
