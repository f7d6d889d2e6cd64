/// <summary>
/// Data record that keeps its int size and returns it from the overridden accessor, while the base
/// receives it cast to ushort.
/// </summary>
internal class CountedRecord : DataRecord
{
    private int size;
    public CountedRecord(ExportSessionBase A_0, ushort A_1, int A_2, byte[] A_3) : base(A_0, A_1, (ushort)A_2, A_3){this.size = A_2;}
    public override int __n6b51d431df5d7f141cbececc() {return size;}

}
