/// <summary>
/// Raises one color channel by a factor scaled to the 0-255 range.
/// </summary>
internal class ChannelBoostFilter : sprḐ
{
    /// <summary>
    /// Applies the channel boost to the specified color.
    /// </summary>
    /// <returns>The color with the channel boosted.</returns>
    public override sprḕ Apply(sprḕ A_0)
    {
        // The factor is scaled by 255, so 0.5 adds 127.5 before rounding.
        return new sprḕ(A_0.ᜁ(), A_0.ᜃ(), A_0.ᜆ() + MathHelper.ᜂ(255d * ᜂ().ᜀ()), A_0.ᜄ());
    }

    /// <summary>
    /// Creates a new instance of this filter.
    /// </summary>
    protected override sprḐ Create()
    {
        // Returns a fresh filter with default settings.
        return new ChannelBoostFilter();
    }
}
