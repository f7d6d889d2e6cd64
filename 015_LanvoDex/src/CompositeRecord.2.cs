/*
 * Reads a composite record from one stream, first the bit-reader block and then the extension
 * block.
 */
using System.IO;

internal partial class CompositeRecord : RecordBase
{
    Extension extension = new Extension();

    public CompositeRecord()
    {
        bitReader = new BitReader();
    }

    protected override void ReadFields(BinaryReader reader)
    {
        bitReader.Read(reader);
        extension.Read(reader);
    }
}
