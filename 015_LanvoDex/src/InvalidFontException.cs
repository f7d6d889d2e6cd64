/// <summary>
/// Exception for invalid font data; because it derives from FontException2, handlers that catch
/// FontException2 also catch it, and each constructor only forwards its arguments.
/// </summary>
internal class InvalidFontException : FontException2
{
    
    public InvalidFontException()
    {
    }
    
    public InvalidFontException(string message) : 
            base(message)
    {
    }
    
    public InvalidFontException(string message, System.Exception innerException) : 
            base(message, innerException)
    {
    }
    
    public InvalidFontException(System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext context) : 
            base(info, context)
    {
    }
}
