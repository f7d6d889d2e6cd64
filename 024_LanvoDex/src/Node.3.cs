internal partial class Node : Operation, IWrapper
{
    #region Internal
    public Token Inner
    {
        get => inner;
        set => inner = value;
    }
    /// <summary>
    /// Produces the wrapped token's result by calling its Resolve with the same context and null as
    /// the second argument; with no inner token it yields Result.Empty instead of failing.
    /// </summary>
    protected override Result Resolve(Context oPdfSize)
    {
        if (Inner != null) return Inner.Resolve(oPdfSize, null);
        return Result.Empty;
    }
    #endregion
    #region Public
    public override Token Clone()
    {
        var oPdfOpSave = new Node();
        // The inner token is cloned, not shared, so the copy and the original do not wrap the same
        // Token instance.
        if (Inner != null) oPdfOpSave.Inner = Inner.Clone();
        CopyTo(oPdfOpSave);
        return oPdfOpSave;
    }
    /// <summary>
    /// Assigning replaces whatever token was wrapped before.
    /// </summary>
    public override void Assign(Token value) => Inner = value;
    #endregion
}
