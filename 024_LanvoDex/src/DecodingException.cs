/// <summary>
/// Exception raised when decoding fails, derived from ParserException; each of its four
/// constructors passes its message, inner exception or serialization data straight to the base.
/// </summary>
internal class DecodingException : ParserException
{
    public DecodingException()
    {
    }
    public DecodingException(string message)
        : base(message)
    {
    }
    public DecodingException(string message, System.Exception innerException)
        : base(message, innerException)
    {
    }
    public DecodingException(System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext context)
        : base(info, context)
    {
    }
}
