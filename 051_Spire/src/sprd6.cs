/// <summary>
/// Subclass of sprg1 adding no behaviour; the constructor forwards all four arguments unchanged.
/// </summary>
internal class sprd6 : sprg1
{
    public sprd6(spraz A_0, ushort A_1, ushort A_2, byte[] A_3) :
        base(A_0, A_1, A_2, A_3) { }
}
