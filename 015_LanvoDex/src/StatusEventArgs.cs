/// <summary>
/// Event data carrying a status message, stored through TextEventArgs.
/// </summary>
internal class StatusEventArgs : TextEventArgs
{
    public StatusEventArgs(string text) : base(text)
    {
    }
}
