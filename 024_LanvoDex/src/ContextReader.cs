/// <summary>
/// Wraps a BinaryReader around a stream and carries an arbitrary context object, which callers can
/// read or replace while reading.
/// </summary>
internal class ContextReader : System.IO.BinaryReader
{
    private object context;
    internal ContextReader(System.IO.Stream stream, object context)
        : base(stream)
    {
        this.context = context;
    }
    internal object Context
    {
        get { return context; }
        set { context = value; }
    }
}
