/// <summary>
/// Internal exception type derived from ApplicationException; its constructors pass an optional
/// message and inner exception straight to the base class.
/// </summary>
internal class InternalAppException : System.ApplicationException
{
    public InternalAppException()
    {
    }

    public InternalAppException(string message)
        : base(message)
    {
    }

    /// <summary>
    /// Keeps the causing exception as InnerException, so wrapping a lower-level failure retains its
    /// original stack trace.
    /// </summary>
    public InternalAppException(string message, System.Exception innerException)
        : base(message, innerException)
    {
    }
}
