/// <summary>
/// Record sized as sizeof(sprfz) that writes itself by passing 61453 and its g(), e() and f()
/// values to sprhx.a, into a stream or a buffer.
/// </summary>
internal class ClientTextboxRecord : spraj
{
    public override unsafe int a()
    {
        return sizeof(sprfz);
    }

    public ClientTextboxRecord(ushort instance, ushort version) : base(instance, version)
    {
    }

    public override void a(spref stream)
    {
        sprhx.a(61453, this.g(), this.e(), this.f(), stream);
    }

    public override void a(byte[] buffer, ref int offset)
    {
        sprhx.a(61453, this.g(), this.e(), this.f(), buffer, ref offset);
    }
}
