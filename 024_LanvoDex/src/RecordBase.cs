/*
 * Base for binary records: Read and Write only forward to the subclass's ReadContent and
 * WriteContent, so each subclass defines its own byte layout.
 */
using System.IO;

internal abstract class RecordBase : IReaderLoader
{
    protected abstract void ReadContent(BinaryReader reader);

    protected abstract void WriteContent(BinaryWriter writer);

    public void Read(BinaryReader reader)
    {
        ReadContent(reader);
    }

    public void Write(BinaryWriter writer)
    {
        WriteContent(writer);
    }
}
