/// <summary>
/// An exception that adds no members of its own: each of its four constructors passes its arguments
/// unchanged to the spr3232 base, including the protected constructor used for deserialization.
/// </summary>
internal class ConversionException : spr3232
{
    public ConversionException()
    {
    }
    public ConversionException(string message) : base(message)
    {
    }
    public ConversionException(string message, System.Exception innerException) : base(message, innerException)
    {
    }
    protected ConversionException(System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext context) : base(info, context)
    {
    }
}
