/*
 * After the base serializer runs, the property's string is encoded with the options' encoding, and
 * the bytes are added to the compound storage as a stream named from the property's key.
 */
using System.IO;

internal class PlainTextWriter : PropertySerializer
{
    public override void Serialize(CompoundStorage compoundStorage, Stream inputStream, PropertyItem2 message, EncodingOptions data)
    {
        base.Serialize(compoundStorage, inputStream, message, data);

        MemoryStream multiInfoStream = new MemoryStream(data.Encoding().GetBytes(message.AsString()));
        compoundStorage.AddStream(SubstorageNames.BuildSubstgName(message.GetKey()), multiInfoStream);
    }
}
