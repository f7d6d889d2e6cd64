/// <summary>
/// Event arguments carrying a string, passed unchanged to TextEventArgs.
/// </summary>
internal class StringEventArgs : TextEventArgs
{
    public StringEventArgs(string text) : base(text)
    {
    }
}
