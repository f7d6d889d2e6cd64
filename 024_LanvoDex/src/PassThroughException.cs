/*
 * Exception type derived from ApplicationException whose four constructors each only forward their
 * arguments to the matching base constructor.
 */
using System;

internal class PassThroughException:System.ApplicationException
{
    public PassThroughException() { }
    public PassThroughException(string message) : base(message) { }
    public PassThroughException(string message, Exception innerException) : base(message, innerException) { }
    /// <summary>
    /// Builds the exception from serialized data, passed unchanged to the base.
    /// </summary>
    public PassThroughException(System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext context) : base(info, context) { }
}
