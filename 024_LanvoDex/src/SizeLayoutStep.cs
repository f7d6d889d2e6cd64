/// <summary>
/// Lays out a page at a given size, trying a page renderer first when resolver.aost() holds, else
/// using the default layout engine.
/// </summary>
internal class SizeLayoutStep
    : ImageDecoder2
{
    public SizeLayoutStep(PageContext3 context, RenderOptions4 options)
    : base(context, options)
    {
    }

    protected override LayoutNode ComputeLayout(System.Drawing.SizeF size, ImageResolver resolver)
    {
        if (resolver.aost())
        {
            LayoutEngine renderer = new PageRenderer(this.lwu(), this.lws);
            LayoutNode node = renderer.lva(size, resolver.aosu() || resolver.aosp());
            // The page renderer's node is kept unless lws.atcg() and resolver.aosu() are both
            // true.
            if (!this.lws.atcg() || !resolver.aosu())
            {
                return node;
            }
        }

        // Reached when aost() is false or the renderer's node was rejected; atcc(false) is called
        // before the default engine runs.
        this.lws.atcc(false);
        return new DefaultLayoutEngine(this.lwu(), this.lws).lva(size, resolver.aosp());
    }
}
