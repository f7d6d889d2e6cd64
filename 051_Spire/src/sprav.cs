/// <summary>
/// Adds no members; passes a spraz, two ushorts and bytes to sprg1.
/// </summary>
internal class sprav : sprg1
{
    public sprav(spraz iz, ushort us, ushort us2, byte[] ab) : base(iz, us, us2, ab)
    {
    }
}
