/*
 * Declares an exception type that adds no data to Exception, with four constructors: none, a
 * message, a message with the inner exception that caused it, and serialization data for
 * rebuilding an instance.
 */
using System;
using System.Resources;
using System.Security.Cryptography;
using System.Runtime.CompilerServices;
using System.Web;
using System.Drawing.Printing;
using System.Security.Cryptography.X509Certificates;
using System.Runtime.Serialization;

internal class MailFormatException : Exception
{
    public MailFormatException() { }

    public MailFormatException(string message)
        : base(message)
    {
    }

    public MailFormatException(string message, Exception innerException)
        : base(message, innerException)
    {
    }

    public MailFormatException(SerializationInfo info, StreamingContext context)
        : base(info, context)
    {
    }
}
