/// <summary>
/// Holds a page's source node with title, author and footer strings, and a shared default page size
/// of 500 by 500.
/// </summary>
internal class PageSettings2
{
    public SvgNode Source;

    public string Title = "";

    public string Author = "";

    public string Footer = "";

    public static float DefaultWidth;

    public static float DefaultHeight;

    static PageSettings2()
    {
        PageSettings2.DefaultWidth = 500f;
        PageSettings2.DefaultHeight = 500f;
    }
}
