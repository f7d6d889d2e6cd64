/// <summary>
/// Multiplies the level that ColorChannels reads from a color by the effect amount, then rebuilds
/// the color while keeping the original alpha.
/// </summary>
internal class ScaleEffect : ImageEffect
{
    public override PenColor Apply(PenColor color)
    {
        ColorChannels channels = new ColorChannels(color);
        channels.SetLevel(channels.GetLevel() * GetAmount().GetValue());
        return new PenColor(color.GetAlpha(), channels.ToColor());
    }

    protected override ImageEffect Create()
    {
        return new ScaleEffect();
    }
}
