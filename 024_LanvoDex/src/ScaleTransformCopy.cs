/// <summary>
/// Returns a CoordinatePoint that keeps size's yct() and takes afuk() from a PathMeasurer whose
/// afui() was scaled by ial().afbt().
/// </summary>
internal class ScaleTransformCopy : TransformBase
{
    public override CoordinatePoint __n4e07408562bedb8b60ce05c1(CoordinatePoint size)
    {
        PathMeasurer scaled = new PathMeasurer(size);
        scaled.afui(scaled.afui() * ial().afbt());
        return new CoordinatePoint(size.yct(), scaled.afuk());
    }

    protected override TransformBase __n4e07408562bedb8b60ce05c1()
    {
        return new ScaleTransformCopy();
    }
}
