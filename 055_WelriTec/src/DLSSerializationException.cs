/// <summary>
/// Signals an XML serialization failure as a DLSException, handing the message and any cause to the
/// base unchanged.
/// </summary>
internal class DLSSerializationException : WelriTec.Documents.DLSException
{
    private const string DefaultMessage = "Exception during xml serialization";

    public DLSSerializationException(string message)
        : base(message)
    {
    }

    /// <summary>
    /// Use this overload to keep the underlying error reachable as the inner exception.
    /// </summary>
    public DLSSerializationException(string message, System.Exception innerException)
        : base(message, innerException)
    {
    }
}
