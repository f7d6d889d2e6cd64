/// <summary>
/// Holds a flag byte that starts at 0x0B. It builds one ValueReader from the given source on the
/// first GetContext call and returns that same reader afterwards.
/// </summary>
internal class LazyContext
{
    byte _flags = (byte)0x0B;
    private ValueReader _reader;
    private ContextSource _source;

    internal LazyContext(ContextSource source)
    {
        _source = source;
    }

    internal byte GetFlags()
    {
        return _flags;
    }

    internal void SetFlags(byte value)
    {
        _flags = value;
    }

    internal ValueReader GetContext()
    {
        if (_reader == null)
            _reader = new ValueReader(_source);

        return _reader;
    }
}
