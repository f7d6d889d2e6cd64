/// <summary>
/// Rewrites shapes against a ColorKeyRange. Leaves pass the range to leaf.ᜁ().ᜀ, and containers
/// send their non-null owner style and outline through RewriteOutline. An outline whose ᜍ() is 0 is
/// read as a BorderSegment and replaced with a new Color2.ថ segment when its value falls in the
/// range. Any other outline is returned unchanged.
/// </summary>
class ExpressionRewriter : NodeRewriter
{
    private readonly ColorKeyRange keyRange;
    public ExpressionRewriter(ColorKeyRange keyRange)
    {
        this.keyRange = keyRange;
    }
    internal override void WriteLeaf(sprᩕ leaf)
    {
        leaf.ᜁ().ᜀ(keyRange);
    }
    internal override void WriteContainer(ShapePath path)
    {
        if (path.Owner() != null)
            path.Owner(RewriteStyle(path.Owner()));
        if (path.Outline() != null)
            path.Outline(RewriteOutline(path.Outline()));
    }
    private ElementStyle RewriteStyle(ElementStyle style)
    {
        ElementStyle copy = style.ᜈ();
        copy.ᜀ(RewriteOutline(style.ᜌ()));
        return copy;
    }
    private sprᾪ RewriteOutline(sprᾪ outline)
    {
        if ((int)outline.ᜍ() != 0)
            return outline;
        BorderSegment segment = (BorderSegment)outline;
        if (keyRange.ᜀ(segment.ᜀ()))
            return new BorderSegment(Color2.ថ);
        return outline;
    }
}
