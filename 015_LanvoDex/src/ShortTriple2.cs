/// <summary>
/// Immutable triple of shorts. The int constructor casts each argument to short, and FromArray
/// reads triple number position from a flat array, so position 2 takes indices 6, 7 and 8.
/// </summary>
internal struct ShortTriple2
{
    // Fields
    public readonly short Second;
    public readonly short First;
    public readonly short Third;

    // Methods
    public ShortTriple2(short first, short second, short third)
    {
        this.First = first;
        this.Second = second;
        this.Third = third;
    }

    public ShortTriple2(int first, int second, int third) : this((short) first, (short) second, (short) third)
    {
    }

    public static ShortTriple2 FromArray(short[] values, int position)
    {
        int index = position * 3;
        return new ShortTriple2(values[index], values[index + 1], values[index + 2]);
    }
}
