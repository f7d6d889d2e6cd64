/// <summary>
/// An IOException subtype for HTML export failures, so handlers that catch IOException also catch
/// it.
/// </summary>
internal class HtmlExportException : System.IO.IOException
{
    public HtmlExportException()
    {
    }

    public HtmlExportException(string message) : base(message)
    {
    }
}
