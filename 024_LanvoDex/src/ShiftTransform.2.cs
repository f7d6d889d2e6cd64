/// <summary>
/// Shifts line styles. Transform wraps the input in a ShiftState, adds the shift value to its
/// position, and returns new LineStyles with the same source and the shifted result. CreateInstance
/// supplies a fresh ShiftTransform.
/// </summary>
internal class ShiftTransform : TransformBase
{
    public override LineStyles Transform(LineStyles styles)
    {
        ShiftState state = new ShiftState(styles);
        state.SetPosition(state.GetPosition() + this.GetShift().GetValue());
        return new LineStyles(styles.GetSource(), state.GetResult());
    }
    protected override TransformBase CreateInstance()
    {
        return new ShiftTransform();
    }
}
