/// <summary>
/// A TextEventArgs subtype that adds nothing; its constructor passes the text to the base.
/// </summary>
internal class ExtendedTextEventArgs : TextEventArgs
{
    // Methods
    public ExtendedTextEventArgs(string text) : base(text)
    {
    }
}
