/*
 * Extends IRecordEntryList with record-to-index and index-to-record lookups, two record-entry
 * lookups and a rebuild.
 */
namespace Spire.Windows.Data
{
    interface IRecordsList : IRecordEntryList
    {
        int IndexOfRecord( object record );

        object GetRecordAt( int index );

        RecordEntry FindRecordEntry(object record);

        RecordEntry GetEntryForRecord(object record);

        void RebuildRecords();
    }
}
