/// <summary>
/// Holds three image compression settings, a level, a quality and a flag byte, each read and
/// written through its own get and set method with no checks.
/// </summary>
struct CompressionOptions
{
    int _level;
    int _quality;
    byte _flags;

    public int GetLevel()
    {
        return _level;
    }

    public void SetLevel(int value)
    {
        _level = value;
    }

    public int GetQuality()
    {
        return _quality;
    }

    public void SetQuality(int value)
    {
        _quality = value;
    }

    public byte GetFlags()
    {
        return _flags;
    }

    public void SetFlags(byte value)
    {
        _flags = value;
    }
}
