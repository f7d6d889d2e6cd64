// The fields of the signed container record 015 SignedRecord.cs reads and writes (its field half is missing).
// Typed from the record's own reads: each part is built as `new T()` after its signature matched; the header is
// the DrawingRecordHeader (015 PackedHeader.cs) the ctor and CreateSignature().BuildValueRecord() give.
internal partial class SignedRecord
{
    private DrawingRecordHeader header;
    private ReferenceRecord reference;
    private StreamHeader streamHeader;
    private ResourceRecord2 resources;
    private TaggedObjectList taggedObjects;
    private ObjectFactory objects;
    private ItemTable3 itemTable;
}
