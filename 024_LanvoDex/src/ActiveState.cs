/// <summary>
/// Forwards evaluation and advancing to whichever resolver the context's state machine picks at
/// each call; drawing does nothing, and cloning returns a new field-less instance.
/// </summary>
internal class ActiveState : Resolver, IResolverState
{
    public override Outcome Evaluate(LayoutContext context)
    {
        Resolver resolver = context.GetStateMachine().Resolve(context);
        return resolver.Evaluate(context);
    }

    public override void Draw(CloneableValue value)
    {
    }

    public override Resolver Clone()
    {
        return new ActiveState();
    }

    public override ElementLayout Advance(LayoutContext context)
    {
        // Resolved again here rather than reused from Evaluate, so Advance follows the state
        // current at this call.
        Resolver resolver = context.GetStateMachine().Resolve(context);
        return resolver.Advance(context);
    }
}
