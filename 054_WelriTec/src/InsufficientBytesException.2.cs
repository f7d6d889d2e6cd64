using System;
using System.Runtime.Serialization;

/// <summary>
/// Exception class for InsufficientBytesException
/// </summary>
internal class InsufficientBytesException : Exception
{
    private const string DefaultMessage = "Was unable to read sufficient bytes from the stream";

    /// <summary>
    /// Constructor for exception message string
    /// </summary>
    internal InsufficientBytesException(string message)
        :
        base(message)
    {
    }

    internal InsufficientBytesException(string message, Exception innerException)
        :
        base(message, innerException)
    {
    }

    /// <summary>
    /// Constructor for Deserialization
    /// </summary>
    internal InsufficientBytesException(SerializationInfo info, StreamingContext ctxt)
        :
        base(info, ctxt)
    {
    }
}
