/*
 * Shifts a BoundColor by converting it to a PolarPoint, adding a stored Rotation to its afvc
 * value, and rebuilding the color.
 */
#pragma warning disable 1591
#pragma warning disable 0108

internal class AngleShifter : ShiftBase, BindOptions
{
    public Rotation GetRotation()
    {
        return aoad;
    }

    public void SetRotation(Rotation value)
    {
        aoad = value;
    }

    public override BoundColor Rotate(BoundColor location)
    {
        var newPt = new PolarPoint(location);
        // The rotation's akbo() is divided by 360.0 before it is added to afvc.
        newPt.afvc(newPt.afvc() + GetRotation().akbo()/360.0);
        return new BoundColor(location.ydc(), newPt.afve());
    }

    public override BindOptions Clone()
    {
        var newBrush = new AngleShifter();
        // The clone is given this instance's Rotation through SetRotation.
        newBrush.SetRotation(GetRotation());
        return newBrush;
    }

    public AngleShifter()
    {
        // A Rotation is assigned here, so Rotate has one to read even if SetRotation is never
        // called.
        aoad = new Rotation();
    }
}
