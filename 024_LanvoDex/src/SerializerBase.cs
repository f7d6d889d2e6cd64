/// <summary>
/// Abstract contract: subclasses supply a stream, a width and whether data exists.
/// </summary>
internal abstract class SerializerBase
{
    public abstract System.IO.Stream OpenStream();

    public abstract int GetWidth();

    public abstract bool HasData();

    protected SerializerBase()
    {
    }
}
