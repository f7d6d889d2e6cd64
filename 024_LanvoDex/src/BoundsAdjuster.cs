/// <summary>
/// Builds a SampleBuffer from the input color, adds ᜂ().ᜀ() to its ᜃ value, and rebuilds the color
/// from A_0.ᜁ().
/// </summary>
internal class BoundsAdjuster : ColorFilter
{
    public override ArgbColor Transform(ArgbColor A_0)
    {
		SampleBuffer buffer = new SampleBuffer(A_0);
		buffer.ᜀ(buffer.ᜃ() + ᜂ().ᜀ());
		return new ArgbColor(A_0.ᜁ(), buffer.ᜁ());
    }

    protected override ColorFilter CreateNew()
    {
		return new BoundsAdjuster();
    }
}
