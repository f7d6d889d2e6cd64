/*
 * Exception type derived from CmapException whose four constructors each forward their arguments
 * unchanged to the base, including the serialization constructor.
 */
using System;
using System.Runtime.Serialization;


internal class FontParseException : CmapException
{
    public FontParseException()
    {
    }

    public FontParseException(string message) : base(message)
    {
    }

    public FontParseException(string message, Exception ex) : base(message, ex)
    {
    }

    /// <summary>
    /// Needed for rebuilding the exception from serialized data.
    /// </summary>
    public FontParseException(SerializationInfo info, StreamingContext context)
        : base(info, context)
    {
    }
}
