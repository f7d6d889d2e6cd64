internal partial class Wrapper : HandlerBase, IHandlerHolder
{
    public Handler Inner
    {
        get
        {
            return inner;
        }
        set
        {
            inner = value;
        }
    }

    /// <summary>
    /// Delegates matching to the wrapped handler with no rotator state, and reports no match while
    /// nothing is wrapped.
    /// </summary>
    protected override MatchResult Resolve(Request A_0)
    {
        if (Inner != null)
        {
            return Inner.Resolve(A_0, (RotatorState)null);
        }
        return MatchResult.NoMatch;
    }

    public override Handler Clone()
    {
        Wrapper wrapper = new Wrapper();
        if (Inner != null)
        {
            // The wrapped handler is cloned too, so the copy never shares it with this wrapper.
            wrapper.Inner = Inner.Clone();
        }
        base.CopyStateTo(wrapper);
        return wrapper;
    }

    public override void Assign(Handler A_0)
    {
        // Stores the given handler itself, not a clone.
        Inner = A_0;
    }
}
