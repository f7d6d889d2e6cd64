/// <summary>
/// Creates the flag sources used by the context.
/// </summary>
internal class ElementFactory : ContextBase
{
    public IFlagSource CreateFlags()
    {
        return new StateFlags();
    }

    #region CONSTRUCTOR
    /// <summary>
    /// Initializes a new instance of the <see cref="ElementFactory"/> class.
    /// </summary>
    public ElementFactory()
    {
    }
    #endregion
}
