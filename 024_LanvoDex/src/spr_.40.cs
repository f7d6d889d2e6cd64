internal class AccumulatingTransform : sprṩ
{
    public override sprṮ Transform(sprṮ A_0)
    {
        Accumulator accumulator = new Accumulator(A_0);
        // Passes the sum of accumulator.ᜀ() and ᜂ().ᜀ() to accumulator.ᜁ, so the value read from
        // the input is kept and added to.
        accumulator.ᜁ(accumulator.ᜀ() + ᜂ().ᜀ());
        return new sprṮ(A_0.ᜁ(), accumulator.ᜁ());
    }

    protected override sprṩ CreateInstance()
    {
        return new AccumulatingTransform();
    }
}

internal class PassThroughTransform : sprṩ
{
    public override sprṮ Transform(sprṮ A_0)
    {
        Accumulator accumulator = new Accumulator(A_0);
        // Unlike AccumulatingTransform, only ᜂ().ᜀ() is passed, ignoring whatever accumulator.ᜀ()
        // would return.
        accumulator.ᜁ(ᜂ().ᜀ());
        return new sprṮ(A_0.ᜁ(), accumulator.ᜁ());
    }

    protected override sprṩ CreateInstance()
    {
        return new PassThroughTransform();
    }
}
