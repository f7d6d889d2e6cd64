/*
 * Defines a font format error derived from PassThroughException, so a handler catching
 * PassThroughException also catches it.
 */
using System;
using System.Runtime.Serialization;

internal class FontFormatException : PassThroughException
{
    public FontFormatException()
    {
    }

    public FontFormatException(string message) : base(message)
    {
    }

    /// <summary>
    /// Keeps the causing exception as InnerException for callers.
    /// </summary>
    public FontFormatException(string message, Exception innerException) : base(message, innerException)
    {
    }

    public FontFormatException(SerializationInfo info, StreamingContext context) : base(info, context)
    {
    }
}
