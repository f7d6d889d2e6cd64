/*
 * Lays out an image element with a first-pass renderer. It falls back to a second renderer when
 * bounds.aoam() is false, or when lfm.asjt() and bounds.aoan() both hold after the first pass.
 */
using System.Drawing;

internal class LayoutStep : ImageElementBase
{
    public LayoutStep(RenderContext3 context, RenderOptions options)
        : base(context, options)
    {
    }

    protected override PageObject ComputeLayout(SizeF size, DrawBounds bounds)
    {
        if (!bounds.aoam())
        {
            return this.LayoutWithFallback(size, bounds);
        }
        ImageRendererBase renderer = new FirstPassLayout(this.lfo(), this.lfm);
        bool fitPage;
        if (bounds.aoan())
        {
            fitPage = true;
        }
        else
        {
            fitPage = bounds.aoal();
        }
        PageObject result = renderer.ldr(size, fitPage);
        // In this case the first-pass result is thrown away and layout is redone with the
        // fallback.
        if (this.lfm.asjt() && bounds.aoan())
        {
            return this.LayoutWithFallback(size, bounds);
        }
        return result;
    }

    private PageObject LayoutWithFallback(SizeF size, DrawBounds bounds)
    {
        // Cleared before the fallback is built, because the fallback receives this same lfm
        // object.
        this.lfm.asju(false);
        ImageRendererBase fallback = new FallbackLayout(this.lfo(), this.lfm);
        return fallback.ldr(size, bounds.aoal());
    }
}
