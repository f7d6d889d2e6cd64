/*
 * Renders a metafile to a DocumentNode: when the options are enabled, bytes extracted from escape
 * records are rendered by a renderer created from them, and otherwise the base fallback path runs.
 */
using System.Drawing;
using System.IO;


internal class SizedRenderer : MetafileRendererBase
{
    public SizedRenderer(MetafileReader reader, RenderContext context)
        : base(reader, context)
    {
    }

    public override DocumentNode RenderWithFallback(SizeF size, MetafileRenderingOptions renderingOptions)
    {
        // Stays null unless the extraction below yields bytes.
        byte[] bodyUnkownArray = null;
        if (renderingOptions.IsEnabled())
        {
            EscapeRecordReader extractor = new EscapeRecordReader(Source());
            bodyUnkownArray = extractor.RenderToBytes();
            if (bodyUnkownArray != null)
            {
                // The extracted bytes replace this source, while size and options pass through
                // unchanged.
                MetafileRendererBase renderer = MetafileRendererBase.Create(bodyUnkownArray, options);
                return renderer.RenderWithFallback(size, renderingOptions);
            }
            return base.RenderWithFallback(size, renderingOptions);
        }
        return base.RenderWithFallback(size, renderingOptions);
    }

    protected override DocumentNode Render(SizeF size, MetafileRenderingOptions renderingOptions)
    {
        BoundsCalculator2 calculator = new BoundsCalculator2(Source(), options);
        // Passes whether vector-with-fallback output was requested.
        return ((DrawingSessionBase)calculator).TryLoad(size, renderingOptions.IsVectorWithFallback());
    }
}
