/// <summary>
/// Step subclasses that rebuild a Pair with one component multiplied by ᜂ().ᜀ() and passed through
/// sprỲ.ᜂ; ᜀ() makes a fresh instance.
/// </summary>
internal class RectScaleTransform : Step
{
    public override Pair ᜀ(Pair A_0)
    {
        return new Pair(A_0.ᜁ(), A_0.ᜃ(), A_0.ᜆ(), sprỲ.ᜂ(A_0.ᜄ() * ᜂ().ᜀ()));
    }

    protected override Step ᜀ()
    {
        return new RectScaleTransform();
    }
}

internal class ValueScaleTransform : Step
{
    public override Pair ᜀ(Pair A_0)
    {
        return new Pair(sprỲ.ᜂ(A_0.ᜁ() * ᜂ().ᜀ()), A_0);
    }

    protected override Step ᜀ()
    {
        return new ValueScaleTransform();
    }
}
