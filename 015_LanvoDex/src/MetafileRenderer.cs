using System;
using System.Drawing;
using LanvoDex.General.Paper.Drawing.Rendering.Metafiles.Core;
internal abstract partial class MetafileRenderer
{
    protected readonly PageRecorder resourceContext;

    private readonly MetafileImage metafile;

    public MetafileImage Source
    {
        get
        {
            return metafile;
        }
    }

    protected MetafileRenderer(MetafileImage metafile, PageRecorder resourceContext)
    {
        this.resourceContext = resourceContext;
        this.metafile = metafile;
    }

    public static MetafileRenderer Create(byte[] data, PageRecorder resourceContext)
    {
        return Create(new MetafileImage(data), resourceContext);
    }

    public static MetafileRenderer Create(MetafileImage metafile, PageRecorder resourceContext)
    {
        switch (metafile.GetMetafileType())
        {
            case MfMetafileType.Wmf:
            case MfMetafileType.WmfPlaceable:
                return new ImageRenderer(metafile, resourceContext);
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
        if (!options.IsVectorRendering())
        {
            return RenderAsImage(size);
        }
        ChartSeriesElement result = this.RenderCore(size, options);
        if (!resourceContext.IsHidden())
        {
            return result;
        }
        if (!options.IsVectorWithFallback())
        {
            return result;
        }
        return RenderAsImage(size);
    }

    private ChartSeriesElement RenderAsImage(SizeF size)
    {
        return new ImageElementBuilder(metafile, resourceContext).TryCapture(size, false);
    }
}
