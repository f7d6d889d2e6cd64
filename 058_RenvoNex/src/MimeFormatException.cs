/*
 * Declares an exception type shaped like CorruptionException: no added state, and every
 * constructor simply passes through to Exception.
 */
using System;
using System.Runtime.Serialization;

internal class MimeFormatException : Exception
{
    public MimeFormatException()
    {
    }

    public MimeFormatException(string message) : base(message)
    {
    }

    public MimeFormatException(string message, Exception innerException) : base(message, innerException)
    {
    }

    /// <summary>
    /// Deserialization constructor that restores message and inner exception from the
    /// SerializationInfo.
    /// </summary>
    public MimeFormatException(SerializationInfo info, StreamingContext context) : base(info, context)
    {
    }
}
