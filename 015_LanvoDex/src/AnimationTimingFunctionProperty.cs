/// <summary>
/// Animation timing function property holding a TimingFunctionValue built from a declaration's
/// tokens. ParseValue turns tokens into that value. Create builds the property around
/// TimingFunctionValue.Default(). CreateInstance supplies a bare instance through the private
/// constructor for the base class to fill.
/// </summary>
internal class AnimationTimingFunctionProperty : CssPropertyValue<TimingFunctionValue> {
    internal AnimationTimingFunctionProperty(Token token, System.Collections.Generic.IList<Token> values)
        : base(LanvoDex.General.Paper.Css.Model.PropertyType.AnimationTimingFunction, token, values)
    {
    }

    private AnimationTimingFunctionProperty()
        : base()
    {
    }

    internal AnimationTimingFunctionProperty(TimingFunctionValue value)
        : base(LanvoDex.General.Paper.Css.Model.PropertyType.AnimationTimingFunction, value)
    {
    }

    internal override TimingFunctionValue ParseValue(System.Collections.Generic.IList<Token> values)
    {
        // The whole token list goes to TimingFunctionValue, not just a first value, so a function
        // with several tokens reaches it intact.
        return new TimingFunctionValue(values);
    }

    protected override CssPropertyValue<TimingFunctionValue> CreateInstance()
    {
        return new AnimationTimingFunctionProperty();
    }

    [System.Runtime.CompilerServices.SpecialName]
    public static AnimationTimingFunctionProperty Create()
    {
        return new AnimationTimingFunctionProperty(TimingFunctionValue.Default());
    }
}
