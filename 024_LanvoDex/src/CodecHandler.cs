/// <summary>
/// Keeps one registry shared by every instance, with key 1 seeded by an all-null descriptor; each
/// constructor passes registry.adfd(model.wad()) to evr.
/// </summary>
internal class CodecHandler : ChartStyle
{
    static private readonly CodecRegistry registry;

    static CodecHandler()
    {
        registry = new CodecRegistry();
        registry.adfd(1, new CodecDescriptor(null, null, null));
    }

    public CodecHandler(ChartModel model) : base(model)
    {
        this.evr(registry.adfd(model.wad()));
    }
}
