/// <summary>
/// Exception type derived from EncodingException. Its four constructors, including the
/// serialization one, just forward their arguments to the base.
/// </summary>
internal class FontParseException2 : EncodingException
{
    public FontParseException2() : base()
    {

    }

    public FontParseException2(string message) : base(message)
    {

    }

    public FontParseException2(string message, System.Exception innerException) : base(message, innerException)
    {

    }

    public FontParseException2(System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext context) : base(info, context)
    {

    }
}
