/// <summary>
/// An IOException subtype offering a parameterless constructor and a message constructor.
/// </summary>
internal class PdfParseException : System.IO.IOException
{
    public PdfParseException()
    {
    }

    public PdfParseException(string message) : base(message)
    {
    }
}
