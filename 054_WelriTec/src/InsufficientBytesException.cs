/*
 * Defines an internal exception signalling that a stream read returned too few bytes, with the
 * usual exception constructors.
 */
using System;
using System.Runtime.Serialization;

internal class InsufficientBytesException : Exception
{
    private const string DefaultMessage = "Was unable to read sufficient bytes from the stream";

    internal InsufficientBytesException()
        : base(DefaultMessage)
    {
    }

    /// <summary>
    /// Chains to the message-and-cause constructor so a wrapped exception still carries the default
    /// message.
    /// </summary>
    internal InsufficientBytesException(Exception innerException)
        : this(DefaultMessage, innerException)
    {
    }

    internal InsufficientBytesException(string message)
        : base(message)
    {
    }

    internal InsufficientBytesException(string message, Exception innerException)
        : base(message, innerException)
    {
    }

    /// <summary>
    /// Used when deserializing; the base Exception restores the message and inner exception from
    /// the serialized data.
    /// </summary>
    internal InsufficientBytesException(SerializationInfo info, StreamingContext context)
        : base(info, context)
    {
    }
}
