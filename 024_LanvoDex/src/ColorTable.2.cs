/// <summary>
/// Wraps a single uint array, which stays null in a default-constructed struct.
/// </summary>
internal struct ColorTable
{
    public uint[] entries;
}
