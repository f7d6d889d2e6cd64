/*
 * Keeps a bit array packed 32 bits per int, with bounds-checked reads and writes, bulk fill, a
 * resizable Length and a pass that counts runs of equal bits. Bit i lives in word i / 32 at
 * position i % 32, and count, not the array size, sets the valid index range. Every mutation
 * increments version.
 */
using System;
using GaldeVik.WebUI;

/// <summary> 位定义</summary>
internal class BitSet
{
    internal bool Get(int index) { return GetBit(index); }
    internal void Assign(int index, bool value) { SetBit(index, value); }

    private const int ShrinkThreshold = 256;
    private int[] bits;
    private int count;
    private int version;

    internal BitSet(int size)
        : this(size, false)
    {}

    internal BitSet(int size, bool initialValue)
    {
        if (size < 0)
            throw new ArgumentOutOfRangeException(BarCodeHtmlHelper.DecodeString("", 12));
        // Rounds up to whole words: size 33 needs 2 ints and size 0 needs none; with initialValue
        // true, -1 also sets the padding bits past size.
        bits = new int[(size + 31) / 32];
        this.count = size;
        int num = initialValue ? -1 : 0;
        for (int i = 0; i < this.bits.Length; i++)
            this.bits[i] = num;

        this.version = 0;
    }

    // Counts the runs of equal bits
    internal sprᤸ BuildCodeTable()
    {
        sprᤸ data = new sprᤸ();
        if (this.Length > 0)
        {
            // Opens run 0 with 1, then for each later bit either opens the next run with 1 or
            // writes the current run's value plus 1; for bits 1,1,0,1, runIndex ends at 2. An
            // empty set returns the new object untouched.
            int runIndex = 0;
            data.ᜂ(runIndex, 1);
            bool bit = this[0];
            for (int index = 1; index < this.Length; index++)
            {
                if (this[index] != bit)
                {
                    runIndex++;
                    data.ᜂ(runIndex, 1);
                    bit = this[index];
                }
                else
                {
                    data.ᜂ(runIndex, data.ᜀ(runIndex) + 1);
                }
            }
        }
        return data;
    }

    // Accessor
    internal bool this[int index]
    {
        get { return this.GetBit(index); }
        set { this.SetBit(index, value); }
    }

    /// <summary>Gets the value of the bit with the given index.</summary>
    internal bool GetBit(int index)
    {
        if (index < 0 || index >= this.count)
        {
            throw new ArgumentOutOfRangeException(BarCodeHtmlHelper.DecodeString("", 7));
        }
        // For index 37 this tests bit 5 of word 1; bit 31 gives a negative mask, which the != 0
        // test still handles.
        return ((this.bits[index / 32] & (int)(1 << index % 32)) != (int)0);
    }

    /// <summary>Sets the value of the bit with the given index.</summary>
    internal void SetBit(int index, bool value)
    {
        if (index < 0 || index >= this.count)
        {
            throw new ArgumentOutOfRangeException(BarCodeHtmlHelper.DecodeString("", 2));
        }
        if (value)
        {
            this.bits[index / 32] |= (1 << index % 32);
        }
        else
        {
            this.bits[index / 32] &= ~(1 << index % 32);
        }
        this.version++;
    }

    // Sets all the bits to the given value
    internal void Fill(bool value)
    {
        // Only the words covering count are written, so spare words kept after a small shrink hold
        // old data until Length grows over them and clears them.
        int fillValue = value ? -1 : 0;
        int words = (this.count + 31) / 32;
        for (int pointer = 0; pointer < words; pointer++)
        {
            this.bits[pointer] = fillValue;
        }
        this.version++;
    }

    /// <summary>Gets or sets the length.</summary>
    internal int Length
    {
        get
        {
            return this.count;
        }
        set
        {
            if (value < 0)
            {
                throw new ArgumentOutOfRangeException(BarCodeHtmlHelper.DecodeString("", 17));
            }
            int obField = (value + 31) / 32;

            // Reallocate when growing past the array or shrinking well below it
            if (obField > this.bits.Length || obField + ShrinkThreshold < this.bits.Length)
            {
                // With 300 allocated words and a new length of 1000 bits, obField is 32 and 32 +
                // 256 < 300, so a 32-word array replaces the old one.
                int[] newBits = new int[obField];
                Array.Copy(this.bits, newBits, obField > this.bits.Length ? this.bits.Length : obField);
                this.bits = newBits;
            }

            // Clear the bits beyond the old length
            if (value > this.count)
            {
                // Growing from 40 to 70 bits gives index 1 and outCount 8, so word 1 keeps its low
                // 8 bits and word 2 is cleared, making every new bit false.
                int index = (this.count + 31) / 32 - 1;
                int outCount = this.count % 32;
                if (outCount > 0)
                {
                    this.bits[index] &= (1 << outCount) - 1;
                }
                Array.Clear(this.bits, index + 1, obField - index - 1);
            }
            this.count = value;
            this.version++;
        }
    }

    /// <summary>Gets the size.</summary>
    internal int Size
    {
        get
        {
            return this.count;
        }
    }
}
