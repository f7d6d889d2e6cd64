// The field half of the drawing record 015 BinaryRecord2.cs (held by no folder): the header it reads in place and checks
// (Header), and the two 32-bit values that follow it (Length, Offset), under the names its accessors use.
internal partial class BinaryRecord2
{
    private DrawingRecordHeader adbr = new DrawingRecordHeader();
    private long adbs;
    private long adbt;
}
