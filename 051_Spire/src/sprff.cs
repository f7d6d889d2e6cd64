/// <summary>
/// Adds no members; passes a spraz, two ushorts and bytes to sprg1.
/// </summary>
internal class sprff : sprg1
{
    public sprff(spraz iz, ushort us, ushort us2, byte[] ab) : base(iz, us, us2, ab)
    {
    }
}
