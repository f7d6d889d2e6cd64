/*
 * Runs the base property serialization, then stores the property's string as UTF-16 little-endian
 * bytes in a separate stream named from the property's key.
 */
using System.IO;
using System.Text;

internal class UnicodeTextWriter : PropertySerializer
{
    public override void Serialize(CompoundStorage storage, Stream stream, PropertyItem2 property, EncodingOptions options)
    {
        base.Serialize(storage, stream, property, options);
        MemoryStream contents = new MemoryStream(Encoding.Unicode.GetBytes(property.AsString()));
        storage.AddStream(SubstorageNames.BuildSubstgName(property.GetKey()), contents);
    }
}
