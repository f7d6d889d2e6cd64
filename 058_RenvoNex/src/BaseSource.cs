/// <summary>
/// Abstract base; each subclass supplies the HtmlToken returned by ActiveReader.
/// </summary>
internal abstract class BaseSource
{
    internal abstract HtmlToken ActiveReader();

    protected BaseSource()
    {
    }
}
