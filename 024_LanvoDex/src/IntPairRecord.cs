/// <summary>
/// Extends RecordBase2 with two public integer fields and no logic.
/// </summary>
internal class IntPairRecord : RecordBase2 {
    public int FirstValue;
    public int SecondValue;
    public IntPairRecord() {
    }
}
