/*
 * Exception types for layout failures: LayoutException carries a message and an optional inner
 * cause, and FatalLayoutException derives from it, so a catch for LayoutException also catches
 * fatal errors.
 */
using System;
using System.Runtime.Serialization;

[Serializable]
class LayoutException : ApplicationException
{
    const string DefaultMessage = "Incorrect layouting process";

    public LayoutException(string message): base(message) {}

    public LayoutException(string message, Exception innerException) : base(message, innerException) { }

    /// <summary>
    /// Rebuilds the exception from stored serialization data, the constructor that runtime
    /// serialization calls for a Serializable exception.
    /// </summary>
    public LayoutException(SerializationInfo info, StreamingContext context) : base(info, context) { }
}

class FatalLayoutException : LayoutException
{
    const string DefaultMessage = "Fatal error";

    public FatalLayoutException(string message)
        : base(message)
    {
    }

    public FatalLayoutException(string message, Exception innerException)
        : base(message, innerException)
    {
    }
}
