// The field half of the picture-record base 015 BinaryRecord.cs (compiled as BlipBinaryRecord: the compiled name BinaryRecord
// is 062's): the record header its Header property reads and writes.
internal abstract partial class BlipBinaryRecord
{
    private DrawingRecordHeader mnn;
}
