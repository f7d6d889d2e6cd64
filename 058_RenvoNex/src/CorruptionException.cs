/*
 * Declares an exception type with no members of its own; each constructor just forwards its
 * arguments to the matching Exception constructor.
 */
using System;
using System.Runtime.Serialization;

internal class CorruptionException : Exception
{
    public CorruptionException()
    {
    }

    public CorruptionException(string message) : base(message)
    {
    }

    public CorruptionException(string message, Exception innerException) : base(message, innerException)
    {
    }

    /// <summary>
    /// Rebuilds the exception from serialized data so formatter-based deserialization can recreate
    /// it.
    /// </summary>
    public CorruptionException(SerializationInfo info, StreamingContext context) : base(info, context)
    {
    }
}
