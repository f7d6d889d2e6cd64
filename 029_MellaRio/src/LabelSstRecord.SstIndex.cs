// Rest of LabelSstRecord (src/LabelSstRecord.cs), written from its members: the LABELSST cell's index into the
// shared string table (MS-XLS 2.4.149, isst), which its readers and writers use.
internal partial class LabelSstRecord
{
    private int sstIndex;
}
