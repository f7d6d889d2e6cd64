/*
 * Writes a binary property: the base serializer writes its entry into the property stream, then
 * the property's bytes go into their own named sub-stream.
 */
using System.IO;

internal class BlobPropertySerializer : PropertySerializer
{
    public override void Serialize(CompoundStorage storage, Stream stream, PropertyItem2 property, EncodingOptions options)
    {
        base.Serialize(storage, stream, property, options);
        MemoryStream valueStream = new MemoryStream(property.AsBytes());
        storage.AddStream(SubstorageNames.BuildSubstgName(property.GetKey()), valueStream);
    }
}
