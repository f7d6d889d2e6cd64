/*
 * Represents a failure to access a file that another caller holds open and locked, carrying the
 * underlying exception as its cause.
 */
using System;

[Serializable]
internal class FileLockedException : ApplicationException
{

    // Methods
    public FileLockedException(string message, Exception innerException) : base(message, innerException)
    {
    }

    // Fields
    private const string LockedMessage = "Access denied because another caller has the file open and locked.";
    /// <summary>
    /// The {0} placeholder takes extra detail, placed before the closing period.
    /// </summary>
    private const string LockedMessageFormat = "Access denied because another caller has the file open and locked. {0}.";
}
