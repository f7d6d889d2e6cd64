/*
 * Defines an exception type under ApplicationException whose four constructors only forward their
 * arguments to the matching base constructor.
 */
using System;
using System.Runtime.Serialization;

internal class AppException2 : ApplicationException
{
    public AppException2()
    {
    }

    public AppException2(string message) : base(message)
    {
    }

    public AppException2(string message, Exception innerException) : base(message, innerException)
    {
    }

    /// <summary>
    /// Rebuilds the exception from serialized data, such as when it is deserialized.
    /// </summary>
    public AppException2(SerializationInfo info, StreamingContext context) : base(info, context)
    {
    }
}
