/*
 * A BiffRecord subtype that forwards session, code, size and data unchanged to its base.
 */
namespace Spire.DataExport.Common.Serialization
{
    internal class FormatRecord : BiffRecord
    {
        public FormatRecord(DataSourceSession session, ushort code, ushort size, byte[] data) : base(session, code, size, data)
        {
        }
    }
}
