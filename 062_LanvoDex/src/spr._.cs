/*
 * Renders by building a PipelineProcessor over Source() and options, then returning its TryLoad
 * result.
 */
using System.Drawing;

internal class SizeMeasurer : MetafileRendererBase
{
    public SizeMeasurer(MetafileReader reader, MetafileRenderingOptions renderingOptions) : base(reader, renderingOptions)
    {
    }
    protected override DocumentNode Render(SizeF size, RenderingSettings settings)
    {
        DrawingSessionBase a = new PipelineProcessor(Source(), options);
        // Passes the requested size and the settings' vector-with-fallback flag.
        return a.TryLoad(size, settings.IsVectorWithFallback());
    }
}
