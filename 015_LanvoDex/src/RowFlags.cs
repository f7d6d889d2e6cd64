/// <summary>
/// Holds two flags and an ISvgImageEncoder, each exposed through a get/set property with no checks;
/// IsVisible reads revisionMark and IsLocked reads formFieldMode. The parameterless constructor
/// leaves both flags false and Style null.
/// </summary>
internal class RowFlags
{
    private bool revisionMark;
    private bool formFieldMode;
    private ISvgImageEncoder worddocmodel;

    public bool IsVisible
    {
        get
        {
            return revisionMark;
        }
        set
        {
            revisionMark = value;
        }
    }
    public bool IsLocked
    {
        get
        {
            return formFieldMode;
        }
        set
        {
            formFieldMode = value;
        }
    }

    public ISvgImageEncoder Style
    {
        get
        {
            return worddocmodel;
        }
        set
        {
            worddocmodel = value;
        }
    }

    public RowFlags()
    {
    }
    /// <summary>
    /// Assigns each argument to its field unchanged.
    /// </summary>
    public RowFlags(bool revisionMark, bool formFieldMode, ISvgImageEncoder worddocmodel)
    {
        this.revisionMark = revisionMark;
        this.formFieldMode = formFieldMode;
        this.worddocmodel = worddocmodel;
    }


}
