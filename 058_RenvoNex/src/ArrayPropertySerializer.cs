// Written from its caller: the serializer PropertySerializerFactory gives PT_CLSID (StatusCode2.Guid) properties. The base
// entry (PropertySerializer.WriteEntry sizes a GUID as 16) goes into the property stream and the 16 GUID bytes into the
// value's own __substg1.0_ stream, as the blob serializer stores its bytes: a .msg keeps a GUID value in a stream since it
// is longer than the 8 bytes of a fixed entry (the twin factory SerializerFactory names this writer GuidSerializer).
using System.IO;

internal class ArrayPropertySerializer : PropertySerializer
{
    public override void Serialize(CompoundStorage storage, Stream stream, PropertyItem2 property, EncodingOptions options)
    {
        base.Serialize(storage, stream, property, options);
        storage.AddStream(SubstorageNames.BuildSubstgName(property.GetKey()), new MemoryStream(property.AsGuid().ToByteArray()));
    }
}
