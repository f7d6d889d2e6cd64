/*
 * Exception type derived from MissingOperandException. Its four constructors only forward their
 * arguments to the matching base constructors, including the serialization one.
 */
using System;
using System.Runtime.Serialization;

internal class FontParsingException : MissingOperandException
{
    public FontParsingException()
    {
    }
    public FontParsingException(string message)
        : base(message)
    { }

    public FontParsingException(string message, Exception innerException)
        : base(message, innerException)
    { }

    public FontParsingException(SerializationInfo info, StreamingContext context)
        : base(info, context)
    { }
}
