internal partial class OptionsElement : ElementContainer
{
    public OptionSet Options
    {
        get
        {
            return this.options;
        }
        set
        {
            this.options = value;
        }
    }

    /// <summary>
    /// Each call builds a new EffectTarget with its own fresh Fill, so created states never share a
    /// fill object.
    /// </summary>
    protected override ElementState CreateState()
    {
        EffectTarget target = new EffectTarget();
        target.SetFill(new Fill());
        return target;
    }
}
