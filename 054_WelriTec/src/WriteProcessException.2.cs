using System;
using System.Runtime.Serialization;

/// <summary>
/// Exception class for WriteProcessException
/// </summary>
internal class WriteProcessException : Exception
{
    private const string DefaultMessage = "Incorrect writes process";

    /// <summary>
    /// Constructor for exception message string
    /// </summary>
    internal WriteProcessException(string message)
        :
        base(message)
    {
    }

    internal WriteProcessException(string message, Exception innerException)
        :
        base(message, innerException)
    {
    }

    /// <summary>
    /// Constructor for Deserialization
    /// </summary>
    internal WriteProcessException(SerializationInfo info, StreamingContext ctxt)
        :
        base(info, ctxt)
    {
    }
}
