/// <summary>
/// Exception type derived from ApplicationException whose four constructors pass their arguments
/// straight to the base, including the serialization constructor used when deserializing it.
/// </summary>
class ViewerException : System.ApplicationException
{
    public ViewerException() :
        base() { }

    public ViewerException(string message) :
        base(message) { }

    public ViewerException(string message, System.Exception innerException) :
        base(message, innerException) { }

    public ViewerException(System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext context) :
        base(info, context) { }
}
