using System;
using System.Drawing.Drawing2D;
internal class PsPathLayer : IArcBuilder
{
    private readonly IByteProperty property;

    private PsBrush brush;

#if LANVODEX_062_UNNAMED_DECLS // painter: read or written by nothing; its type sprỸ is held nowhere
    private sprỸ painter;
#endif

    public PsPathLayer(IByteProperty source, double opacity)
    {
        property = source;
        if (source is RgbColor)
        {
            brush = new SolidBrush2(RenderConverter.ToColor(source, opacity));
            return;
        }
        throw new NotSupportedException();
    }

    public PsPathLayer(IByteProperty source, double opacity, RenderLayer writer)
    {
        property = source;
        if (source is RgbColor)
        {
            brush = new SolidBrush2(RenderConverter.ToColor(source, opacity));
            return;
        }
        throw new NotSupportedException();
    }

    public object GetState()
    {
        return brush;
    }

    public void SetState(object state)
    {
        brush = (PsBrush)state;
    }

    public IByteProperty Current()
    {
        return property;
    }

    IByteProperty IArcBuilder.Current
    {
        get { return Current(); }
    }

    void IArcBuilder.ArcTo(spr᷹ target, float x, float y)
    {
        throw new NotSupportedException();
    }

    public void Dispose()
    {
    }
}
