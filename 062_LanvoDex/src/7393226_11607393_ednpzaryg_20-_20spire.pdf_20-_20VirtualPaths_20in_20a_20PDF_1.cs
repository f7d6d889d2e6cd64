/// <summary>
/// Builds a glyph's Outline, maps it into fixed-point space with the matrix, and paints it when the
/// context is a GlyphTag.
/// </summary>
internal class OutlineRenderer : ExecutorBase
{
    public OutlineRenderer(DocumentContext2 context) : base(context)
    {
    }

    protected override void Process(TransformMatrix2 matrix, Glyph glyph, DocumentContext2 context)
    {
        StateNode node = CreateNode(glyph, matrix);
        if (node == null)
        {
            return;
        }
        ItemInfo info = null;
        // Other contexts paint nothing, though the outline is already built.
        if (!(context is GlyphTag))
        {
            return;
        }
        node.Kind = (GlyphTag)context;
        Painter painter = new Painter();
        painter.Paint(node, info, 0, 0);
    }

    private StateNode CreateNode(Glyph glyph, TransformMatrix2 matrix)
    {
        StateNode node = new StateNode();
        OutlineBuilder builder = new OutlineBuilder();
        builder.Build(glyph);
        node.Bounds = builder.TakeResult();
        LongQuad quad = new LongQuad();
        // A–D are scaled by 64 * 65536, so 1.0 becomes 4194304; E and F get only 64.
        quad.First = (long)(matrix.A() * 64d * 65536d);
        quad.Third = (long)(matrix.B() * 64d * 65536d);
        quad.Second = (long)(matrix.C() * 64d * 65536d);
        quad.Fourth = (long)(matrix.D() * 64d * 65536d);
        node.Bounds.Transform(quad);
        // The bounds' offset from MinX, scaled by A and subtracted from the x translation.
        long shift = (long)(glyph.Bounds().X - glyph.MinX());
        shift = FixedPointMath.Multiply(shift, quad.First);
        node.Bounds.Offset(-shift + (long)(matrix.E() * 64d), (long)(matrix.F() * 64d));
        return node;
    }
}
