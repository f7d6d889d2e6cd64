/// <summary>
/// Holds three short indices read-only. FromArray takes triangle n from a flat array at positions
/// 3n to 3n+2, so triangle 2 uses elements 6, 7 and 8.
/// </summary>
internal struct Triangle2
{
    public readonly short SecondIndex;
    public readonly short FirstIndex;
    public readonly short ThirdIndex;

    public Triangle2(short first, short second, short third)
    {
        FirstIndex = first;
        SecondIndex = second;
        ThirdIndex = third;
    }

    public Triangle2(int first, int second, int third) : this((short)first, (short)second, (short)third) { }

    public static Triangle2 FromArray(short[] indices, int triangle)
    {
        int a = triangle * 3;
        return new Triangle2(indices[a], indices[a + 1], indices[a + 2]);
    }
}
