/*
 * Reads and writes a long-valued property through BinaryHelper, passing the id to the base and
 * calling hks(0) on construction; a null read gives null, and a nested value writes itself.
 */
using System.IO;
using LanvoDex.General.Paper.Word;

internal class LongPropertyValue : PropertyValueBase
{
    public LongPropertyValue(long id)
        : base(id)
    {
        hks(0);
    }
    protected override object ReadValue(BinaryReader reader)
    {
        return BinaryHelper.hmf(reader);
    }

    protected override object ReadNull(BinaryReader reader)
    {
        return null;
    }

    protected override void WriteValue(BinaryWriter writer, object value)
    {
        BinaryHelper.hme(writer, (long)value);
    }

    protected override void WriteNested(BinaryWriter writer, object value)
    {
        NestedValue nested = (NestedValue)value;
        nested.Write(writer);
    }
}
