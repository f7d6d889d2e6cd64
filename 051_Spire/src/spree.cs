/// <summary>
/// Serializes a record tagged 0xF009: the header through sprhx.a, then f() bytes from a zero-filled
/// 16-byte buffer, to a spref or into an array at A_1, which advances by f(); a() reports the
/// header plus 16.
/// </summary>
internal class spree : spraj
{
    public spree(ushort A_0, ushort A_1) :
        base(A_0, A_1) { }

    public override void a(spref A_0)
    {
        byte[] array = new byte[16];
        sprhx.a((ushort)0xF009, g(), e(), f(), A_0);
        A_0.b(array, f());
    }

    public override void a(byte[] A_0, ref int A_1)
    {
        byte[] array = new byte[16];
        sprhx.a((ushort)0xF009, g(), e(), f(), A_0, ref A_1);
        System.Array.Copy(array, 0, A_0, A_1, f());
        A_1 += f();
    }

    public override unsafe int a()
    {
        return sizeof(sprfz) + 16;
    }
}
