/*
 * Internal exception type whose constructors pass an optional message and inner cause to
 * System.Exception.
 */
using System;

internal class MailClientException : System.Exception
{
    // Methods
    public MailClientException() { }
    public MailClientException(string message) : base(message) { }
    /// <summary>
    /// Keeps the caught exception as InnerException so its details are preserved.
    /// </summary>
    public MailClientException(string message, System.Exception innerException) : base(message, innerException) { }
}
