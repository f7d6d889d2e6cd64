/// <summary>
/// Keeps a set of ushort values as a bitmap: value / 32 picks a word of bits and value % 32 picks a
/// mask from BitMasks, so 5 sets mask 0x20 in word 0. Each constructor allocates one word, so only
/// values 0 to 31 fit, and larger values index past the array and throw IndexOutOfRangeException.
/// </summary>
internal struct CharSet2
{
    private uint[] bits;
    internal static readonly CharSet2 Full;
    internal static readonly CharSet2 Empty;
    internal static uint[] BitMasks;

    /// <summary>
    /// An empty array leaves every bit clear, and a duplicate value just sets the same bit again.
    /// </summary>
    internal CharSet2(ushort[] values)
    {
        this.bits = new uint[1];
        int num = 0;
        while (true)
        {
            if (num >= values.Length)
            {
                return;
            }
            this.Add(values[num]);
            num++;
        }
    }

    /// <summary>
    /// When full is true, all 32 bits are set and entries is ignored; otherwise each entry's Key is
    /// added, and a null array gives an empty set.
    /// </summary>
    internal CharSet2(bool full, Entry[] entries)
    {
        this.bits = new uint[1];
        if (!full)
        {
            if (entries == null)
            {
                return;
            }
            foreach (Entry entry in entries)
            {
                this.Add(entry.Key);
            }
            return;
        }
        for (int i = 0; i < this.bits.Length; i++)
        {
            this.bits[i] = uint.MaxValue;
        }
    }

    internal CharSet2(bool full)
    {
        this.bits = new uint[1];
        if (full)
        {
            int num = 0;
            while (true)
            {
                if (num < this.bits.Length)
                {
                    this.bits[num] = uint.MaxValue;
                    num++;
                    continue;
                }
                break;
            }
        }
    }

    /// <summary>
    /// Returns true when the value's bit is clear, so Empty gives true and Full gives false for
    /// every value from 0 to 31.
    /// </summary>
    internal bool Contains(ushort value) { return (((uint)0) == (this.bits[(int)(value / 0x20)] & BitMasks[(int)(value % 0x20)])); }

    /// <summary>
    /// Returns true when the value's bit is set, the reverse of Contains.
    /// </summary>
    internal bool DoesNotContain(ushort value) { return (((uint)0) != (this.bits[(int)(value / 0x20)] & BitMasks[(int)(value % 0x20)])); }

    internal void Add(ushort value)
    {
        this.bits[(int)(value / 0x20)] |= BitMasks[(int)(value % 0x20)];
    }
    static CharSet2()
    {
        // Entry i equals 1 << i, so indexing by value % 32 selects that value's bit.
        BitMasks = new uint[] { 
            1, 2, 4, 8, 0x10, 0x20, 0x40, 0x80, 0x100, 0x200, 0x400, 0x800, 0x1000, 0x2000, 0x4000, 0x8000, 
            0x10000, 0x20000, 0x40000, 0x80000, 0x100000, 0x200000, 0x400000, 0x800000, 0x1000000, 0x2000000, 0x4000000, 0x8000000, 0x10000000, 0x20000000, 0x40000000, 0x80000000
         };
        Full = new CharSet2(true);
        Empty = new CharSet2(false);
    }
}
