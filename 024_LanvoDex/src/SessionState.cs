/// <summary>
/// Holds a uint position, an int depth and a new Options instance, zeroed on construction.
/// </summary>
internal class SessionState
{
    public uint Position;
    public int Depth;
    public Options Options;

    public SessionState()
    {
        Position = 0u;
        Depth = 0;
        Options = new Options();
    }
}
