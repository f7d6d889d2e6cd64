/// <summary>
/// Internal exception type with no added state; its three standard constructors pass straight to
/// System.Exception.
/// </summary>
internal class WebDavException : System.Exception
{
    public WebDavException()
    {
    }

    public WebDavException(string message)
        : base(message)
    {
    }

    public WebDavException(string message, System.Exception innerException)
        : base(message, innerException)
    {
    }
}
