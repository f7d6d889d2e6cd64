/*
 * A BiffRecord subtype that passes session, code, size and data straight to its base.
 */
namespace Spire.DataExport.Common.Serialization
{
    internal class ListRecord : BiffRecord
    {
        public ListRecord(DataSourceSession session, ushort code, ushort size, byte[] data) : base(session, code, size, data)
        {
        }
    }
}
