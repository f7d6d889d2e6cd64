/// <summary>
/// Adds 0.5 to one value held by ColorComponents, wraps it past 1.0, and returns the rebuilt
/// schema.
/// </summary>
internal class FractionNormalizer : NormalizerBase
{
    public override MsXmpSchema Normalize(MsXmpSchema A_0)
    {
        ColorComponents components = new ColorComponents(A_0);

        double num = components.ᜂ() + 0.5;

        // Wraps once: 0.7 becomes 1.2, then 0.2. An input of 0.5 stays at 1.0 because only results
        // above 1.0 wrap.
        if (num > 1.0)
        {
            num -= 1.0;
        }

        components.ᜂ(num);

        return components.ᜁ();
    }

    public override FilterBase Create()
        => new FractionNormalizer();
}
