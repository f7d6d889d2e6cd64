/// <summary>
/// Adds no members; passes a spraz, two ushorts and bytes to sprg1.
/// </summary>
internal class sprab : sprg1
{
    public sprab(spraz iz, ushort us, ushort us2, byte[] ab) : base(iz, us, us2, ab)
    {
    }
}
