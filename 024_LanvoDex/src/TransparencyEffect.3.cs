/// <summary>
/// Keeps a point's other three components and replaces its third with ColorHelper.adpn of 255 times
/// eub().adee(). For example, adee 0.5 gives adpn(127.5).
/// </summary>
internal class TransparencyEffect : ColorEffect
{
    public override Point2D __n4e07408562bedb8b60ce05c1(Point2D point)
    {
        Point2D result = new Point2D(point.aglc(), point.agld(), ColorHelper.adpn(255.0 * this.eub().adee()), point.aglf());
        return result;
    }

    protected override ColorEffect __n4e07408562bedb8b60ce05c1()
    {
        // The new effect copies no state from this one.
        return new TransparencyEffect();
    }
}
