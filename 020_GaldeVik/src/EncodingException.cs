/// <summary>
/// EncodingException passes its message to the Mod10Checksum base, and EncodingFormatException
/// passes its message through EncodingException.
/// </summary>
internal class EncodingException : Mod10Checksum
{
    public EncodingException(string message)
        : base(message)
    {
    }
}

internal class EncodingFormatException : EncodingException
{
    public EncodingFormatException(string message)
        : base(message)
    {
    }
}
