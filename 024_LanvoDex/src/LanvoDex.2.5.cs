/// <summary>
/// Two filters each build a new color from an input color, scaled by the factor from icc().afcg(),
/// and can create fresh instances of themselves. A layer supplies a rectangle part and an ellipse
/// part, and it is never hidden.
/// </summary>
internal class ScaleFilter : Filter
{
public override ArgbColor __n4e07408562bedb8b60ce05c1(ArgbColor color)
    {
        ColorAdjuster adjuster = new ColorAdjuster(color);
        // The factor scales afuw's value, which is stored back so that afux returns it.
        adjuster.afux((adjuster.afuw() * icc().afcg()));
        return new ArgbColor(color.ydh(), adjuster.afux());
    }
protected override Filter __n4e07408562bedb8b60ce05c1()
    {
        return new ScaleFilter();
    }
public ScaleFilter()
    {
    }
}


internal class ChannelOffsetFilter : Filter
{
public override ArgbColor __n4e07408562bedb8b60ce05c1(ArgbColor color)
    {
        // The first three components are kept. The fourth gains afur(255 × factor), so a factor of
        // 0.5 adds afur(127.5).
        return new ArgbColor(color.ydh(), color.ydi(), color.ydj(), (color.ydk() + AngleUtil.afur((255.0d * icc().afcg()))));
    }
protected override Filter __n4e07408562bedb8b60ce05c1()
    {
        return new ChannelOffsetFilter();
    }
public ChannelOffsetFilter()
    {
    }
}


internal class RectangleEllipseLayer : LayerBase2
{
public override bool IsHidden()
    {
        return false;
    }
protected override LayerPart[] __nef2d127de37b942baad06145()
    {
        // Both parts use ssr and ssq.
        return new LayerPart[]{new RectanglePart(3, 10, ssr, ssq), new EllipsePart(3, 1, ssr, ssq)};
    }
public RectangleEllipseLayer(LayerHost host, int index) : base(host, index)
    {
    }
}
