/// <summary>
/// Red, green and blue components as signed 16-bit shorts.
/// </summary>
internal struct ShortTriple
{
    public short Red;
    public short Green;
    public short Blue;
}
