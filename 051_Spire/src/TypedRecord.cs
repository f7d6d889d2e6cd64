/// <summary>
/// Data record whose RecordType2 reads the first 16-bit value of its data through BiffUtility.ano.
/// </summary>
internal class TypedRecord : DataRecord
{
    public TypedRecord(ExportSessionBase A_0, ushort A_1, ushort A_2, byte[] A_3) : base(A_0, A_1, A_2, A_3){}
    public ushort RecordType2() {return BiffUtility.ano(Data(), 0);}
}
