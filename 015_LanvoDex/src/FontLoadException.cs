/// <summary>
/// Exception type derived from InvalidFontException. Its four constructors, including the
/// serialization one, only forward their arguments to the base and add no state.
/// </summary>
internal class FontLoadException : InvalidFontException
{
    #region c-tor

    public FontLoadException() : base()
    {

    }

    public FontLoadException(string message) : base(message)
    {

    }

    public FontLoadException(string message, System.Exception innerException) : base(message, innerException)
    {

    }

    public FontLoadException(System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext context) : base(info, context)
    {

    }

    #endregion
}
