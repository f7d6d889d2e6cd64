/*
 * Chooses and drives the renderer for a metafile image. Create inspects the metafile type and
 * returns the matching subclass, which supplies CreateLayout. Render then returns either that
 * vector layout or a raster image of the whole metafile, depending on the options and on whether
 * the shared page recorder is hidden.
 */
using System;
using System.Drawing;
using LanvoDex.General.Paper.Drawing.Rendering.Metafiles.Core;
internal abstract partial class MetafileImageRenderer
{
    protected readonly PageRecorder resourceContext;

    private readonly MetafileImage metafile;

    public MetafileImage Source()
    {
        return metafile;
    }

    protected MetafileImageRenderer(MetafileImage metafile, PageRecorder resourceContext)
    {
        this.resourceContext = resourceContext;
        this.metafile = metafile;
    }

    public static MetafileImageRenderer Create(byte[] data, PageRecorder resourceContext)
    {
        return Create(new MetafileImage(data), resourceContext);
    }

    public static MetafileImageRenderer Create(MetafileImage metafile, PageRecorder resourceContext)
    {
        // Both WMF forms share one renderer; any other type throws InvalidOperationException.
        switch (metafile.GetMetafileType())
        {
            case MfMetafileType.Wmf:
            case MfMetafileType.WmfPlaceable:
                return new WmfMetafileRenderer(metafile, resourceContext);
            case MfMetafileType.EmfOnly:
                return new LayoutProvider(metafile, resourceContext);
            case MfMetafileType.EmfPlusOnly:
                return new LayoutFactory(metafile, resourceContext);
            case MfMetafileType.EmfPlusDual:
                return new LayoutRunner(metafile, resourceContext);
            default:
                throw new System.InvalidOperationException(spr5296.abtt(5221, 13, 3942));
        }
    }

    public virtual ChartSeriesElement Render(SizeF size, RenderingOptions options)
    {
        if (!options.IsVectorRendering)
        {
            return RenderAsImage(size);
        }
        // The layout is built before the hidden check, so when the fallback applies it is built
        // and then discarded.
        ChartSeriesElement result = this.CreateLayout(size, options);
        if (!resourceContext.IsHidden)
        {
            return result;
        }
        // Rasterizes only when vector output is requested, the recorder is hidden and fallback is
        // allowed; every other vector case keeps the layout.
        if (!options.IsVectorWithFallback)
        {
            return result;
        }
        return RenderAsImage(size);
    }

    protected abstract ChartSeriesElement CreateLayout(SizeF size, RenderingOptions options);

    private ChartSeriesElement RenderAsImage(SizeF size)
    {
        return new ImageElementBuilder(metafile, resourceContext).TryLoad(size, false);
    }
}
