/*
 * Serializes a record whose body is a property dictionary, followed by a two-byte trailer.
 */
using System.IO;

internal class ContentRecord : RecordBase
{
    private PropertyDictionary _propertyDictionary;

    internal PropertyDictionary Body
    {
        get
        {
            return _propertyDictionary;
        }
        set
        {
            _propertyDictionary = value;
        }
    }

    protected override void Load(BinaryReader reader)
    {
        Body.Read(reader);
        // The trailer is skipped without being used; Save writes a zero there through
        // BinaryHelper.WriteInt16 to match.
        reader.ReadBytes(2);
    }

    protected override void Save(BinaryWriter writer)
    {
        Body.Write(writer);
        BinaryHelper.WriteInt16(writer, 0);
    }

    public ContentRecord()
    {
        _propertyDictionary = new PropertyDictionary();
    }
}
