// Written from its caller (062 PdfException.cs: CorruptedPdfException derives from it, "rather than ParseAbortException",
// and passes its four constructors on): the error for a file that is not a valid PDF; it is one of the library's PDF
// document errors (LanvoDex.Exceptions.PdfException).
using System;
using System.Runtime.Serialization;

internal class InvalidPdfException : LanvoDex.Exceptions.PdfException
{
    public InvalidPdfException()
    {
    }

    public InvalidPdfException(string message)
        : base(message)
    {
    }

    public InvalidPdfException(string message, Exception innerException)
        : base(message, innerException)
    {
    }

    public InvalidPdfException(SerializationInfo info, StreamingContext context)
        : base(info, context)
    {
    }
}
