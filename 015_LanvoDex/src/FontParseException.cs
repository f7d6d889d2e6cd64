/*
 * Font-parsing exception derived from InvalidFontException, with the four usual exception
 * constructors, each passing its arguments straight to the matching base constructor.
 */
using System;
using System.Runtime.Serialization;

internal class FontParseException : InvalidFontException
{
    public FontParseException()
    {
    }
    public FontParseException(string message)
        : base(message)
    {
    }
    public FontParseException(string message, Exception innerException)
        : base(message, innerException)
    {
    }
    public FontParseException(SerializationInfo info, StreamingContext context)
        : base(info, context)
    {
    }
}
