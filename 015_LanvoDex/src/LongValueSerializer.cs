/*
 * Serializes a 64-bit integer through the ValueSerializer hooks, with 0 as the default value.
 */
using System.IO;

internal class LongValueSerializer : ValueSerializer
{
    public LongValueSerializer(long id)
        : base(id)
    {
        SetDefaultValue(0L);
    }

    protected override object ReadValue(BinaryReader reader)
    {
        return BinaryUtil.ReadLong(reader);
    }

    /// <summary>
    /// A null marker consumes no further bytes and yields null.
    /// </summary>
    protected override object ReadNull(BinaryReader reader)
    {
        return null;
    }

    protected override void WriteValue(BinaryWriter writer, object value)
    {
        BinaryUtil.Write(writer, (long)value);
    }

    /// <summary>
    /// The value must be a ComplexValue; any other type fails the cast.
    /// </summary>
    protected override void WriteDetails(BinaryWriter writer, object value)
    {
        ComplexValue details = (ComplexValue)value;
        details.Serialize(writer);
    }
}
