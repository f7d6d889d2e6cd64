/*
 * Record factory that passes 12 to its base and builds each record as an ObjectRecord2 from the
 * given reader.
 */
using System.IO;

internal class RecordFactory2 : RecordFactoryBase
{
    internal RecordFactory2() : base(12)
    {
    }

    protected override object __n5feceb66ffc86f38d952786c(System.IO.BinaryReader reader)
    {
        return new ObjectRecord2(reader);
    }
}
