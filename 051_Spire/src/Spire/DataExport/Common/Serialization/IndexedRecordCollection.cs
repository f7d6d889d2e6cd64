/*
 * A typed view over RecordCollection2 for LongUnicodeStringRecord items. The indexer casts with
 * as, IndexOf returns whatever the base AddRecord returns, and SetAt forwards to SetRecord.
 */
namespace Spire.DataExport.Common.Serialization
{
    internal class IndexedRecordCollection : RecordCollection2
    {
        public new LongUnicodeStringRecord this[int index]
        {
            get
            {
                return base[index] as LongUnicodeStringRecord;
            }
            set
            {
                base[index] = value;
            }
        }

        public int IndexOf(LongUnicodeStringRecord record)
        {
            return this.AddRecord(record);
        }

        public void SetAt(int index, LongUnicodeStringRecord record)
        {
            this.SetRecord(index, record);
        }

        /// <summary>
        /// An item of another record type reads as null through the indexer, so this line then
        /// throws NullReferenceException.
        /// </summary>
        public string GetText(int index)
        {
            return this[index].LongUnicodeText;
        }

        public IndexedRecordCollection(WorkbookWriter writer) : base(writer)
        {
        }
    }
}
