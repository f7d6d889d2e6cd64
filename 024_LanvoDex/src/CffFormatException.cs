/*
 * Defines a CFF format error derived from AppException2, so any handler catching AppException2 or
 * ApplicationException also catches it.
 */
using System;
using System.Runtime.Serialization;

internal class CffFormatException : AppException2
{
    public CffFormatException()
    {
    }

    public CffFormatException(string message) : base(message)
    {
    }

    /// <summary>
    /// Keeps the causing exception as InnerException for callers.
    /// </summary>
    public CffFormatException(string message, Exception innerException) : base(message, innerException)
    {
    }

    public CffFormatException(SerializationInfo info, StreamingContext context) : base(info, context)
    {
    }
}
