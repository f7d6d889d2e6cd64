internal class EncodingProvider : StreamLengthReader
{
    internal EncodingProvider(ReadOnlyFont font) : base(font)
    {
    }

    public override long GetTableSize()
    {
        if (wrapped.__n6f4b6612125fb3a0daecd279() == null)
        {
            return 0L;
        }

        return ((GlyphEncoding2)wrapped.__n6f4b6612125fb3a0daecd279()).__n5feceb66ffc86f38d952786c().Count;
    }
}
