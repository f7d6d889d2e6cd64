/*
 * Forwards brush and color resolution to a resolver fetched from the draw options on every call,
 * keeping no state itself.
 */
#nullable disable

#pragma warning disable

internal class DelegatingResolver : ResolverBase2, IResolver
{
    public override Brush2 Resolve(IDrawOptions options)
    {
        ResolverBase2 obj = options.akhy().askc(options);

        return obj.Resolve(options);
    }

    /// <summary>
    /// Style values are ignored because nothing stored here affects resolution.
    /// </summary>
    public override void Accept(IStyleValue value)
    {
    }

    public override ResolverBase2 CreateResolver()
    {
        return new DelegatingResolver();
    }

    public override ArgbColor ResolveOutcome(IDrawOptions options)
    {
        ResolverBase2 obj = options.akhy().askc(options);

        return obj.ResolveOutcome(options);
    }
}
