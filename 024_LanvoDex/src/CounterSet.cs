/// <summary>
/// Holds four unsigned counters, zeroed on construction, plus an entry array left null until
/// assigned.
/// </summary>
internal class CounterSet {
    public uint FirstCount;
    public uint SecondCount;
    public uint ThirdCount;
    public uint FourthCount;

    public CounterEntry[] Entries;

    public CounterSet() {
        this.FirstCount = this.SecondCount = this.ThirdCount = this.FourthCount = 0;
    }
}
