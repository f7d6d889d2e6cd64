/*
 * Writes a multi-valued binary property into compound storage after the base serializer runs. One
 * header stream gets an 8-byte length for each element, and each element's bytes go into their own
 * stream named from the property key and the element index.
 */
using System;
using System.Collections;

internal class BinaryPropertySerializer : PropertySerializer
{
    public override void Serialize(CompoundStorage storage, System.IO.Stream stream, PropertyItem2 property, EncodingOptions options)
    {
        base.Serialize(storage, stream, property, options);

        System.IO.MemoryStream headerStream = new System.IO.MemoryStream();
        storage.AddStream(SubstorageNames.BuildSubstgName(property.GetKey()), headerStream);
        ICollection values = property.AsList();

        int offset = 0;

        foreach (object elementObject in values)
        {
            byte[] bytes = (byte[])elementObject;

            headerStream.Write(BitConverter.GetBytes(bytes.LongLength), 0, 8);

            System.IO.MemoryStream elementStream = new System.IO.MemoryStream();

            elementStream.Write(bytes, 0, bytes.Length);

            // The index starts at 0, so the nth length in the header describes the stream with
            // index n.
            storage.AddStream(SubstorageNames.BuildSubstgNameWithIndex(property.GetKey(), offset), elementStream);

            offset++;
        }
    }
}
