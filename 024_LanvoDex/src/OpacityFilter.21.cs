/// <summary>
/// Rebuilds each color with three of its values kept and the third set from this filter's value
/// scaled by 255.
/// </summary>
internal class OpacityFilter : ColorFilter
{
    public override Color Transform(Color A_0)
    {
        return new Color(A_0.ᜁ(), A_0.ᜃ(), ColorMath.ᜂ(255d * ᜃ().ᜀ()), A_0.ᜄ());
    }

    /// <summary>
    /// Returns a fresh default instance; nothing from this filter is carried over.
    /// </summary>
    protected override ColorFilter CreateInstance()
    {
        return new OpacityFilter();
    }
}
