/// <summary>
/// Both write overloads pass 0xF011 with g(), e() and f() to sprhx.a, targeting either a spref
/// stream or a buffer at offset; a() reports sizeof(sprfz).
/// </summary>
internal class sprga : spraj {
    public sprga(ushort A_0, ushort A_1)
        : base(A_0, A_1) {
    }

    public override void a(spref stream) {
        sprhx.a(0xF011, g(), e(), f(), stream);
    }

    public override void a(byte[] buffer, ref int offset) {
        sprhx.a(0xF011, g(), e(), f(), buffer, ref offset);
    }

    public override unsafe int a() {
        return sizeof(sprfz);
    }
}
