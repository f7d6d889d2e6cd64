/// <summary>
/// Builds a PointShifter from the point, adds igx().aflx() to its agep value, and returns a
/// PointData built from point.yor() and shifter.ageo().
/// </summary>
internal class OffsetTransform : TransformBase
{
    public override PointData __n4e07408562bedb8b60ce05c1(PointData point)
    {
        PointShifter shifter = new PointShifter(point);
        shifter.agen(shifter.agep() + this.igx().aflx());
        return new PointData(point.yor(), shifter.ageo());
    }

    protected override TransformBase __n4e07408562bedb8b60ce05c1()
    {
        return new OffsetTransform();
    }

    public OffsetTransform()
    {
    }
}
