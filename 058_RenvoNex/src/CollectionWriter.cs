/*
 * After the base serializer runs, every element of the property's list is written with the masked
 * property type into one memory stream, which is added to the compound storage under a name built
 * from the property's key.
 */
using System.Collections;
using System.IO;

internal class CollectionWriter : PropertySerializer
{
    public override void Serialize(CompoundStorage compoundStorage, Stream inputStream, PropertyItem2 message, EncodingOptions data)
    {
        base.Serialize(compoundStorage, inputStream, message, data);

        MemoryStream multiInfoStream = new MemoryStream();

        ICollection entities = message.AsList();

        foreach (object obj in entities)
        {
            PropertySerializer.WriteValue(multiInfoStream, obj, PropertyTypeHelper.MaskPropertyType(message.GetCode()));
        }

        compoundStorage.AddStream(SubstorageNames.BuildSubstgName(message.GetKey()), multiInfoStream);
    }
}
