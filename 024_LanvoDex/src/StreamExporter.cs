/// <summary>
/// Serializes an ArrayList of items with Serializer.hlh into a MemoryStream through a
/// PackageWriter. This can be done in steps (Initialize, then WriteItems, then GetStream) or in one
/// call with Export. Both paths set xff and xfa on context.xey() to true, call aifs before
/// serializing and aift before returning, and rewind a non-empty stream to position 0.
/// </summary>
internal class StreamExporter
{
    private Serializer serializer;
    private PackageWriter packageWriter;
    public void Initialize(ExportContext context)
    {
        serializer = new Serializer();
        context.xey().xff(true);
        context.xey().xfa(true);
        packageWriter = new PackageWriter(context, new System.IO.MemoryStream());
        packageWriter.aifs();
    }
    public void WriteItems(System.Collections.ArrayList items)
    {
        // Initialize must have run first. xez is read back through the writer because this class
        // keeps no context.
        serializer.hlh(items, (IPackageSink)packageWriter, packageWriter.aifp().xey().xez);
    }
    public System.IO.Stream GetStream()
    {
        packageWriter.aift();
        if (packageWriter.aifr().Length > 0L)
        {
            packageWriter.aifr().Seek(0L, System.IO.SeekOrigin.Begin);
        }
        return packageWriter.aifr();
    }
    public static System.IO.Stream Export(System.Collections.ArrayList items, ExportContext context)
    {
        Serializer serializerInstance = new Serializer();
        System.IO.MemoryStream memoryStream = new System.IO.MemoryStream();
        PackageWriter packageWriterInstance = new PackageWriter(context, memoryStream);
        context.xey().xff(true);
        context.xey().xfa(true);
        packageWriterInstance.aifs();
        serializerInstance.hlh(items, (IPackageSink)packageWriterInstance, context.xey().xez);
        packageWriterInstance.aift();
        if (memoryStream.Length > 0)
        {
            memoryStream.Seek(0L, System.IO.SeekOrigin.Begin);
        }
        return memoryStream;
    }
}
