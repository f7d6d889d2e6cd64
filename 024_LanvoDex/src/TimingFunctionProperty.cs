/// <summary>
/// Property of the AnimationTimingFunction type that holds a TimingFunction, built either from
/// parsed CSS terms or from an existing function.
/// </summary>
internal class TimingFunctionProperty : CssProperty2<TimingFunction>
{
    internal TimingFunctionProperty(CssTerm nameTerm, System.Collections.Generic.IList<CssTerm> values) : base(LanvoDex.General.Paper.Css.Model.PropertyType.AnimationTimingFunction, nameTerm, values)
    {
    }
    private TimingFunctionProperty()
    {
    }
    internal TimingFunctionProperty(TimingFunction function) : base(LanvoDex.General.Paper.Css.Model.PropertyType.AnimationTimingFunction, function)
    {
    }
    
    /// <summary>
    /// Passes the whole term list to the TimingFunction constructor as a single function.
    /// </summary>
    internal override TimingFunction CreateTimingFunction(System.Collections.Generic.IList<CssTerm> values)
    {
        return new TimingFunction(values);
    }
    
    protected override CssProperty2<TimingFunction> CreateInstance()
    {
        return new TimingFunctionProperty();
    }
    
    /// <summary>
    /// Each call builds a new property around TimingFunction.Default() rather than sharing one
    /// instance.
    /// </summary>
    public static TimingFunctionProperty DefaultInstance()
    {
        return new TimingFunctionProperty(TimingFunction.Default());
    }
}
