/// <summary>
/// Turns a document's glyphs into a fixed-point glyph table, applies the given affine transform to
/// it, and hands the result to a path transformer that draws into the target raster when that
/// raster is an IRasterSink.
/// </summary>
internal class GlyphLayoutRun : LayoutStepBase
{
    public GlyphLayoutRun(IRasterBase A_0) : base(A_0)
    {
    }

    protected override void __n5feceb66ffc86f38d952786c(AffineTransform A_0, Document3 A_1, IRasterBase A_2)
    {
        GraphicsContext2 context = CreateContext(A_1, A_0);
        if (context == null)
        {
            return;
        }
        PositionAccumulator accumulator = null;
        // Nothing is drawn unless the target raster is a sink, and the context built above is then
        // discarded.
        if (!(A_2 is IRasterSink))
        {
            return;
        }
        context.rxy = (IRasterSink)A_2;
        PathTransformer transformer = new PathTransformer();
        transformer.TransformPath(context, accumulator, 0, 0);
    }

    private GraphicsContext2 CreateContext(Document3 A_0, AffineTransform A_1)
    {
        GraphicsContext2 context = new GraphicsContext2();
        GlyphTableBuilder builder = new GlyphTableBuilder();
        builder.AddGlyphs(A_0);
        context.ryc = builder.GetTable();
        Outline2 outline = new Outline2();
        // Each matrix entry is scaled by 64 and then by 65536, so 1.0 becomes 4194304.
        outline.zxz = (long)((A_1.rzu() * 64d) * 65536d);
        outline.zyb = (long)((A_1.rzw() * 64d) * 65536d);
        outline.zya = (long)((A_1.rzx() * 64d) * 65536d);
        outline.zyc = (long)((A_1.rzz() * 64d) * 65536d);
        context.ryc.xiw(outline);
        long offset = (long)(A_0.sbf().khx - A_0.saz());
        offset = FixedMath.htp(offset, outline.zxz);
        context.ryc.xiw(-offset + (long)(A_1.rzv() * 64d), (long)(A_1.rzy() * 64d));
        return context;
    }
}
