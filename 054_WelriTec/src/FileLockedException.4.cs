/*
 * Exception signalling that file access was refused because another caller holds the file open and
 * locked.
 */
using System;

[Serializable]
internal class FileLockedException : ApplicationException
{
    private const string DefaultMessage =
        "Access denied because another caller has the file open and locked.";
    private const string DefaultMessageWithDetails =
        "Access denied because another caller has the file open and locked. {0}.";

    /// <summary>
    /// Passes both arguments unchanged to the base, so InnerException keeps the underlying cause.
    /// </summary>
    public FileLockedException(string message, Exception innerException) :
        base(message, innerException)
    { }
}
