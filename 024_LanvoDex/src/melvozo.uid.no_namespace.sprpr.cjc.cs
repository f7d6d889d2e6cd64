using System;
using System.Runtime.Serialization;

internal class PsParseException : PdfException
{
    public PsParseException()
    {
    }
    public PsParseException(string message)
        : base(message)
    {
    }
    public PsParseException(string message, Exception innerException)
        : base(message, innerException)
    {
    }
    public PsParseException(SerializationInfo info, StreamingContext context)
        : base(info, context)
    {
    }
}
