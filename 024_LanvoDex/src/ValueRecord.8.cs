/*
 * Holds four long values and serializes them through the base record's read and write hooks, using
 * the BinaryCodec helpers to read and write each value in the fixed order One, Two, Three, Four.
 */
using System.Runtime.CompilerServices;
using System.IO;

internal class ValueRecord : RecordBase2
{
    [SpecialName]
    internal long get_ValueFour()
    {
        return abgf;
    }

    [SpecialName]
    internal void set_ValueFour(long A_0)
    {
        abgf = A_0;
    }

    [SpecialName]
    internal long get_ValueTwo()
    {
        return abgg;
    }

    [SpecialName]
    internal void set_ValueTwo(long A_0)
    {
        abgg = A_0;
    }

    [SpecialName]
    internal long get_ValueThree()
    {
        return abgh;
    }

    [SpecialName]
    internal void set_ValueThree(long A_0)
    {
        abgh = A_0;
    }

    [SpecialName]
    internal long get_ValueOne()
    {
        return abgi;
    }

    [SpecialName]
    internal void set_ValueOne(long A_0)
    {
        abgi = A_0;
    }

    protected override void ReadValues(BinaryReader A_0)
    {
        // The read order must mirror WriteValues exactly; reordering either method would load each
        // stored value into a different property.
        set_ValueOne(BinaryCodec.hmx(A_0));
        set_ValueTwo(BinaryCodec.hmx(A_0));
        set_ValueThree(BinaryCodec.hmx(A_0));
        set_ValueFour(BinaryCodec.hmx(A_0));
    }

    protected override void WriteValues(BinaryWriter A_0)
    {
        // Written in the same order ReadValues consumes them, so a written record reads back into
        // the same properties.
        BinaryCodec.hmw(A_0, get_ValueOne());
        BinaryCodec.hmw(A_0, get_ValueTwo());
        BinaryCodec.hmw(A_0, get_ValueThree());
        BinaryCodec.hmw(A_0, get_ValueFour());
    }
}
