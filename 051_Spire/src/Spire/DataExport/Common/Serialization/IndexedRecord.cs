/*
 * A BiffRecord whose Size reports the full int size, while the base constructor receives that size
 * cast to ushort. For example, 70000 reaches the base as 4464.
 */
namespace Spire.DataExport.Common.Serialization
{
    internal class IndexedRecord : BiffRecord
    {
        private int size;

        public override int Size
        {
            get
            {
                return this.size;
            }
        }

        public IndexedRecord(DataSourceSession session, ushort code, int size, byte[] data) : base(session, code, (ushort)size, data)
        {
            this.size = size;
        }
    }
}
