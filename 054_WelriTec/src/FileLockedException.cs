/*
 * Reports that a file could not be accessed because another caller holds it open and locked, using
 * a fixed, detailed or caller-supplied message.
 */
using System;

[Serializable]
class FileLockedException : System.ApplicationException
{
    const string DefaultMessage = "Access denied because another caller has the file open and locked.";

    const string DetailedMessageFormat = "Access denied because another caller has the file open and locked. {0}.";

    public FileLockedException() : base(DefaultMessage)
    {
    }

    /// <summary>
    /// The detail is inserted before a trailing period, so "in use." ends up as "in use..".
    /// </summary>
    public FileLockedException(string detail) : base(string.Format(DetailedMessageFormat, detail))
    {
    }

    /// <summary>
    /// The message is passed through as given, without the standard locked-file wording.
    /// </summary>
    public FileLockedException(string message, Exception innerException) : base(message, innerException)
    {
    }
}
