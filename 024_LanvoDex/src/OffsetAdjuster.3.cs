/// <summary>
/// Adds an offset to the second color component and leaves the other three components unchanged.
/// </summary>
internal class OffsetAdjuster : ColorAdjuster
{
    public override ArgbColor __n4e07408562bedb8b60ce05c1(ArgbColor color)
    {
        // The offset is 255 times izy().agdm(), passed through ChannelMath.agvy before being
        // added.
        return new ArgbColor(color.zgq(), color.zgr() + ChannelMath.agvy(255.0 * this.izy().agdm()), color.zgs(), color.zgt());
    }

    protected override ColorAdjuster __n4e07408562bedb8b60ce05c1()
    {
        return new OffsetAdjuster();
    }
}
