/// <summary>
/// Wraps a byte array as a content provider: Data returns that same array, and GetSources yields a
/// single ByteStreamSource2 part built over it.
/// </summary>
internal class ByteArrayContentProvider : ContentProvider
{
    private readonly byte[] data;

    public ByteArrayContentProvider(byte[] data)
    {
        this.data = data;
    }

    [System.Runtime.CompilerServices.SpecialName]
    public byte[] Data()
    {
        return data;
    }

    internal override ContentPart[] GetSources()
    {
        return new ContentPart[1] { new ByteStreamSource2(data) };
    }
}
