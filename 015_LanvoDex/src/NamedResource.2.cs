/// <summary>
/// Immutable holder that ties a resource name to its image info and raw bytes; ResourceWriter
/// builds one per distinct image key and keeps it in its resource cache, handing the same instance
/// back for repeated requests.
/// </summary>
internal class NamedResource
{
    private readonly byte[] data;

    private readonly ImageInfo info;

    private readonly string name;

    internal NamedResource(string name, ImageInfo info, byte[] data)
    {
        this.name = name;
        this.info = info;
        this.data = data;
    }

    internal string Name()
    {
        return name;
    }

    internal ImageInfo Owner()
    {
        return info;
    }

    internal byte[] Data()
    {
        return data;
    }
}
