/// <summary>
/// An immutable pair of unsigned integers, fixed by the constructor and read back through First and
/// Second.
/// </summary>
internal class UIntPair {
    private readonly uint first;

    private readonly uint second;

    public uint Second() {
        return this.second;
    }

    public uint First() {
        return this.first;
    }

    public UIntPair(uint first, uint second) {
        this.first = first;
        this.second = second;
    }
}
