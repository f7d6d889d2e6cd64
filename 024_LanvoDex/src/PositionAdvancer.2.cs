/// <summary>
/// Builds a new page position by adding igw().aftv() to an OffsetTracker's agmo() value, while the
/// parameterless override returns a fresh PositionAdvancer.
/// </summary>
internal class PositionAdvancer : CursorBase
{
    public override PagePosition __n4e07408562bedb8b60ce05c1(PagePosition position)
    {
        var tracker = new OffsetTracker(position);
        tracker.agmm(tracker.agmo() + igw().aftv());
        return new PagePosition(position.ysr(), tracker.agmn());
    }

    protected override CursorBase __n4e07408562bedb8b60ce05c1()
    {
        return new PositionAdvancer();
    }
}
