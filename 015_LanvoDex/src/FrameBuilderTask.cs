/// <summary>
/// Builds a render state from a page and an affine matrix, with the glyph data and matrix scaled to
/// fixed point. When the context is a ClipSource, it passes that state to a PathTransformer.
/// </summary>
internal class FrameBuilderTask : ContentWriterBase {
    public FrameBuilderTask(RenderContext2 context) : base(context) {
    }
    protected override void __n5feceb66ffc86f38d952786c(AffineMatrix matrix, GlyphPage page, RenderContext2 context) {
        RenderState state = CreateRenderState(page, matrix);
        if(state == null) {
            return;
        }
        Accumulator2D accumulator = null;
        object target = context;
        // Nothing is transformed unless the context is a ClipSource, because the context becomes
        // the state's font.
        if(!(target is ClipSource)) {
            return;
        }
        state.font = (ClipSource)target;
        PathTransformer transformer = new PathTransformer();
        transformer.Transform(state, accumulator, 0, 0);
    }
    private RenderState CreateRenderState(GlyphPage page, AffineMatrix matrix) {
        RenderState state = new RenderState();
        GlyphDataBuilder builder = new GlyphDataBuilder();
        builder.Build(page);
        state.textState = builder.Result();
        BoundingBox box = new BoundingBox();
        // Each matrix entry is scaled by 64 and then by 65536, so an entry of 1.0 becomes 4194304.
        box.XMin = (long)(matrix.M11() * 64d * 65536d);
        box.XMax = (long)(matrix.M12() * 64d * 65536d);
        box.YMin = (long)(matrix.M21() * 64d * 65536d);
        box.YMax = (long)(matrix.ser() * 64d * 65536d);
        state.textState.xof(box);
        long offset = (long)(page.GetBounds().khz - page.Left());
        offset = FixedMath.MultiplyFixed(offset, box.XMin);
        // The translation is scaled by 64 only, and the horizontal part is reduced by the offset
        // scaled through XMin.
        state.textState.xof(-offset + (long)(matrix.M31() * 64d), (long)(matrix.M32() * 64d));
        return state;
    }
}
