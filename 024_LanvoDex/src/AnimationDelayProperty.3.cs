/// <summary>
/// Holds the animation delay property as an AnimationDelayValue, built from tokens or passed in
/// directly. Parse wraps the first token, CreateDefault returns a bare instance from the private
/// constructor, and CreateInitial wraps the initial value that AnimationDelayValue provides.
/// </summary>
internal class AnimationDelayProperty : CssPropertyBase<AnimationDelayValue>
{
    internal AnimationDelayProperty(CssToken2 token, System.Collections.Generic.IList<CssToken2> tokens) : base (LanvoDex.General.Paper.Css.Model.PropertyType.AnimationDelay, token, tokens) { }
    private AnimationDelayProperty() { }
    internal AnimationDelayProperty(AnimationDelayValue value) : base (LanvoDex.General.Paper.Css.Model.PropertyType.AnimationDelay, value) { }
    internal override AnimationDelayValue Parse(System.Collections.Generic.IList<CssToken2> tokens)
    {
        // The value is built from element 0 alone, so the list must hold at least one token, and
        // any tokens after the first are ignored.
        return new AnimationDelayValue(tokens[0]);
    }
    protected override CssPropertyBase<AnimationDelayValue> CreateDefault()
    {
        return new AnimationDelayProperty();
    }
    [System.Runtime.CompilerServices.SpecialName]
    public static AnimationDelayProperty CreateInitial()
    {
        return new AnimationDelayProperty(AnimationDelayValue.CreateInitial());
    }
}
