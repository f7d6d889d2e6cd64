/// <summary>
/// Base exception type for font errors; its message, inner-exception and serialization constructors
/// pass their arguments straight to ApplicationException.
/// </summary>
internal class FontException2 : System.ApplicationException
{
    
    public FontException2()
    {
    }
    
    public FontException2(string message) : 
            base(message)
    {
    }
    
    public FontException2(string message, System.Exception innerException) : 
            base(message, innerException)
    {
    }
    
    public FontException2(System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext context) : 
            base(info, context)
    {
    }
}
