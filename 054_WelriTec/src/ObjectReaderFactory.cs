/*
 * Factory that passes 6 to its base and reads each object as a TypedObject from a BinaryReader.
 */
using System.IO;

internal class ObjectReaderFactory : ObjectFactoryBase
{
    internal ObjectReaderFactory() : base(6)
    {
    }

    protected override object ReadObject(BinaryReader reader)
    {
        return new TypedObject(reader);
    }
}
