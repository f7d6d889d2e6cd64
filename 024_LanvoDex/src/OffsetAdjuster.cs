/// <summary>
/// Shifts a colour's offset by the parameters' amount and returns a new colour in the same space;
/// CreateInstance makes a fresh adjuster.
/// </summary>
internal class OffsetAdjuster : FilterBase
{
    public override Color Transform(Color A_0)
    {
        OffsetValue offset = new OffsetValue(A_0);
        offset.SetOffset(offset.GetOffset() + this.GetParameters().GetAmount());
        return new Color(A_0.GetSpace(), offset.GetValue());
    }

    protected override FilterBase CreateInstance()
    {
        return new OffsetAdjuster();
    }
}
