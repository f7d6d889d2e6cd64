/// <summary>
/// sprah adds no members and passes all four constructor arguments unchanged to sprg1.
/// </summary>
internal class sprah : sprg1 {
    public sprah(spraz A_0, ushort A_1, ushort A_2, byte[] A_3)
        : base(A_0, A_1, A_2, A_3) {
    }
}
