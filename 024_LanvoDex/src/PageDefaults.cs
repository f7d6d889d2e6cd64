/// <summary>
/// Holds a page dictionary and title, subtitle and footer strings that start empty, plus a static
/// default width and height of 500 each.
/// </summary>
class PageDefaults
{
    public PdfDictionary3 Dictionary;

    public string Title = "";

    public string Subtitle = "";

    public string Footer = "";

    public static float DefaultWidth;

    public static float DefaultHeight;

    static PageDefaults()
    {
        PageDefaults.DefaultWidth = 500f;
        PageDefaults.DefaultHeight = 500f;
    }
}
