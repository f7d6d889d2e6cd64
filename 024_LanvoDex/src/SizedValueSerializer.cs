/*
 * Supplies the base class with fixed-size serialization for values and objects. Values are 32-bit
 * unsigned integers, matching ValueSize 4, and objects are ObjectRecord instances. ReadObject
 * keeps entries aligned by always moving to RecordSize bytes past the entry start, however much
 * the record consumed.
 */
using System.IO;

internal class SizedValueSerializer : SerializableBase
{
    #region Constructor

    internal SizedValueSerializer( long count ) : base(count)
    {
        ValueSize = 4L;
    }

    #endregion

    #region override

    protected override object ReadValue( BinaryReader reader )
    {
        return ByteConverter.ReadUInt32(reader);
    }

    protected override object ReadObject( BinaryReader reader )
    {
        //remember where the object starts
        long startPosition = reader.BaseStream.Position;

        ObjectRecord record = new ObjectRecord();
        record.ReadFrom(reader);

        //skip to the end of the fixed-size entry
        reader.BaseStream.Position = startPosition + RecordSize;

        return record;
    }

    protected override void WriteValue( BinaryWriter writer, object value )
    {
        // The value must be a boxed long, because unboxing any other type throws
        // InvalidCastException.
        ByteConverter.WriteUInt32(writer, (long)value);
    }

    protected override void WriteObject( BinaryWriter writer, object value )
    {
        ObjectRecord record = (ObjectRecord)value;
        record.WriteTo(writer);
    }

    #endregion
}
