/// <summary>
/// Shifts a color by moving a BufferWriter's offset by the owner's shift, then pairs the writer's
/// result with the original key.
/// </summary>
internal class RangeShiftFilter : ColorAdjuster
{
    public override ArgbColor Adjust(ArgbColor color)
    {
        BufferWriter writer = new BufferWriter(color);
        writer.SetOffset(writer.GetOffset() + GetOwner().GetShift());
        return new ArgbColor(color.GetKey(), writer.GetResult());
    }

    protected override ColorAdjuster CreateInstance()
    {
        return new RangeShiftFilter();
    }

    public RangeShiftFilter()
    {
    }
}
