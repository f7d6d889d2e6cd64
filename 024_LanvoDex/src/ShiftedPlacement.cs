/// <summary>
/// Builds a new stop from stop.ybh() and a Placement whose afte() value is raised by iag().afam()
/// through aftc().
/// </summary>
internal class ShiftedPlacement : TransformBase
{

    public override GradientStop Apply(GradientStop stop)
    {
        Placement placement = new Placement(stop);
        placement.aftc(placement.afte() + this.iag().afam());
        return new GradientStop(stop.ybh(), placement.aftd());
    }

    protected override TransformBase CreateInstance()
    {
        return new ShiftedPlacement();
    }
}
