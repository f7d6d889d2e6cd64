/*
 * A subclass of ParseException2 with the four usual exception constructors, each passing its
 * arguments unchanged to the base; the SerializationInfo one serves deserialization.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using System.Runtime.Serialization;

class ContentParseException : ParseException2
{
    #region Constructors
    public ContentParseException()
        : base()
    {
    }
    public ContentParseException(string message)
        : base(message)
    {
    }
    public ContentParseException(string message, Exception innerException)
        : base(message, innerException)
    {
    }
    public ContentParseException(SerializationInfo info, StreamingContext context)
        : base(info, context)
    {
    }
    #endregion
}
