/*
 * Internal exception for write-process failures; each constructor passes its arguments unchanged
 * to System.Exception.
 */
using System;
using System.Runtime.Serialization;

internal class WriteProcessException : System.Exception
{
    private const string DefaultMessage = "Incorrect writes process";

    internal WriteProcessException(string message) : base(message)
    {
    }

    internal WriteProcessException(string message, Exception innerException) : base(message, innerException)
    {
    }

    /// <summary>
    /// Rebuilds the exception from SerializationInfo data, the constructor form that runtime
    /// deserialization of exceptions calls.
    /// </summary>
    internal WriteProcessException(SerializationInfo info, StreamingContext context) : base(info, context)
    {
    }
}
