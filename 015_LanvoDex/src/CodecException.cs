/// <summary>
/// Codec error type that only forwards each of the usual four exception constructor shapes to
/// CodecException2.
/// </summary>
internal class CodecException : CodecException2
{
    public CodecException()
    {
    }

    public CodecException(string message) : base(message)
    {
    }

    public CodecException(string message, System.Exception innerException) : base(message, innerException)
    {
    }

    /// <summary>
    /// Serialization constructor, so instances can be rebuilt from SerializationInfo through the
    /// base type.
    /// </summary>
    public CodecException(System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext context) : base(info, context)
    {
    }
}
