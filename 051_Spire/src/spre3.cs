/// <summary>
/// Adds nothing to sprg1; its constructor hands every argument to the base constructor.
/// </summary>
internal class spre3 : sprg1
{
    public spre3(spraz A_0, ushort A_1, ushort A_2, byte[] A_3) :
        base(A_0, A_1, A_2, A_3) { }
}
