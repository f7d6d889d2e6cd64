/// <summary>
/// Registers one ResourceRecord with its base when built and, on each visit of a ResourceRecord,
/// passes its mhy() value to State.aebf; __n0e17daca5f3e175f448bacac starts over with a new Page2
/// and then calls base.deq().
/// </summary>
internal class ResourceHandler : HandlerBase, IResourceHandler
{
    private Page2 state;

    public ResourceHandler(DocumentContext3 A_0)
        : base(A_0, null)
    {
        deo(new HandlerArray[] {
            new ResourceRecord(A_0, this, true, true)
        });
        ddy = new byte[0][];
        ddx = new byte[0][];
    }

    /// <summary>
    /// Gets or sets the current state.
    /// </summary>
    public Page2 State
    {
        get { return state; }
        set { state = value; }
    }

    /// <summary>
    /// Resets the handler with a new state.
    /// </summary>
    public override void __n0e17daca5f3e175f448bacac()
    {
        State = new Page2();
        base.deq();
    }
    #region Overrides

    public override void Visit(object A_0)
    {
        ResourceRecord record = A_0 as ResourceRecord;
        if (record != null)
        {
            // The constructor leaves State null, so it must be set or reset before a
            // ResourceRecord is visited.
            State.aebf(record.mhy());
        }
        base.Visit(A_0);
    }

    protected override void SetLevel(int A_0)
    {
        base.SetLevel(A_0);
    }
    #endregion
}
