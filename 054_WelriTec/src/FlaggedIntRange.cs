/// <summary>
/// IntRange with an extra public boolean flag that the constructor sets.
/// </summary>
internal class FlaggedIntRange : IntRange {

    internal bool Flag;

    internal FlaggedIntRange(int start, int end, bool flag) : base(start, end) {

        this.Flag = flag;
    }
}
