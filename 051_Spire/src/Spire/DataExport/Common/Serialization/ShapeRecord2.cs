/*
 * A BiffRecord subtype that forwards session, code, size and data unchanged to its base
 * constructor.
 */
namespace Spire.DataExport.Common.Serialization
{
    internal class ShapeRecord2 : BiffRecord
    {
        public ShapeRecord2(DataSourceSession session, ushort code, ushort size, byte[] data) : base(session, code, size, data)
        {
        }
    }
}
