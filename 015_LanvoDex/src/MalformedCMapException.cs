/// <summary>
/// An IOException subtype for malformed character map data, with optional message.
/// </summary>
internal class MalformedCMapException : System.IO.IOException
{
    public MalformedCMapException() { }
    public MalformedCMapException(string message) : base(message) { }
}
