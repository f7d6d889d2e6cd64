/// <summary>
/// An IOException subtype, so existing IOException handlers also catch it; messages pass straight
/// to the base.
/// </summary>
class DecodeException : System.IO.IOException
{
    public DecodeException() : base() { }
    public DecodeException(string message) : base(message) { }
}
