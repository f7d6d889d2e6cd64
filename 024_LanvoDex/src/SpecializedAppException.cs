/*
 * Subclass of PassThroughException, so handlers catching PassThroughException or
 * ApplicationException also catch it; it adds no members.
 */
using System;

internal class SpecializedAppException:PassThroughException
{
    public SpecializedAppException()
    {
    }
    public SpecializedAppException(string message)
        : base(message)
    {
    }
    public SpecializedAppException(string message, Exception innerException)
        : base(message, innerException)
    {
    }
    /// <summary>
    /// Serialization constructor, forwarded through PassThroughException to ApplicationException.
    /// </summary>
    public SpecializedAppException(System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext context)
        : base(info, context)
    {
    }
}
