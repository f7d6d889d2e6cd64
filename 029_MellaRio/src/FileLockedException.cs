using System;

/// <summary>
/// Corresponds to an exception, caused by a file being open and locked
/// by another caller.
/// </summary>
[Serializable()]
internal class FileLockedException : ApplicationException
{
    /// <summary>
    /// Exception's message.
    /// </summary>
    private const string fileAccessDeniedMessage =
        "Access denied because another caller has the file open and locked.";
    private const string fileAccessDeniedErrorMessageFormat =
        "Access denied because another caller has the file open and locked. {0}.";

    /// <summary>
    /// Constructor.
    /// </summary>
    /// <param name="message">Exception's message.</param>
    /// <param name="exception">Exception which caused this exception.</param>
    public FileLockedException(string message, Exception exception)
        : base(message, exception)
    {
    }
}
